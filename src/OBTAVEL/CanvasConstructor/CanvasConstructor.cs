using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace OBTAVEL
{
	/// <summary>
	/// UI built in code: a root panel under a canvas and helpers that add views, lines, texts, buttons and toggles.
	/// </summary>
	public class CanvasConstructor
	{
		const int fontSize = 30;
		const float lineSpacing = 10;

		/// <summary>
		/// The root panel, stretched over its parent.
		/// </summary>
		public readonly GameObject baseObject;
		public readonly RectTransform baseTran;

		public CanvasConstructor(string name, RectTransform parent)
		{
			baseTran = AddRect(name, parent);
			baseTran.anchorMin = Vector2.zero;
			baseTran.anchorMax = Vector2.one;
			baseObject = baseTran.gameObject;
		}

		/// <summary>
		/// A canvas scaled to a 1080x1920 screen, with an EventSystem in the scene for its clicks.
		/// </summary>
		public static Canvas CreateCanvas(string name, RenderMode mode, out RectTransform canvasTran)
		{
			var go = new GameObject(name, typeof(RectTransform));
			var canvas = go.AddComponent<Canvas>();
			canvas.renderMode = mode;
			var scaler = go.AddComponent<CanvasScaler>();
			scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			scaler.referenceResolution = new Vector2(1080, 1920);
			scaler.matchWidthOrHeight = 0.5f;
			go.AddComponent<GraphicRaycaster>();
			if(EventSystem.current == null)
				new GameObject("EventSystem").AddComponent<EventSystem>().gameObject.AddComponent<StandaloneInputModule>();
			canvasTran = go.GetComponent<RectTransform>();
			return canvas;
		}

		/// <summary>
		/// An empty element centred in parent.
		/// </summary>
		public static RectTransform AddRect(string name, Transform parent)
		{
			var rect = new GameObject(name, typeof(RectTransform)).GetComponent<RectTransform>();
			rect.SetParent(parent, false);
			rect.sizeDelta = Vector2.zero;
			return rect;
		}

		/// <summary>
		/// A vertical scroll view over parent; returns its content (height tall, at the top), view is the view itself.
		/// </summary>
		public static RectTransform AddRectView(Transform parent, float height, out RectTransform view)
		{
			view = AddRect("View", parent);
			view.gameObject.AddComponent<RectMask2D>();
			// A clear image takes the drags that scroll the content.
			view.gameObject.AddComponent<Image>().color = Color.clear;
			var content = AddRect("Content", view);
			content.anchorMin = Vector2.up;
			content.anchorMax = Vector2.one;
			content.pivot = new Vector2(.5f, 1);
			content.sizeDelta = new Vector2(0, height);
			var scroll = view.gameObject.AddComponent<ScrollRect>();
			scroll.content = content;
			scroll.horizontal = false;
			scroll.movementType = ScrollRect.MovementType.Clamped;
			return content;
		}

		/// <summary>
		/// A column: its children (lines) share its height.
		/// </summary>
		public static RectTransform AddVertical(Transform parent)
		{
			var rect = AddRect("Vertical", parent);
			rect.gameObject.AddComponent<VerticalLayoutGroup>().spacing = lineSpacing;
			return rect;
		}

		/// <summary>
		/// A line of parent: its children (buttons, toggles) share its width.
		/// </summary>
		public static RectTransform AddHorizontal(Transform parent)
		{
			var rect = AddRect("Horizontal", parent);
			var group = rect.gameObject.AddComponent<HorizontalLayoutGroup>();
			group.spacing = lineSpacing;
			group.padding = new RectOffset(10, 10, 0, 0);
			return rect;
		}

		/// <summary>
		/// A text stretched between the anchors, height tall; it shrinks to fit down to half its size.
		/// </summary>
		public static Text AddText(Transform parent, Vector2 anchorMin, Vector2 anchorMax, float height = 100)
		{
			var text = AddRect("Text", parent).gameObject.AddComponent<Text>();
			text.rectTransform.anchorMin = anchorMin;
			text.rectTransform.anchorMax = anchorMax;
			text.rectTransform.sizeDelta = new Vector2(0, height);
			text.fontSize = fontSize;
			text.resizeTextForBestFit = true;
			text.resizeTextMinSize = fontSize / 2;
			text.color = Color.black;
			text.raycastTarget = false;
			return text;
		}

		public static Button AddButton(Transform parent, string label, Action onClick)
		{
			var rect = AddRect(label, parent);
			rect.gameObject.AddComponent<Image>().color = Color.white;
			var button = rect.gameObject.AddComponent<Button>();
			button.onClick.AddListener(() => onClick());
			AddLabel(rect, label);
			return button;
		}

		/// <summary>
		/// A toggle with a checkmark; onChange (if any) hears each change with the toggle's ChangeToggle.
		/// </summary>
		public static Toggle AddToggle(Transform parent, string label, bool isOn, Action<ChangeToggle, bool> onChange = null)
		{
			var rect = AddRect(label, parent);
			rect.gameObject.AddComponent<Image>().color = Color.white;
			var toggle = rect.gameObject.AddComponent<Toggle>();
			var mark = AddRect("Checkmark", rect).gameObject.AddComponent<Image>();
			mark.rectTransform.anchorMin = mark.rectTransform.anchorMax = new Vector2(0, .5f);
			mark.rectTransform.anchoredPosition = new Vector2(30, 0);
			mark.rectTransform.sizeDelta = new Vector2(40, 40);
			mark.color = new Color32(0, 128, 0, 255);
			mark.raycastTarget = false;
			toggle.graphic = mark;
			toggle.isOn = isOn;
			mark.CrossFadeAlpha(isOn ? 1 : 0, 0, true);
			var change = rect.gameObject.AddComponent<ChangeToggle>();
			if(onChange != null)
				change.OnChange += onChange;
			AddLabel(rect, label).rectTransform.offsetMin = new Vector2(60, 0);
			return toggle;
		}

		static Text AddLabel(RectTransform parent, string label)
		{
			var text = AddText(parent, Vector2.zero, Vector2.one, 0);
			text.alignment = TextAnchor.MiddleCenter;
			text.text = label;
			return text;
		}
	}
}
