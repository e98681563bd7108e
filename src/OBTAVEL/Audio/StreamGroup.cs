using OBTAVEL.Audio;

namespace OBTAVEL
{
	/// <summary>
	/// The game's audio groups, by the indexes of AudioGroup.
	/// </summary>
	public enum StreamGroup
	{
		MUSIC = (int)AudioGroup.Music,
		FX = (int)AudioGroup.Sounds,
		VOICE = (int)AudioGroup.Voice
	}

	public static class StreamGroupExtension
	{
		/// <summary> The group's container of streams. </summary>
		public static AudioStreamContainer Container(this StreamGroup group)
		{
			return AudioControllerBase.GetGroup((int)group);
		}

		/// <summary> AudioHandler.Group by StreamGroup. </summary>
		public static AudioHandler Group(this AudioHandler handler, StreamGroup group)
		{
			return handler.Group((int)group);
		}
	}
}
