using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace OBTAVEL.SceneManagement
{
	/// <summary>
	/// Switches scenes: covers the screen, loads the queued loadables and then the scene, uncovers the screen
	/// </summary>
	public static class SceneLoaderBase
	{
		/// <summary> Scene the game starts with (build index 0) </summary>
		public static string first_scene = Scenes.Home.ToString();

		/// <summary> Fires when the screen is covered, before loading starts </summary>
		public static event Action OnScreenObscured;
		/// <summary> Loading progress 0..1 of the current switch </summary>
		public static event Action<float> OnLoadProgressChange;

		/// <summary> Seconds the cover takes to come or to go (unscaled time) </summary>
		const float transition_time = 0.3f;

		static readonly List<ILoadable> loadables = new List<ILoadable>();
		static readonly List<ISceneOffer> offers = new List<ISceneOffer>();
		/// <summary> Count of loadables started by the current switch </summary>
		static int started;
		static string target_scene;
		static bool loading;
		static Coroutine transition;
		static Image cover;

		static SceneLoaderBase()
		{
			SceneManager.sceneLoaded += OnSceneLoaded;
		}

		public static string GetCurrentSceneName()
		{
			return SceneManager.GetActiveScene().name;
		}

		/// <summary> Scene being loaded, or the current one when no switch runs </summary>
		public static string GetTargetSceneName()
		{
			return loading ? target_scene : GetCurrentSceneName();
		}

		public static bool IsLoadingLevel()
		{
			return loading;
		}

		/// <summary> The next switch (or the running one, before its scene loads) starts it and waits for it </summary>
		public static void AddLoadable(ILoadable loadable)
		{
			if (!loadables.Contains(loadable))
				loadables.Add(loadable);
		}

		/// <summary> The offer is asked at each switch </summary>
		public static void AddOffer(ISceneOffer offer)
		{
			if (!offers.Contains(offer))
				offers.Add(offer);
		}

		/// <summary>
		/// Switches to the scene. A request made while a scene is loading is dropped.
		/// </summary>
		/// <param name="scene_name">Target scene</param>
		/// <param name="method">How the screen is covered meanwhile</param>
		/// <param name="direction">For Step: the side the cover comes from, -1 left, 1 right</param>
		public static void SwitchToScene(string scene_name, TransitionMethod method = TransitionMethod.fade, int direction = 1)
		{
			if (loading)
				return;
			loading = true;
			started = 0;
			// Set before the offers are asked, so they see the target as the scene being loaded.
			target_scene = scene_name;
			target_scene = AskOffers(GetCurrentSceneName(), scene_name);
			// A cover still leaving from the last switch is taken over by this one.
			CoroutineHandler.Stop(transition);
			transition = CoroutineHandler.Start(Transition(method, direction));
		}

		/// <summary> Asks the valid, non-empty offers by priority; returns the scene to load </summary>
		static string AskOffers(string current_scene, string scene_name)
		{
			offers.Sort((a, b) => b.priority.CompareTo(a.priority));
			foreach (ISceneOffer offer in offers.ToArray())
			{
				if (!offer.IsValid() || offer.IsEmpty())
					continue;
				OfferReply reply = offer.TryShow(current_scene, scene_name);
				if (reply == OfferReply.Scene)
					return offer.OfferScene();
				if (reply == OfferReply.Shown)
					break;
			}
			return scene_name;
		}

		static IEnumerator Transition(TransitionMethod method, int direction)
		{
			bool fade = method == TransitionMethod.fade;
			GetCover().gameObject.SetActive(method != TransitionMethod.Direct);
			if (method != TransitionMethod.Direct)
				yield return MoveCover(fade, fade ? 0f : direction, fade ? 1f : 0f);

			if (OnScreenObscured != null)
				OnScreenObscured();

			// The loadables come first, so the scene's scripts find their content ready; the scene
			// counts as one more part of the mean progress.
			AsyncOperation operation = null;
			while (loading)
			{
				for (; started < loadables.Count; started++)
					loadables[started].LoadAsync();
				float sum = operation == null ? 0f : operation.progress;
				bool ready = true;
				for (int i = 0; i < started; i++)
				{
					sum += loadables[i].progress;
					ready &= loadables[i].isDone;
				}
				SetProgress(sum / (started + 1));
				if (operation == null && ready)
					operation = SceneManager.LoadSceneAsync(target_scene);
				yield return null;
			}

			if (method != TransitionMethod.Direct)
				yield return MoveCover(fade, fade ? 1f : 0f, fade ? 0f : -direction);
			cover.gameObject.SetActive(false);
			transition = null;
		}

		/// <summary>
		/// Ends the switch as soon as its scene is loaded, before the scene's Start, so the scene
		/// starts with the progress complete.
		/// </summary>
		static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			if (!loading || scene.name != target_scene)
				return;
			loading = false;
			// Loadables added meanwhile (by the new scene's Awake) wait for the next switch.
			loadables.RemoveRange(0, started);
			started = 0;
			SetProgress(1f);
		}

		static void SetProgress(float progress)
		{
			if (OnLoadProgressChange != null)
				OnLoadProgressChange(progress);
		}

		/// <summary> Moves the cover over frames from one state to another </summary>
		static IEnumerator MoveCover(bool fade, float from, float to)
		{
			for (float time = 0f; time < transition_time; time += Time.unscaledDeltaTime)
			{
				SetCover(fade, Mathf.Lerp(from, to, time / transition_time));
				yield return null;
			}
			SetCover(fade, to);
		}

		/// <summary> fade: the cover's alpha; Step: its offset in screen widths (0 covers the screen) </summary>
		static void SetCover(bool fade, float value)
		{
			cover.color = new Color(0f, 0f, 0f, fade ? value : 1f);
			float shift = fade ? 0f : value;
			cover.rectTransform.anchorMin = new Vector2(shift, 0f);
			cover.rectTransform.anchorMax = new Vector2(shift + 1f, 1f);
		}

		/// <summary> The full-screen cover on a canvas above all others, kept across scenes </summary>
		static Image GetCover()
		{
			if (cover == null)
			{
				RectTransform root;
				Canvas canvas = CanvasConstructor.CreateCanvas("SceneLoader", RenderMode.ScreenSpaceOverlay, out root);
				canvas.sortingOrder = short.MaxValue;
				UnityEngine.Object.DontDestroyOnLoad(canvas.gameObject);
				cover = new CanvasConstructor("ScreenCover", root).baseObject.AddComponent<Image>();
			}
			return cover;
		}
	}
}
