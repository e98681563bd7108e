// Stand-in for UnityEngine.UI controls: Selectable, Button, Toggle, ToggleGroup, ScrollRect.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
		[SerializeField] bool m_Interactable = true;
		public Graphic targetGraphic;

		/// <summary>Interactable itself and not switched off by an enclosing CanvasGroup.</summary>
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
				return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				var group = t.GetComponent<CanvasGroup>();
				if (group == null || !group.enabled)
					continue;
				if (!group.interactable)
					return false;
				if (group.ignoreParentGroups)
					break;
			}
			return true;
		}

		protected override void Awake()
		{
			if (targetGraphic == null)
				targetGraphic = GetComponent<Graphic>();
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[System.Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick => m_OnClick;

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
				return;
			m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[System.Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		/// <summary>The checkmark: shown (alpha 1) while on, hidden while off.</summary>
		public Graphic graphic;
		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] ToggleGroup m_Group;
		[SerializeField] bool m_IsOn;

		public bool isOn
		{
			get { return m_IsOn; }
			set { Set(value, true); }
		}

		public void SetIsOnWithoutNotify(bool value)
		{
			Set(value, false);
		}

		/// <summary>
		/// In an active group, the last toggle on stays on unless the group allows switching off, and a toggle
		/// turned on turns the others off.
		/// </summary>
		void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value)
				return;
			bool grouped = m_Group != null && m_Group.isActiveAndEnabled && IsActive();
			// Switching off the last toggle that is on returns here with no callback. Unity's
			// Toggle instead keeps it on and still invokes onValueChanged with true.
			if (grouped && !value && !m_Group.allowSwitchOff && m_Group.OnlyOn(this))
				return;
			m_IsOn = value;
			if (grouped && value)
				m_Group.NotifyToggleOn(this, sendCallback);
			ShowGraphic();
			if (sendCallback)
				onValueChanged.Invoke(m_IsOn);
		}

		void ShowGraphic()
		{
			// The alpha changes at once, unlike Unity's Toggle, whose default Fade transition
			// takes 0.1 s.
			if (graphic != null)
				graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true);
		}

		protected override void OnEnable()
		{
			if (m_Group != null)
				m_Group.RegisterToggle(this);
			ShowGraphic();
		}

		protected override void OnDisable()
		{
			if (m_Group != null)
				m_Group.UnregisterToggle(this);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
				return;
			isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff;
		[System.NonSerialized] List<Toggle> m_Toggles;

		List<Toggle> toggles
		{
			get { return m_Toggles ?? (m_Toggles = new List<Toggle>()); }
		}

		internal void RegisterToggle(Toggle toggle)
		{
			if (!toggles.Contains(toggle))
				toggles.Add(toggle);
		}

		internal void UnregisterToggle(Toggle toggle)
		{
			toggles.Remove(toggle);
		}

		internal bool OnlyOn(Toggle toggle)
		{
			foreach (var other in toggles)
			{
				if (other != toggle && other.isOn)
					return false;
			}
			return true;
		}

		public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
		{
			// There is no check that the toggle belongs to the group, unlike Unity, which throws
			// an ArgumentException.
			foreach (var other in toggles.ToArray())
			{
				if (other == toggle)
					continue;
				if (sendCallback)
					other.isOn = false;
				else
					other.SetIsOnWithoutNotify(false);
			}
		}
	}

	/// <summary>Dragging moves the content within the viewport along the allowed axes, kept inside it when Clamped or Elastic.</summary>
	public class ScrollRect : UIBehaviour, IDragHandler
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }

		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal = true;
		public bool vertical = true;
		public MovementType movementType = MovementType.Elastic;

		RectTransform view
		{
			get { return viewport != null ? viewport : (RectTransform)transform; }
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (content == null || !IsActive())
				return;
			float scale;
			UIGeometry.ScreenRect((RectTransform)content.parent, out scale);
			Vector2 move = new Vector2(horizontal ? eventData.delta.x : 0, vertical ? eventData.delta.y : 0);
			if (movementType != MovementType.Unrestricted)
				move = Clamp(UIGeometry.ScreenRect(content), UIGeometry.ScreenRect(view), move);
			content.anchoredPosition += move / scale;
		}

		/// <summary>Limits a move so content larger than the view still covers it, and smaller content stays inside it.</summary>
		static Vector2 Clamp(Rect content, Rect view, Vector2 move)
		{
			return new Vector2(
				ClampAxis(content.xMin, content.xMax, view.xMin, view.xMax, move.x),
				ClampAxis(content.yMin, content.yMax, view.yMin, view.yMax, move.y));
		}

		static float ClampAxis(float min, float max, float viewMin, float viewMax, float move)
		{
			float low = Mathf.Min(viewMax - max, viewMin - min), high = Mathf.Max(viewMax - max, viewMin - min);
			return Mathf.Clamp(move, low, high);
		}
	}
}
