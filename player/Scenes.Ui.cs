using OBTAVEL;
using OBTAVEL.SceneManagement;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	/// <summary>
	/// What the game scenes share: the pause buttons, the loading screen, the cabinet, Roza and
	/// the patients.
	/// </summary>
	public static partial class Scenes
	{
		/// <summary>
		/// UIController with its pause, resume and main menu buttons and the fader; the resume and
		/// main menu buttons wait off screen until BtnPause slides them in. The pause and resume
		/// buttons also set the pause through PauseButton.
		/// </summary>
		static void PauseUi()
		{
			Transform canvas = Canvas("PauseCanvas", 10);
			GameObject fader = Ui("Fader", canvas, Vector2.zero, Vector2.one, 0, 0, 0, 0, "fader").gameObject;
			fader.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.5f);
			fader.SetActive(false);
			var ui = Add<UIController>(canvas.gameObject);
			RectTransform pause = Button("BtnPause", canvas, new Vector2(0f, 1f), 20, -20, ui.BtnPause);
			pause.pivot = new Vector2(0f, 1f);
			Add<PauseButton>(pause.gameObject).pause = true;
			Set(ui, new
			{
				PauseButton = pause,
				ResumeButton = Button("BtnResume", canvas, new Vector2(0.5f, 0.5f), 470, 0, ui.BtnResume),
				MainMenuButton = Button("BtnMainMenu", canvas, new Vector2(0.5f, 0.5f), -470, 0, ui.BtnMainMenu),
				Fader = fader,
			});
			Add<PauseButton>(ui.ResumeButton.gameObject).pause = false;
		}

		static void Cabinet()
		{
			Sprite(Obj("Cabinet"), "cabinet_background", -10);
		}

		/// <summary>
		/// Roza by the chair in her idle animation.
		/// </summary>
		static SkeletonAnimation Roza()
		{
			GameObject roza = Obj("Roza", null, -4, -1);
			Sprite(roza, "roza");
			return Add<SkeletonAnimation>(roza, new { _animationName = "D_Body_med_idle", loop = true });
		}

		/// <summary>
		/// The six patients in CharNames order under the parent, each with its sprite, dx apart
		/// from x.
		/// </summary>
		static GameObject[] Patients(Transform parent, float x, float y, float dx)
		{
			var patients = new GameObject[6];
			for (int i = 0; i < patients.Length; i++)
			{
				string name = ((CharNames)i).ToString();
				patients[i] = Obj(name, parent, x + i * dx, y);
				Sprite(patients[i], name.ToLower());
			}
			return patients;
		}

		/// <summary>
		/// The loading screen: a round indicator, the percent and a progress bar.
		/// </summary>
		static void LoadingUi()
		{
			Transform canvas = Canvas("LoadingCanvas", 20);
			Image indicator = Add<Image>(Ui("LoadingIndicator", canvas, new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), 0, 0, 120, 120, "loading_circle").gameObject);
			indicator.type = Image.Type.Filled;
			Add<LoadingIndicator>(indicator.gameObject);
			Add<LoadingPercent>(Ui("LoadingPercent", canvas, new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), 0, -100, 200, 50, null).gameObject);
			RectTransform bar = Ui("LoadingBar", canvas, new Vector2(0.1f, 0.1f), new Vector2(0.9f, 0.1f), 0, 0, 0, 20, "loading_bar_back");
			Add<LoadingProgressRect>(Ui("LoadingProgress", bar, Vector2.zero, Vector2.one, 0, 0, 0, 0, "loading_bar").gameObject);
			// The loading screen only shows progress: taps go through it.
			foreach (Graphic graphic in canvas.GetComponentsInChildren<Graphic>(true))
				graphic.raycastTarget = false;
		}

		/// <summary>
		/// A screen-space canvas root.
		/// </summary>
		static Transform Canvas(string name, int order)
		{
			GameObject go = Obj(name);
			Add<RectTransform>(go);
			Add<Canvas>(go).sortingOrder = order;
			return go.transform;
		}

		/// <summary>
		/// A UI element between the anchors, moved and sized from them; with a placeholder image
		/// when art is named, else a text.
		/// </summary>
		static RectTransform Ui(string name, Transform parent, Vector2 min, Vector2 max, float x, float y, float width, float height, string art)
		{
			GameObject go = Obj(name, parent);
			RectTransform rect = Add<RectTransform>(go);
			rect.anchorMin = min;
			rect.anchorMax = max;
			rect.anchoredPosition = new Vector2(x, y);
			rect.sizeDelta = new Vector2(width, height);
			if (art != null)
				Add<Image>(go).sprite = Placeholder(art);
			else
				Add<Text>(go);
			return rect;
		}

		/// <summary>
		/// A 100×100 button at the anchor, calling the action on click.
		/// </summary>
		static RectTransform Button(string name, Transform parent, Vector2 anchor, float x, float y, UnityEngine.Events.UnityAction action = null)
		{
			RectTransform rect = Ui(name, parent, anchor, anchor, x, y, 100, 100, name);
			Button button = Add<Button>(rect.gameObject);
			if (action != null)
				button.onClick.AddListener(action);
			return rect;
		}
	}
}
