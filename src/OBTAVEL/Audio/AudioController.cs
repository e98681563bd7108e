using OBTAVEL.Audio;

namespace OBTAVEL
{
	/// <summary>
	/// The game's sound manager: sounds by name in the StreamGroup groups; the rest is inherited.
	/// </summary>
	public sealed class AudioController : AudioControllerBase
	{
		/// <summary>
		/// Plays the sound and returns the seconds it lasts; an unknown name plays nothing and gives 0.
		/// </summary>
		public static float PlaySound(string name, StreamGroup group = StreamGroup.FX, float volume = 1f, bool loop = false)
		{
			return Play(name).Group(group).Volume(volume).Loop(loop).Start().Length();
		}

		/// <summary> Stops every sound of the group. </summary>
		public static void Release(StreamGroup group)
		{
			group.Container().StopSounds(0);
		}

		public static AudioStreamContainer GetGroup(StreamGroup group)
		{
			return GetGroup((int)group);
		}
	}
}
