/*
 * Builds the main menu scene's objects: a background sprite behind one canvas at sorting order 0,
 * then the buttons and toggles anchored on that canvas through the shared Button and Ui helpers,
 * with BundlesUi adding its part to the same canvas.
 */
using OBTAVEL;
using OBTAVEL.Audio;
using OBTAVEL.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// The menu: play (back to CharSelection), the audio toggles, more games and the hidden
		/// information hotspot in the top right corner; each button clicks.
		/// </summary>
		static void MainMenu()
		{
			Sprite(Obj("Background"), "main_menu_background", -10);
			Transform canvas = Canvas("MainMenu", 0);

			GameObject play = Button("BtnPlay", canvas, new Vector2(0.5f, 0.5f), 0, 0).gameObject;
			Add<GoToSceneButton>(play, new { target = OBTAVEL.Scenes.CharSelection });
			Add<ButtonClickSound>(play);

			// The toggles stand side by side along the bottom centre, 150 apart: Sounds at x =
			// -150, Music at 0 and Vibro at 150.
			float x = -150;
			foreach (AudioToggle.Toggles type in new[] { AudioToggle.Toggles.Sounds, AudioToggle.Toggles.Music, AudioToggle.Toggles.Vibro })
			{
				GameObject toggle = Ui(type.ToString(), canvas, new Vector2(0.5f, 0f), new Vector2(0.5f, 0f), x, 100, 100, 100, type.ToString().ToLower()).gameObject;
				Add<Toggle>(toggle).isOn = false;
				Add<AudioToggle>(toggle, new { ToggleType = type });
				Add<ButtonClickSound>(toggle);
				x += 150;
			}

			GameObject more = Button("BtnMoreGames", canvas, new Vector2(1f, 0f), -100, 100).gameObject;
			Add<OpenURL>(more);
			Add<ButtonClickSound>(more);

			BundlesUi(canvas);
			// A transparent 100×100 image centred 50 in from the top and right edges, so it covers
			// the corner square.
			Add<HiddenInformation>(Ui("HiddenInfo", canvas, Vector2.one, Vector2.one, -50, -50, 100, 100, "transparent").gameObject);
		}
	}
}
