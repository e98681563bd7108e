namespace OBTAVEL.SceneManagement
{
	/// <summary>
	/// How the screen is covered while a scene is switched
	/// </summary>
	public enum TransitionMethod
	{
		/// <summary> Fades to black and back </summary>
		fade,
		/// <summary> A cover steps in from one side and leaves to the other </summary>
		Step,
		/// <summary> No cover: the scene is switched at once </summary>
		Direct
	}
}
