// Stand-in for UnityEngine.UI graphics (Graphic, MaskableGraphic, Image, Text, Mask, RectMask2D, CanvasScaler, GraphicRaycaster) and the text enums/Font they use.
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.UI
{
	/// <summary>A visible UI element: colour and whether pointer rays stop at it. Nothing is drawn.</summary>
	[RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] protected Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public virtual bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		public RectTransform rectTransform
		{
			get { return GetComponent<RectTransform>(); }
		}

		public CanvasRenderer canvasRenderer
		{
			get { return GetComponent<CanvasRenderer>(); }
		}

		/// <summary>Fades are not animated: the CanvasRenderer takes the target alpha at once.</summary>
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			canvasRenderer.SetAlpha(Mathf.Clamp01(alpha));
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Filled }

		public Sprite sprite;
		public Type type = Type.Simple;
		[SerializeField] float m_FillAmount = 1f;

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}

		public Sprite overrideSprite => sprite;
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = string.Empty;
		public int fontSize = 14;
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public bool resizeTextForBestFit;
		public int resizeTextMinSize = 10;
		public int resizeTextMaxSize = 40;
		public float lineSpacing = 1f;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}
	}

	/// <summary>Clips pointer hits of its children to its rectangle.</summary>
	public class Mask : UIBehaviour { }

	/// <summary>Clips pointer hits of its children to its rectangle.</summary>
	public class RectMask2D : UIBehaviour { }

	/// <summary>Canvas units per screen pixel for a screen-space canvas.</summary>
	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }
		public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }

		public ScaleMode uiScaleMode = ScaleMode.ConstantPixelSize;
		public float scaleFactor = 1f;
		public Vector2 referenceResolution = new Vector2(800, 600);
		public ScreenMatchMode screenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
		public float matchWidthOrHeight;

		/// <summary>Screen pixels per canvas unit for the current screen size.</summary>
		internal float CurrentScale()
		{
			if (uiScaleMode != ScaleMode.ScaleWithScreenSize)
				return scaleFactor;
			float w = Screen.width / referenceResolution.x, h = Screen.height / referenceResolution.y;
			switch (screenMatchMode)
			{
				case ScreenMatchMode.Expand:
					return Mathf.Min(w, h);
				case ScreenMatchMode.Shrink:
					return Mathf.Max(w, h);
				default:
					return Mathf.Pow(2, Mathf.Lerp(Mathf.Log(w, 2), Mathf.Log(h, 2), matchWidthOrHeight));
			}
		}
	}

	/// <summary>Marks a canvas as taking pointer hits; the stand-in hit-tests every canvas (UIGeometry.Raycast).</summary>
	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : UIBehaviour { }
}
