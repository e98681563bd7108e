using UnityEngine;
using System.Collections;
using Spine.Unity;

public class Home_Scene_Controller : MonoBehaviour {

	public GameObject[] family_array;
	private SkeletonAnimation _animation;
	private string[] _anim_array;
	private bool _flag;
	private int _k;

	void Start () {

		_anim_array = new string[2];
		_k = 0;
		_flag = true;

			StartCoroutine (Procces());
	}
	
	/// <summary>
	/// family_array needs at least six entries, each with an AnimationPlayerController and a
	/// SkeletonAnimation; each member talks for 3 seconds and then switches to its follow-up
	/// animation.
	/// </summary>
	private IEnumerator Procces () {
		while (_flag) {
				
			_anim_array = family_array[_k].GetComponent<AnimationPlayerController>().SetAnimationName();
			_animation = family_array[_k].GetComponent<SkeletonAnimation>();
			_animation.AnimationName = _anim_array[0];
			yield return new WaitForSeconds(3);
			
			_animation.AnimationName = _anim_array[1];

			_k ++;
			if (_k == 6) {
			
				StopCoroutine(Procces());
				_flag = false;
			}
		}
	}
}
