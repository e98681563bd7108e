using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using static Player.Build;

namespace Player
{
	/// <summary>
	/// The scenes, which are not written: a builder for each makes the objects its scripts look up.
	/// </summary>
	public static partial class Scenes
	{
		public static void Register()
		{
			SceneManager.BuildOrder = Enum.GetNames(typeof(OBTAVEL.Scenes));
			foreach (string name in SceneManager.BuildOrder)
			{
				var builder = typeof(Scenes).GetMethod(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
				SceneManager.Register(name, () =>
				{
					Common();
					builder?.Invoke(null, null);
					Wake();
				});
			}
		}

		/// <summary>
		/// What every scene holds: the main camera and the event system.
		/// </summary>
		static void Common()
		{
			GameObject camera = Obj("Main Camera", null, 0, 0);
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(0, 0, -10);
			Add<Camera>(camera).orthographicSize = 5;
			Add<EventSystem>(Obj("EventSystem"));
		}
	}
}
