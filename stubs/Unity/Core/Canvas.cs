// Stand-in for Unity's engine: Canvas, CanvasGroup and CanvasRenderer (the UI's engine side).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, WorldSpace }

	/// <summary>Root of UI; a screen-space root canvas covers the screen in pixels (its RectTransform is driven).</summary>
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		static readonly List<Canvas> all = new List<Canvas>();
		RenderMode m_renderMode;
		public Camera worldCamera;
		public int sortingOrder;

		public RenderMode renderMode { get { return m_renderMode; } set { m_renderMode = value; Drive(); } }
		public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
		/// <summary>Screen pixels per canvas unit: the CanvasScaler's, else 1.</summary>
		public float scaleFactor
		{
			get { var s = GetComponent<UnityEngine.UI.CanvasScaler>(); return s != null && s.enabled ? s.CurrentScale() : 1f; }
		}

		/// <summary>Places a screen-space root canvas over the screen: centre at the screen's centre, size the screen over the scale.</summary>
		void Drive()
		{
			if (m_renderMode == RenderMode.WorldSpace || !isRootCanvas || !(transform is RectTransform rt)) return;
			float s = scaleFactor;
			rt.m_anchorMin = rt.m_anchorMax = Vector2.zero;
			rt.m_pivot = new Vector2(0.5f, 0.5f);
			rt.m_sizeDelta = new Vector2(Screen.width / s, Screen.height / s);
			rt.m_localScale = new Vector3(s, s, s);
			rt.m_localRotation = Quaternion.identity;
			rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		}

		internal static void PlaceScreenCanvases() { foreach (Canvas c in all.ToArray()) if (c) c.Drive(); }
		internal override void OnAdded() { all.Add(this); Drive(); }
		internal override void OnRemoved() => all.Remove(this);
	}

	/// <summary>Alpha and interaction of a UI subtree.</summary>
	public sealed class CanvasGroup : Behaviour
	{
		public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
	}

	/// <summary>Per-element colour and alpha of a UI graphic.</summary>
	public sealed class CanvasRenderer : Component
	{
		Color color = Color.white;
		public void SetAlpha(float a) => color.a = a;
	}
}
