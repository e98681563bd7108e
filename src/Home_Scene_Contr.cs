/*
 * Plays the timeline cut scene and checks its state each frame; once it is no longer Playing,
 * loads character selection.
 */
using OBTAVEL;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

public class Home_Scene_Contr : MonoBehaviour
{
	[SerializeField] private PlayableDirector _cutSceneDirector;

	void Start()
	{
		StartCoroutine(CutSceneCoroutine());
	}

	private IEnumerator CutSceneCoroutine ()
	{
		_cutSceneDirector.Play();
		while (_cutSceneDirector.state == PlayState.Playing)
		{
			yield return null;
		}
		
		SceneLoader.SwitchToScene(Scenes.CharSelection);
	}
}
