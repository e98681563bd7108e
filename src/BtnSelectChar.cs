using System;
using UnityEngine;
using Spine.Unity;
using UnityEngine.EventSystems;

/// <summary>
/// Кнопка-обертка для выбора персонажа.
/// </summary>
[RequireComponent(typeof(SkeletonAnimation))]
public class BtnSelectChar : MonoBehaviour, IPointerDownHandler
{
	[SerializeField] private string _selectionReactionName;
	[SerializeField, SpineAnimation] private string _fearAnimation;
	[SerializeField, SpineAnimation] private string _idleAnimation;

	private SkeletonAnimation _characterAnimation;
	private Collider2D _collider;
	
	public Action<BtnSelectChar> OnCharacterSelected;

	public CharNames CharName { get; private set; }
	

	public string SelectionReactionName
	{
		get { return _selectionReactionName; }
	}

	public void Awake()
	{
		_collider = GetComponent<Collider2D>();
		_characterAnimation = GetComponent<SkeletonAnimation>();
		// Besides the required SkeletonAnimation, the object also needs a Collider2D and a
		// TypedCharacter, or these lookups return null and later calls throw.
		CharName = GetComponent<TypedCharacter>().Name;
	}

	/// <summary>
	/// Установить или деактивировать кнопку.
	/// </summary>
	public void SetButtonTouchableState(bool touchableState)
	{
		// Taps reach this button through its collider, so disabling the collider stops further
		// taps.
		_collider.enabled = touchableState;
	}

	private void SelectHolder()
	{
		_characterAnimation.state.SetAnimation(0, _fearAnimation, false); // запускаем анимацию страха
		// A delay of 0 queues idle to start when the fear animation ends.
		_characterAnimation.state.AddAnimation(0, _idleAnimation, false, 0); // после перехода к анимации idle, когда она появится

		if (OnCharacterSelected != null)
		{
			OnCharacterSelected(this); // отправляем сообщение о выборе очереднному подписчику
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		SelectHolder();
	}
}
