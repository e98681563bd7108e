/*
 * On a pointer click, slides the napkin and bracket sideways over half a second and hides this
 * object when the bracket's move completes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class BracketsEnabler : MonoBehaviour, IPointerClickHandler
{
	public Transform AdditiveNapkin;
	public Transform AdditiveBracket;

	public BoxCollider2D Type1;
	public BoxCollider2D Type2;

	public void OnPointerClick(PointerEventData eventData)
	{
		AdditiveNapkin.DOLocalMoveX(1.219f, 0.5f);
		AdditiveNapkin.DOScaleX(1.022037f, 0.5f);
		AdditiveBracket.DOLocalMoveX(2.158f, 0.5f).OnComplete(() => gameObject.SetActive(false));

		// Both colliders are enabled at once, while the tweens are still running.
		Type1.enabled = true;
		Type2.enabled = true;
	}
}
