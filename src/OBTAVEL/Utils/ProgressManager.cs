namespace OBTAVEL
{
	/// <summary>
	/// Player's progress in the game
	/// </summary>
	public static class ProgressManager
	{
		/// <summary> The level reached: the count of patients cured so far </summary>
		public static int GetLevel()
		{
			return BufferManager.GetVar<int>(BufferManagerVars.CariedPatientsCount);
		}
	}
}
