using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace OBTAVEL
{
	/// <summary>
	/// The persistent service canvas over every scene: a screen fade, a loading notice and the service
	/// receivers (components on its object, e.g. the banner lifecycles).
	/// </summary>
	public class ServiceFade : MonoBehaviour
	{
		static ServiceFade instance;
		Image fade;
		GameObject loadingUI;
		Coroutine fading;

		static ServiceFade Instance
		{
			get
			{
				if(!instance)
					Create();
				return instance;
			}
		}

		static void Create()
		{
			RectTransform canvasTran;
			Canvas canvas = CanvasConstructor.CreateCanvas("ServiceFade", RenderMode.ScreenSpaceOverlay, out canvasTran);
			canvas.sortingOrder = short.MaxValue;
			DontDestroyOnLoad(canvas.gameObject);
			instance = canvas.gameObject.AddComponent<ServiceFade>();
			instance.fade = new CanvasConstructor("Fade", canvasTran).baseObject.AddComponent<Image>();
			instance.SetAlpha(0);
			Text loading = CanvasConstructor.AddText(canvasTran, Vector2.zero, new Vector2(1, 0), 200);
			loading.rectTransform.pivot = new Vector2(.5f, 0);
			loading.alignment = TextAnchor.MiddleCenter;
			loading.color = Color.white;
			loading.text = "Loading...";
			loading.name = "LoadingUI";
			instance.loadingUI = loading.gameObject;
			instance.loadingUI.SetActive(false);
		}

		/// <summary>
		/// Fades the screen to black alpha over duration seconds of real time (0: at once).
		/// </summary>
		public static void FadeScreen(float alpha, float duration)
		{
			ServiceFade service = Instance;
			if(service.fading != null)
				service.StopCoroutine(service.fading);
			service.fading = null;
			if(duration <= 0)
				service.SetAlpha(alpha);
			else
				service.fading = service.StartCoroutine(service.Fade(alpha, duration));
		}

		public static void ShowLoadingUI()
		{
			Instance.loadingUI.SetActive(true);
		}

		public static void HideLoadingUI()
		{
			Instance.loadingUI.SetActive(false);
		}

		/// <summary>
		/// The receiver of type T on the service object, null when there is none.
		/// </summary>
		public static T FindReceiver<T>() where T : Component
		{
			return Instance.GetComponent<T>();
		}

		IEnumerator Fade(float alpha, float duration)
		{
			float from = fade.color.a;
			for(float time = 0; time < duration; time += Time.unscaledDeltaTime)
			{
				SetAlpha(Mathf.Lerp(from, alpha, time / duration));
				yield return null;
			}
			SetAlpha(alpha);
			fading = null;
		}

		/// <summary>
		/// A clear fade is switched off, so it blocks no clicks.
		/// </summary>
		void SetAlpha(float alpha)
		{
			fade.color = new Color(0, 0, 0, alpha);
			fade.enabled = alpha > 0;
		}
	}
}
