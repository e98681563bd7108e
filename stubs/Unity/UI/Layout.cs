// Stand-in for UnityEngine.UI layout (Horizontal/VerticalLayoutGroup, LayoutElement, ContentSizeFitter, RectOffset) and the screen geometry of UI elements for pointer hits.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	[System.Serializable]
	public class RectOffset
	{
		public int left, right, top, bottom;

		public RectOffset() { }

		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}

		public int horizontal
		{
			get { return left + right; }
		}

		public int vertical
		{
			get { return top + bottom; }
		}
	}
}

namespace UnityEngine.UI
{
	public class LayoutElement : UIBehaviour
	{
		public bool ignoreLayout;
		/// <summary>
		/// Unity's LayoutElement also has minWidth, minHeight and layoutPriority, and this stub has
		/// none of them. As in Unity, -1 leaves a size unset, and UIGeometry.Preferred uses a
		/// preferred size only when it is 0 or more.
		/// </summary>
		public float preferredWidth = -1, preferredHeight = -1;
		public float flexibleWidth = -1, flexibleHeight = -1;
	}

	/// <summary>Sizes its element to the preferred size of its content (applied in the stand-in's UI geometry).</summary>
	public class ContentSizeFitter : UIBehaviour
	{
		/// <summary>
		/// Only Unconstrained exists here, while Unity also offers MinSize and PreferredSize. So
		/// fitX and fitY in ScreenRect are false for every fitter this stub can hold.
		/// </summary>
		public enum FitMode { Unconstrained }

		public FitMode horizontalFit = FitMode.Unconstrained;
		public FitMode verticalFit = FitMode.Unconstrained;
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding = new RectOffset();
		public TextAnchor childAlignment = TextAnchor.UpperLeft;
	}

	/// <summary>
	/// Places its active children in a row or column: each its preferred size, the space left shared by the
	/// expanding ones. The stand-in computes the places for pointer hits and leaves the children's fields as set.
	/// </summary>
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing;
		public bool childForceExpandWidth = true, childForceExpandHeight = true;
		public bool childControlWidth = true, childControlHeight = true;

		internal abstract int axis { get; }

		bool Expand(int a) { return a == 0 ? childForceExpandWidth : childForceExpandHeight; }
		bool Control(int a) { return a == 0 ? childControlWidth : childControlHeight; }
		int Padding(int a) { return a == 0 ? padding.horizontal : padding.vertical; }

		internal List<RectTransform> LaidOut()
		{
			var result = new List<RectTransform>();
			for (int i = 0; i < transform.childCount; i++)
			{
				var child = transform.GetChild(i) as RectTransform;
				if (child == null || !child.gameObject.activeSelf)
					continue;
				var element = child.GetComponent<LayoutElement>();
				if (element == null || !element.enabled || !element.ignoreLayout)
					result.Add(child);
			}
			return result;
		}

		float ChildSize(RectTransform child, int a)
		{
			return Control(a) ? UIGeometry.Preferred(child, a) : UIGeometry.Get(child.sizeDelta, a);
		}

		bool Flexible(RectTransform child, int a)
		{
			var element = child.GetComponent<LayoutElement>();
			return Expand(a) || (element != null && element.enabled && (a == 0 ? element.flexibleWidth : element.flexibleHeight) > 0);
		}

		/// <summary>Preferred size of the group along an axis, in canvas units.</summary>
		internal float Preferred(int a)
		{
			var items = LaidOut();
			float size = 0;
			foreach (var item in items)
				size = a == axis ? size + ChildSize(item, a) : Mathf.Max(size, ChildSize(item, a));
			if (a == axis && items.Count > 1)
				size += spacing * (items.Count - 1);
			return size + Padding(a);
		}

		/// <summary>The screen rectangle of a laid-out child inside the group's screen rectangle (scale: pixels per unit).</summary>
		internal Rect Slot(RectTransform child, Rect parent, float scale)
		{
			int a = axis, c = 1 - a;
			var items = LaidOut();
			float length = UIGeometry.Get(parent.size, a) - Padding(a) * scale;
			float used = spacing * scale * (items.Count - 1);
			int flexible = 0;
			var sizes = new float[items.Count];
			for (int k = 0; k < items.Count; k++)
			{
				sizes[k] = ChildSize(items[k], a) * scale;
				used += sizes[k];
				if (Flexible(items[k], a))
					flexible++;
			}
			float extra = flexible > 0 ? Mathf.Max(0, length - used) / flexible : 0;
			int row = (int)childAlignment / 3, column = (int)childAlignment % 3;
			float alongFraction = (a == 0 ? column : row) * 0.5f, crossFraction = (a == 0 ? row : column) * 0.5f;
			float pos = flexible > 0 ? 0 : Mathf.Max(0, length - used) * alongFraction;
			int index = items.IndexOf(child);
			for (int k = 0; k < index; k++)
				pos += sizes[k] + (Flexible(items[k], a) ? extra : 0) + spacing * scale;
			float along = sizes[index] + (Flexible(child, a) ? extra : 0);

			float cross = UIGeometry.Get(parent.size, c) - Padding(c) * scale;
			float crossSize = Expand(c) ? cross : Mathf.Min(cross, ChildSize(child, c) * scale);
			float crossPos = (cross - crossSize) * crossFraction;

			float left = parent.x + padding.left * scale, top = parent.yMax - padding.top * scale;
			if (a == 0)
				return new Rect(left + pos, top - crossPos - crossSize, along, crossSize);
			return new Rect(left + crossPos, top - pos - along, crossSize, along);
		}
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		internal override int axis
		{
			get { return 0; }
		}
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		internal override int axis
		{
			get { return 1; }
		}
	}

	/// <summary>
	/// Where UI elements are on the screen (pixels, origin bottom-left): a screen-space canvas covers the screen at
	/// its CanvasScaler's scale, each RectTransform is placed by its anchors, pivot, anchoredPosition and sizeDelta
	/// in its parent (or by the parent's layout group), and pointer hits go to the last-drawn Graphic.
	/// </summary>
	internal static class UIGeometry
	{
		internal static float Get(Vector2 v, int axis)
		{
			return axis == 0 ? v.x : v.y;
		}

		static bool IsRootCanvas(Canvas canvas)
		{
			Transform parent = canvas.transform.parent;
			return parent == null || parent.GetComponentInParent<Canvas>() == null;
		}

		internal static Rect ScreenRect(RectTransform rt)
		{
			float scale;
			return ScreenRect(rt, out scale);
		}

		internal static Rect ScreenRect(RectTransform rt, out float scale)
		{
			Canvas canvas = rt.GetComponent<Canvas>();
			if (canvas != null && IsRootCanvas(canvas))
				return CanvasRect(canvas, rt, out scale);

			var parent = rt.parent as RectTransform;
			Rect p;
			float ps = 1f;
			if (parent == null)
				p = new Rect(0, 0, Screen.width, Screen.height);
			else
				p = ScreenRect(parent, out ps);
			scale = ps * rt.localScale.x;

			var group = parent != null ? parent.GetComponent<HorizontalOrVerticalLayoutGroup>() : null;
			if (group != null && group.enabled && group.LaidOut().Contains(rt))
				return group.Slot(rt, p, ps);

			var min = new Vector2(p.x + p.width * rt.anchorMin.x, p.y + p.height * rt.anchorMin.y);
			var max = new Vector2(p.x + p.width * rt.anchorMax.x, p.y + p.height * rt.anchorMax.y);
			var fitter = rt.GetComponent<ContentSizeFitter>();
			bool fitX = fitter != null && fitter.enabled && fitter.horizontalFit != ContentSizeFitter.FitMode.Unconstrained;
			bool fitY = fitter != null && fitter.enabled && fitter.verticalFit != ContentSizeFitter.FitMode.Unconstrained;
			var size = new Vector2(
				(fitX ? Preferred(rt, 0) * ps : max.x - min.x + rt.sizeDelta.x * ps) * rt.localScale.x,
				(fitY ? Preferred(rt, 1) * ps : max.y - min.y + rt.sizeDelta.y * ps) * rt.localScale.y);
			var pivot = new Vector2(
				min.x + (max.x - min.x) * rt.pivot.x + rt.anchoredPosition.x * ps,
				min.y + (max.y - min.y) * rt.pivot.y + rt.anchoredPosition.y * ps);
			return new Rect(pivot.x - size.x * rt.pivot.x, pivot.y - size.y * rt.pivot.y, size.x, size.y);
		}

		static Rect CanvasRect(Canvas canvas, RectTransform rt, out float scale)
		{
			if (canvas.renderMode == RenderMode.WorldSpace)
			{
				Camera camera = canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
				Vector3 lossy = rt.lossyScale;
				var size = new Vector3(rt.sizeDelta.x * lossy.x, rt.sizeDelta.y * lossy.y, 0);
				Vector3 corner = rt.position - new Vector3(size.x * rt.pivot.x, size.y * rt.pivot.y, 0);
				Vector3 a = camera.WorldToScreenPoint(corner), b = camera.WorldToScreenPoint(corner + size);
				scale = rt.sizeDelta.x != 0 ? (b.x - a.x) / rt.sizeDelta.x : 1f;
				return new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
			}
			var scaler = canvas.GetComponent<CanvasScaler>();
			scale = scaler != null && scaler.enabled ? scaler.CurrentScale() : 1f;
			return new Rect(0, 0, Screen.width, Screen.height);
		}

		/// <summary>Preferred size of an element along an axis, in canvas units.</summary>
		internal static float Preferred(RectTransform rt, int axis)
		{
			var element = rt.GetComponent<LayoutElement>();
			if (element != null && element.enabled && (axis == 0 ? element.preferredWidth : element.preferredHeight) >= 0)
				return axis == 0 ? element.preferredWidth : element.preferredHeight;
			var group = rt.GetComponent<HorizontalOrVerticalLayoutGroup>();
			if (group != null && group.enabled)
				return group.Preferred(axis);
			var text = rt.GetComponent<Text>();
			if (text != null && text.enabled)
			{
				// Placeholder font metrics: a glyph is half the font size wide, a line the font size high.
				string[] lines = text.text.Split('\n');
				int longest = 0;
				foreach (var line in lines)
					longest = Mathf.Max(longest, line.Length);
				return axis == 0 ? longest * text.fontSize * 0.5f : lines.Length * text.fontSize * text.lineSpacing;
			}
			var image = rt.GetComponent<Image>();
			// Unity divides the sprite's pixelsPerUnit by the canvas's referencePixelsPerUnit.
			// This stub fixes that reference at 100, Unity's default, and never reads it from the
			// Canvas. Example: a sprite 64 pixels wide at 100 pixels per unit gives 64 * 100 / 100
			// = 64 canvas units.
			if (image != null && image.enabled && image.overrideSprite != null)
				return Get(image.overrideSprite.rect.size, axis) * 100f / image.overrideSprite.pixelsPerUnit;
			// With no layout element, group, text or image, Unity's LayoutUtility reports a
			// preferred size of 0. This stub instead falls back to the element's sizeDelta along
			// the axis.
			return Get(rt.sizeDelta, axis);
		}

		static bool BlocksRaycasts(Transform t)
		{
			for (; t != null; t = t.parent)
			{
				var group = t.GetComponent<CanvasGroup>();
				if (group == null || !group.enabled)
					continue;
				if (!group.blocksRaycasts)
					return false;
				if (group.ignoreParentGroups)
					break;
			}
			return true;
		}

		static bool Clipped(Transform t, Vector2 screen)
		{
			for (t = t.parent; t != null; t = t.parent)
			{
				var mask = t.GetComponent<Mask>();
				var rectMask = t.GetComponent<RectMask2D>();
				if (((mask != null && mask.enabled) || (rectMask != null && rectMask.enabled)) && !ScreenRect((RectTransform)t).Contains(screen))
					return true;
			}
			return false;
		}

		/// <summary>Graphics under the screen point, topmost first: higher canvas sortingOrder, then drawn later.</summary>
		internal static void Raycast(Vector2 screen, List<RaycastResult> results)
		{
			var canvases = new List<Canvas>();
			foreach (var canvas in Object.FindObjectsOfType<Canvas>())
			{
				if (canvas.isActiveAndEnabled && IsRootCanvas(canvas))
					canvases.Add(canvas);
			}
			canvases.Sort((a, b) => b.sortingOrder.CompareTo(a.sortingOrder));
			foreach (var canvas in canvases)
			{
				Graphic[] graphics = canvas.GetComponentsInChildren<Graphic>();
				for (int i = graphics.Length - 1; i >= 0; i--)
				{
					Graphic graphic = graphics[i];
					if (!graphic.raycastTarget || !graphic.isActiveAndEnabled || !ScreenRect(graphic.rectTransform).Contains(screen))
						continue;
					if (!BlocksRaycasts(graphic.transform) || Clipped(graphic.transform, screen))
						continue;
					results.Add(new RaycastResult
					{
						gameObject = graphic.gameObject,
						screenPosition = screen,
						worldPosition = graphic.transform.position,
						sortingOrder = canvas.sortingOrder
					});
				}
			}
		}

		/// <summary>Screen point of an object: the centre of a UI element's rectangle, else where the main camera sees it.</summary>
		internal static Vector2 ScreenPoint(GameObject go)
		{
			var rt = go.transform as RectTransform;
			if (rt != null && go.GetComponentInParent<Canvas>() != null)
				return ScreenRect(rt).center;
			if (Camera.main == null)
				return go.transform.position;
			return Camera.main.WorldToScreenPoint(go.transform.position);
		}
	}
}
