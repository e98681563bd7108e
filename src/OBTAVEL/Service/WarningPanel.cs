using UnityEngine;
using UnityEngine.UI;

namespace OBTAVEL
{
	/// <summary>
	/// A warning over every scene that stays until it is hidden.
	/// </summary>
	public class WarningPanel : MonoBehaviour
	{
		RectTransform buttons;

		/// <summary>
		/// Shows text; waiting: true, a notice with no button (hidden by HideMessage), false, with an OK button that hides it.
		/// </summary>
		public static WarningPanel Show(string text, bool waiting)
		{
			RectTransform canvasTran;
			Canvas canvas = CanvasConstructor.CreateCanvas("WarningPanel", RenderMode.ScreenSpaceOverlay, out canvasTran);
			canvas.sortingOrder = short.MaxValue - 1;
			DontDestroyOnLoad(canvas.gameObject);
			WarningPanel panel = canvas.gameObject.AddComponent<WarningPanel>();
			var back = new CanvasConstructor("Panel", canvasTran);
			back.baseObject.AddComponent<Image>().color = new Color(0, 0, 0, .8f);
			Text message = CanvasConstructor.AddText(back.baseTran, new Vector2(0, .45f), new Vector2(1, .65f), 0);
			message.alignment = TextAnchor.MiddleCenter;
			message.color = Color.white;
			message.text = text;
			panel.buttons = CanvasConstructor.AddHorizontal(back.baseTran);
			panel.buttons.anchorMin = new Vector2(.2f, .3f);
			panel.buttons.anchorMax = new Vector2(.8f, .4f);
			if(!waiting)
				CanvasConstructor.AddButton(panel.buttons, "OK", panel.HideMessage);
			Debug.Log("WarningPanel: " + text);
			return panel;
		}

		public void HideMessage()
		{
			Destroy(gameObject);
		}

		/// <summary>
		/// The bundles of this version are gone from the server: only a newer application goes on; its button opens the store.
		/// </summary>
		public static void ShowUpdateApplication()
		{
			bool russian = LocalizationManager.GetLanguage() == Languages.Language.Russian;
			WarningPanel panel = Show(russian ? "Доступна новая версия игры. Пожалуйста, обновите приложение."
			                                  : "A new version of the game is available. Please update the application.", true);
			CanvasConstructor.AddButton(panel.buttons, russian ? "Обновить" : "Update",
			                            () => Application.OpenURL(ConstSettings.GetApplicationMarketURL()));
		}
	}
}
