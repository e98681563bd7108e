using OBTAVEL.SceneManagement;

namespace OBTAVEL
{
	/// <summary>
	/// Switches to the scenes of the game by their enum member
	/// </summary>
	public static class SceneLoader
	{
		/// <summary>
		/// Switches to the scene.
		/// </summary>
		/// <param name="scene">Target scene</param>
		/// <param name="method">How the screen is covered meanwhile</param>
		/// <param name="direction">For Step: the side the cover comes from, -1 left, 1 right</param>
		public static void SwitchToScene(Scenes scene, TransitionMethod method = TransitionMethod.fade, int direction = 1)
		{
			SceneLoaderBase.SwitchToScene(scene.ToString(), method, direction);
		}
	}
}
