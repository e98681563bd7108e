// Stand-in for UnityEngine.EventSystems.EventSystem and UIBehaviour: pointer input from Input to UI elements and colliders.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }

		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}

	public abstract class BaseInputModule : UIBehaviour { }

	/// <summary>Marks a scene's input module; the stand-in's input is processed by EventSystem.ProcessInput.</summary>
	public class StandaloneInputModule : BaseInputModule { }

	/// <summary>
	/// The pointer router. Each frame ProcessInput reads the first mouse button/touch from Input and sends pointer
	/// events to the topmost object under it: a UI Graphic before any collider.
	/// </summary>
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		public int pixelDragThreshold = 10;

		static PointerEventData pointer;
		static bool pointerHeld;
		static GameObject mouseTarget;

		protected override void OnEnable()
		{
			current = this;
		}

		protected override void OnDisable()
		{
			if (current == this)
				current = null;
		}

		/// <summary>Everything under the pointer, topmost first: UI Graphics, then colliders.</summary>
		static List<RaycastResult> RaycastAllAt(Vector2 position)
		{
			var results = new List<RaycastResult>();
			UIGeometry.Raycast(position, results);
			foreach (var collider in CollidersAt(position))
			{
				var renderer = SortingRenderer(collider.gameObject);
				results.Add(new RaycastResult
				{
					gameObject = collider.gameObject,
					worldPosition = WorldPoint(position),
					screenPosition = position,
					distance = collider.transform.position.z - Camera.main.transform.position.z,
					sortingLayer = renderer != null ? renderer.sortingLayerID : 0,
					sortingOrder = renderer != null ? renderer.sortingOrder : 0
				});
			}
			return results;
		}

		static RaycastResult Raycast(Vector2 position)
		{
			var results = RaycastAllAt(position);
			return results.Count > 0 ? results[0] : default(RaycastResult);
		}

		static Vector3 WorldPoint(Vector2 screen)
		{
			Vector3 world = Camera.main.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0));
			world.z = 0;
			return world;
		}

		static SpriteRenderer SortingRenderer(GameObject go)
		{
			var renderer = go.GetComponent<SpriteRenderer>();
			return renderer != null ? renderer : go.GetComponentInChildren<SpriteRenderer>();
		}

		static int SortKey(SpriteRenderer renderer)
		{
			return renderer == null ? int.MinValue : SortingLayer.GetLayerValueFromID(renderer.sortingLayerID) * 65536 + renderer.sortingOrder;
		}

		/// <summary>
		/// Enabled colliders of active objects (not on the Ignore Raycast layer) under the point, topmost first:
		/// higher sorting layer and order (of the object's SpriteRenderer, else its children's), then nearer to the camera.
		/// </summary>
		static List<Collider2D> CollidersAt(Vector2 screen)
		{
			var result = new List<Collider2D>();
			if (Camera.main == null)
				return result;
			result.AddRange(Physics2D.OverlapPointAll(WorldPoint(screen)));
			result.Sort((a, b) =>
			{
				int order = SortKey(SortingRenderer(b.gameObject)).CompareTo(SortKey(SortingRenderer(a.gameObject)));
				return order != 0 ? order : a.transform.position.z.CompareTo(b.transform.position.z);
			});
			return result;
		}

		static PointerEventData NewPointer(Vector2 position)
		{
			return new PointerEventData(current)
			{
				pointerId = Input.touchCount > 0 ? 0 : -1,
				button = PointerEventData.InputButton.Left,
				position = position,
				pressPosition = position,
				eligibleForClick = true,
				clickTime = Time.unscaledTime,
				clickCount = 1
			};
		}

		/// <summary>
		/// One frame of pointer input (called by EngineLoop.RunFrame before Update): a press sends IPointerDown to
		/// the first handler up from the topmost object and OnMouseDown to the topmost collider; while held, drags
		/// and OnMouseDrag; a release sends IPointerUp, IPointerClick (released over the same object), IEndDrag,
		/// OnMouseUp and OnMouseUpAsButton.
		/// </summary>
		public static void ProcessInput()
		{
			bool held = Input.GetMouseButton(0);
			bool pressed = Input.GetMouseButtonDown(0) || (held && !pointerHeld);
			bool released = Input.GetMouseButtonUp(0) || (!held && pointerHeld);
			Vector2 position = Input.mousePosition;

			if (pressed)
			{
				if (pointerHeld)
					Release(position);
				Press(position);
			}
			else if (pointerHeld)
				Move(position);

			if (released && pointerHeld)
				Release(position);
		}

		static void Press(Vector2 position)
		{
			var last = pointer;
			pointer = NewPointer(position);
			pointer.pointerCurrentRaycast = pointer.pointerPressRaycast = Raycast(position);
			GameObject hit = pointer.pointerCurrentRaycast.gameObject;
			pointer.pointerEnter = hit;

			GameObject press = ExecuteEvents.ExecuteHierarchy(hit, pointer, ExecuteEvents.pointerDownHandler);
			if (press == null)
				press = ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
			// A second press on the same object within 0.3 s counts as a double click.
			if (last != null && press != null && last.lastPress == press && pointer.clickTime - last.clickTime < 0.3f)
				pointer.clickCount = last.clickCount + 1;
			pointer.pointerPress = press;
			pointer.rawPointerPress = hit;
			pointer.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(hit);
			pointerHeld = true;

			var colliders = CollidersAt(position);
			mouseTarget = colliders.Count > 0 ? colliders[0].gameObject : null;
			if (mouseTarget != null)
				EngineLoop.SendMessageTo(mouseTarget, "OnMouseDown");
		}

		/// <summary>Moves the pointer and casts it again at its new position.</summary>
		static void UpdatePointer(Vector2 position)
		{
			pointer.delta = position - pointer.position;
			pointer.position = position;
			pointer.pointerCurrentRaycast = Raycast(position);
		}

		static void Move(Vector2 position)
		{
			UpdatePointer(position);
			pointer.pointerEnter = pointer.pointerCurrentRaycast.gameObject;

			if (pointer.pointerDrag != null && !pointer.dragging)
			{
				float threshold = current != null ? current.pixelDragThreshold : 10;
				if (!pointer.useDragThreshold || (position - pointer.pressPosition).sqrMagnitude >= threshold * threshold)
				{
					ExecuteEvents.Execute(pointer.pointerDrag, pointer, ExecuteEvents.beginDragHandler);
					pointer.dragging = true;
				}
			}
			if (pointer.dragging && pointer.IsPointerMoving())
				ExecuteEvents.Execute(pointer.pointerDrag, pointer, ExecuteEvents.dragHandler);

			if (mouseTarget != null)
				EngineLoop.SendMessageTo(mouseTarget, "OnMouseDrag");
		}

		static void Release(Vector2 position)
		{
			UpdatePointer(position);
			GameObject hit = pointer.pointerCurrentRaycast.gameObject;

			ExecuteEvents.Execute(pointer.pointerPress, pointer, ExecuteEvents.pointerUpHandler);
			GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
			if (pointer.pointerPress != null && pointer.pointerPress == clickHandler && pointer.eligibleForClick)
				ExecuteEvents.Execute(pointer.pointerPress, pointer, ExecuteEvents.pointerClickHandler);
			if (pointer.dragging)
				ExecuteEvents.Execute(pointer.pointerDrag, pointer, ExecuteEvents.endDragHandler);

			pointer.eligibleForClick = false;
			pointer.dragging = false;
			pointer.pointerPress = null;
			pointer.rawPointerPress = null;
			pointer.pointerDrag = null;
			pointerHeld = false;

			if (mouseTarget != null)
			{
				GameObject target = mouseTarget;
				mouseTarget = null;
				EngineLoop.SendMessageTo(target, "OnMouseUp");
				var colliders = CollidersAt(position);
				if (colliders.Count > 0 && colliders[0].gameObject == target)
					EngineLoop.SendMessageTo(target, "OnMouseUpAsButton");
			}
		}

		/// <summary>
		/// Stand-in API for the player: a pointer click on this object as if tapped where it is: IPointerDown,
		/// IPointerUp and IPointerClick (Button.onClick, Toggle flips), and for a collider OnMouseDown, OnMouseUp,
		/// OnMouseUpAsButton. The pointer position moves onto the object.
		/// </summary>
		public static void Click(GameObject go)
		{
			Vector2 position = UIGeometry.ScreenPoint(go);
			Input.SetMouse(position, Input.GetMouseButton(0));
			var data = NewPointer(position);
			data.pointerCurrentRaycast = data.pointerPressRaycast = new RaycastResult
			{
				gameObject = go,
				worldPosition = go.transform.position,
				screenPosition = position
			};
			data.pointerEnter = go;

			GameObject press = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
			if (press == null)
				press = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
			data.pointerPress = press;
			data.rawPointerPress = go;
			ExecuteEvents.Execute(press, data, ExecuteEvents.pointerUpHandler);
			if (press != null && press == ExecuteEvents.GetEventHandler<IPointerClickHandler>(go))
				ExecuteEvents.Execute(press, data, ExecuteEvents.pointerClickHandler);

			var collider = go.GetComponent<Collider2D>();
			if (collider != null && collider.enabled)
			{
				EngineLoop.SendMessageTo(go, "OnMouseDown");
				EngineLoop.SendMessageTo(go, "OnMouseUp");
				EngineLoop.SendMessageTo(go, "OnMouseUpAsButton");
			}
		}

		/// <summary>Stand-in API for the player: the screen point (pixels) of a UI element's centre or of a world object.</summary>
		public static Vector2 ScreenPoint(GameObject go)
		{
			return UIGeometry.ScreenPoint(go);
		}
	}
}
