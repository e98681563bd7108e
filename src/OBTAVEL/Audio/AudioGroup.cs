namespace OBTAVEL.Audio
{
	/// <summary>
	/// Indexes of the audio groups configured in OBTAVELSettings.audio_groups.
	/// </summary>
	public enum AudioGroup
	{
		Music = 0,
		Sounds = 1,
		Voice = 2
	}
}
