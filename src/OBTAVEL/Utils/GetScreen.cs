using UnityEngine;

namespace OBTAVEL
{
	/// <summary>
	/// World coordinates of the screen edges seen by the main camera
	/// </summary>
	public static class GetScreen
	{
		public static float left
		{
			get { return Camera.main.ScreenToWorldPoint(Vector3.zero).x; }
		}

		public static float right
		{
			get { return Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0f, 0f)).x; }
		}

		public static float top
		{
			get { return Camera.main.ScreenToWorldPoint(new Vector3(0f, Screen.height, 0f)).y; }
		}
	}
}
