using System;
using System.Collections.Generic;
using System.IO;
using OBTAVEL;
using OBTAVEL.Audio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts in an empty scene on the engine stand-in, with game time at a frame's
/// pace, nothing playing, no pause and empty PlayerPrefs; what the engine prints is kept.
/// </summary>
public abstract class EngineTest
{
	protected readonly List<string> printed = new List<string>();

	static EngineTest()
	{
		Application.persistentDataPath = Directory.CreateTempSubdirectory("obtavel").FullName;
		SceneManager.Register("Test", () =>
		{
			var camera = new GameObject("Main Camera") { tag = "MainCamera" };
			camera.AddComponent<Camera>();
			camera.transform.position = new Vector3(0, 0, -10);
		});
	}

	protected EngineTest()
	{
		EngineLoop.Output = printed.Add;
		PauseManager.SetPause(false);
		AudioControllerBase.Release();
		Time.timeScale = 1f;
		PlayerPrefs.DeleteAll();
		SceneManager.LoadScene("Test");
		EngineLoop.RunFrame(1f / 30f);
	}

	/// <summary>
	/// Loads one of the player's scenes, as the game does when it switches to it.
	/// </summary>
	protected static void Open(OBTAVEL.Scenes scene)
	{
		Player.Scenes.Register();
		SceneManager.LoadScene(scene.ToString());
		EngineLoop.RunFrame(1f / 30f);
	}

	/// <summary>
	/// Types the player's commands, one a line.
	/// </summary>
	protected static void Play(params string[] commands)
	{
		foreach (string command in commands)
			Player.Program.Execute(command);
	}

	protected static void Run(float seconds)
	{
		EngineLoop.Run(seconds);
	}

	protected static AudioClip Clip(string name, float seconds)
	{
		return AudioClip.Create(name, (int)(seconds * 8000), 1, 8000, false);
	}
}
