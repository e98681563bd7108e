/*
 * Shows family members one at a time. For each object in family_array, it plays the first
 * animation name from its AnimationPlayerController for three seconds, then sets the second and
 * moves on.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;

public class Home_Scene_Controller : MonoBehaviour {

	public GameObject[] family_array;
	private SkeletonAnimation _animation;
	private string[] _anim_array;
	private bool _isRunning;
	private int _memberIndex;

	void Start () {

		_anim_array = new string[2];
		_memberIndex = 0;
		_isRunning = true;

			StartCoroutine (Procces());
	}
	
	private IEnumerator Procces () {
		while (_isRunning) {
				
			_anim_array = family_array[_memberIndex].GetComponent<AnimationPlayerController>().GetAnimationNames();
			_animation = family_array[_memberIndex].GetComponent<SkeletonAnimation>();
			_animation.AnimationName = _anim_array[0];
			yield return new WaitForSeconds(3);
			
			_animation.AnimationName = _anim_array[1];

			_memberIndex ++;
			// The loop ends after six members when _isRunning is cleared, so family_array needs at
			// least six entries.
			if (_memberIndex == 6) {
			
				StopCoroutine(Procces());
				_isRunning = false;
			}
		}
	}
}
