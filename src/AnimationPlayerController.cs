/*
 * Chooses two animation names for one character in Awake from whichever flag is set.
 * Home_Scene_Controller plays the first name for three seconds and then the second.
 */
using UnityEngine;

public class AnimationPlayerController : MonoBehaviour {

	public bool f_Liza;
	public bool f_Roza;
	public bool f_Papa;
	public bool f_Mama;
	public bool f_Genka;
	public bool f_Droog;

	public string first_animation;
	public string second_animation;

	/// <summary>
	/// Flags are checked in their declared order, so the first true one wins; with no flag set,
	/// both names stay empty.
	/// </summary>
	void Awake () {
	
		first_animation = string.Empty;
		second_animation = string.Empty;

		if (f_Liza) {
			
			first_animation = "Something_Rosochka_I_do_not_believe_you_at_all";
			second_animation = "idle";
		
		}  else if (f_Roza) {
		
			first_animation = "Roza_idle_talk";
			second_animation = "Roza_idle_1";

		}  else if (f_Papa) {
		
			first_animation = "Papik_D_look_talk_Liza";
			second_animation = "Papik_D_look_Liza";

		}  else if (f_Mama) {
		
			first_animation = "B_Something_happened";
			second_animation = "D_mama_look_liza_idle";

		}  else if (f_Genka) {
		
			first_animation = "0_idle_talk";
			second_animation = "0_Idle";
		
		}  else if (f_Droog) {
		
			first_animation = "Boll_And_I_can_not_I_do_it";
			second_animation = "Idle_1";
		
		}
	}

	/// <summary>
	/// Returns a new array on each call, with the first name at index 0 and the second at index 1.
	/// </summary>
	public string[] GetAnimationNames () {
	
		string[] anims = new string[2];
		anims[0] = first_animation;
		anims[1] = second_animation;
		return anims;
	}
}
