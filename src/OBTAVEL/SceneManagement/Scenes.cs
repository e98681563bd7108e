namespace OBTAVEL
{
	/// <summary>
	/// Scenes of the game in build order: the value is the scene's build index, the name its scene name
	/// </summary>
	public enum Scenes
	{
		/// <summary> Home cutscene the game starts with </summary>
		Home,
		CharSelection,
		DentistsCabinetPatientsIntro,
		DentistsCabinet,
		DentistsCabinetPatients,
		/// <summary> The cured patient thanks the doctor, then the round starts again </summary>
		DentistsCabinetFinish,
		MainMenu
	}
}
