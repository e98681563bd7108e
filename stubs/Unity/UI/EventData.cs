// Stand-in for UnityEngine.EventSystems: handler interfaces, event data, raycast results and ExecuteEvents.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class BaseEventData
	{
		/// <summary>
		/// Unity's BaseEventData also has used, Use() and currentInputModule; this stub carries
		/// only the EventSystem, so a handler has no way to mark an event as used.
		/// </summary>
		public EventSystem eventSystem;

		public BaseEventData(EventSystem eventSystem)
		{
			this.eventSystem = eventSystem;
		}
	}

	/// <summary>What a pointer ray hit: the object, where in the world and on the screen.</summary>
	public struct RaycastResult
	{
		/// <summary>
		/// Unity's RaycastResult also holds the raycaster module, depth, index and worldNormal, and
		/// has an isValid check; this stub keeps only these six fields.
		/// </summary>
		public GameObject gameObject;
		public float distance;
		public int sortingLayer;
		public int sortingOrder;
		public Vector3 worldPosition;
		public Vector2 screenPosition;
	}

	public class PointerEventData : BaseEventData
	{
		/// <summary>
		/// Only Left is defined here, while Unity's InputButton also has Right and Middle, so code
		/// that names those buttons will not compile against this stub.
		/// </summary>
		public enum InputButton { Left = 0 }

		public int pointerId;
		public InputButton button;
		public Vector2 position;
		public Vector2 delta;
		public Vector2 pressPosition;
		public RaycastResult pointerCurrentRaycast;
		public RaycastResult pointerPressRaycast;
		public GameObject pointerEnter;
		public GameObject rawPointerPress;
		public GameObject lastPress;
		public GameObject pointerDrag;
		public bool eligibleForClick;
		public bool dragging;
		public bool useDragThreshold = true;
		public float clickTime;
		public int clickCount;
		GameObject press;

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		/// <summary>The object that took the press; setting a new one remembers the previous as lastPress.</summary>
		public GameObject pointerPress
		{
			get { return press; }
			set
			{
				if (press != value)
					lastPress = press;
				press = value;
			}
		}

		public bool IsPointerMoving()
		{
			return delta.sqrMagnitude > 0f;
		}
	}

	/// <summary>Sends an event to the handlers on an object, or on the first object up its parents that has one.</summary>
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IPointerDownHandler> pointerDownHandler
		{
			get { return (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d)); }
		}

		public static EventFunction<IPointerUpHandler> pointerUpHandler
		{
			get { return (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d)); }
		}

		public static EventFunction<IPointerClickHandler> pointerClickHandler
		{
			get { return (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d)); }
		}

		public static EventFunction<IBeginDragHandler> beginDragHandler
		{
			get { return (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d)); }
		}

		public static EventFunction<IDragHandler> dragHandler
		{
			get { return (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d)); }
		}

		public static EventFunction<IEndDragHandler> endDragHandler
		{
			get { return (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d)); }
		}

		public static T ValidateEventData<T>(BaseEventData data) where T : class
		{
			T result = data as T;
			if (result == null)
				throw new System.ArgumentException("Invalid type: " + data.GetType() + " passed to event expecting " + typeof(T));
			return result;
		}

		/// <summary>The enabled components of the object that implement T.</summary>
		static List<T> Handlers<T>(GameObject target) where T : class, IEventSystemHandler
		{
			var result = new List<T>();
			if (target == null || !target.activeInHierarchy)
				return result;
			foreach (var component in target.GetComponents<Component>())
			{
				var handler = component as T;
				if (handler == null)
					continue;
				var behaviour = component as Behaviour;
				if (behaviour != null && !behaviour.isActiveAndEnabled)
					continue;
				result.Add(handler);
			}
			return result;
		}

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : class, IEventSystemHandler
		{
			var handlers = Handlers<T>(target);
			foreach (var handler in handlers)
			{
				try
				{
					functor(handler, eventData);
				}
				catch (System.Exception e)
				{
					Debug.LogException(e);
				}
			}
			return handlers.Count > 0;
		}

		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : class, IEventSystemHandler
		{
			GameObject handler = GetEventHandler<T>(root);
			if (handler != null)
				Execute(handler, eventData, callbackFunction);
			return handler;
		}

		public static bool CanHandleEvent<T>(GameObject go) where T : class, IEventSystemHandler
		{
			return Handlers<T>(go).Count > 0;
		}

		public static GameObject GetEventHandler<T>(GameObject root) where T : class, IEventSystemHandler
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
			{
				if (CanHandleEvent<T>(t.gameObject))
					return t.gameObject;
			}
			return null;
		}
	}
}
