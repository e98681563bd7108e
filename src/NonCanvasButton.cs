/*
 * Turns a sprite object into a clickable button that can pulse between StartScale and MovingScale.
 * A click kills the button's tweens, restores StartScale and then raises OnButtonClicked.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class NonCanvasButton : MonoBehaviour, IPointerClickHandler
{
    public Vector3 StartScale;
    public Vector3 MovingScale;
    public Action OnButtonClicked;

    public void OnPointerClick(PointerEventData eventData)
    {
        transform.DOKill(false);
        transform.localScale = StartScale;
        if (OnButtonClicked != null)
        {
            OnButtonClicked();
        }
    }

    public void Scaling()
    {
        // Targeted at the transform, so a click's DOKill also cancels a pulse not yet started.
        DOVirtual.DelayedCall(1f, () =>
        {
            transform.localScale = StartScale;
            // The yoyo loop never ends on its own; only a click's DOKill stops it.
            transform.DOScale(MovingScale, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }).SetTarget(transform);
       
    }
}
