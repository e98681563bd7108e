namespace OBTAVEL
{
	/// <summary>
	/// Keys of the values BufferManager keeps between scenes
	/// </summary>
	public enum BufferManagerVars
	{
		/// <summary> Dictionary&lt;Disease, int&gt;: the diseases of the treated patient and their count </summary>
		Deseases,
		/// <summary> int: patients cured in this session </summary>
		CariedPatientsCount,
		/// <summary> string: the cabinet stage, "Final" after a treatment </summary>
		Cabitet,
		/// <summary> BracketsType: the brackets the player chose </summary>
		BracketsType
	}
}
