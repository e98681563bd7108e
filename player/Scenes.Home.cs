using OBTAVEL;
using OBTAVEL.Playables;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using static Player.Build;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// The opening cutscene: the family talks one after another, three seconds each, while the
		/// director's timeline plays each one's voice; at its end Home_Scene_Contr switches to
		/// CharSelection. A toggle button pauses it.
		/// </summary>
		static void Home()
		{
			Add<AwakeStatic>(Obj("AwakeStatic"));
			// In the order of AnimationPlayerController's flags, each with its voice.
			string[] members = { "Liza", "Roza", "Papa", "Mama", "Genka", "Drug" };
			string[] flags = { "f_Liza", "f_Roza", "f_Papa", "f_Mama", "f_Genka", "f_Droog" };
			string[] voices = { "l-1", "r-1", "p-1", "m-1", "g-1", "d-1" };

			var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
			var track = timeline.CreateTrack<AudioPlayTrack>("Voices");
			track.group = (int)StreamGroup.VOICE;

			GameObject family = Obj("Family");
			var members_objects = new GameObject[members.Length];
			for (int i = 0; i < members.Length; i++)
			{
				GameObject member = Obj(members[i], family.transform, -6.25f + i * 2.5f, -1);
				Sprite(member, members[i].ToLower());
				var controller = Add<AnimationPlayerController>(member);
				typeof(AnimationPlayerController).GetField(flags[i]).SetValue(controller, true);
				Add<SkeletonAnimation>(member, new { loop = true });
				members_objects[i] = member;

				TimelineClip clip = track.CreateClip<AudioPlayName>();
				((AudioPlayName)clip.asset).clipName = voices[i];
				clip.start = i * 3;
				clip.duration = 3;
			}
			Add<Home_Scene_Controller>(family, new { family_array = members_objects });

			GameObject cutscene = Obj("CutScene");
			var director = Add<PlayableDirector>(cutscene, new { playOnAwake = false });
			director.playableAsset = timeline;
			Add<Home_Scene_Contr>(cutscene, new { _cutSceneDirector = director });

			// Pauses and resumes the cutscene.
			Add<PauseToggleButton>(Button("BtnPause", Canvas("HomeCanvas", 10), new Vector2(0f, 1f), 50, -50).gameObject);
		}
	}
}
