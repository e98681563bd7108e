namespace OBTAVEL.UI
{
	/// <summary>
	/// Screen aspect classes the camera and UI adapt to
	/// </summary>
	public enum Aspects
	{
		/// <summary> 16:9 </summary>
		wide,
		/// <summary> 4:3 </summary>
		iPad,
		/// <summary> 16:10 </summary>
		t1610,
		/// <summary> Any other aspect </summary>
		other
	}
}
