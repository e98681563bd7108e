using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The button that ends the session once the braces are on. It stays hidden until Show pops it in.
/// </summary>
public class FinishButton : MonoBehaviour
{
	[SerializeField] private Button _button;

	public void Show()
	{
		gameObject.SetActive(true);
		transform.localScale = Vector3.zero;
		transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
	}

	public void AddListenerToButton(Action onClick)
	{
		_button.onClick.AddListener(() => onClick());
	}
}
