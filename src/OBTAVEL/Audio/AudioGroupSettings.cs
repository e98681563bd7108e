using System;

namespace OBTAVEL.Audio
{
	/// <summary>
	/// Settings of one audio group; its index in OBTAVELSettings.audio_groups is the group index.
	/// </summary>
	[Serializable]
	public class AudioGroupSettings
	{
		/// <summary> A new sound stops the sounds playing in the group. </summary>
		public bool isSoloGroup = false;
		/// <summary> The group counts as music for the music volume and is kept on scene change. </summary>
		public bool isMusicLike = false;
		/// <summary> Scales the group volume that reaches its sounds. </summary>
		public float volume_multiplier = 1f;

		/// <summary>
		/// Name of the group by its index: the AudioGroup name, or the number for a group beyond them.
		/// </summary>
		public static string GetDefaultNameGroup(int index)
		{
			return ((AudioGroup)index).ToString();
		}
	}
}
