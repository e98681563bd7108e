// Stand-in for Unity's engine: the frame clock (advanced only by EngineLoop.RunFrame).
namespace UnityEngine
{
	/// <summary>Game time of the frames run so far.</summary>
	public static class Time
	{
		internal static double s_time, s_unscaledTime, s_realtime, s_fixedTime;
		internal static float s_deltaTime, s_unscaledDeltaTime;
		internal static int s_frameCount;
		internal static bool s_inFixed;

		public static float time => (float)timeAsDouble;
		public static double timeAsDouble => s_inFixed ? s_fixedTime : s_time;
		/// <summary>Inside FixedUpdate: the fixed step.</summary>
		public static float deltaTime => s_inFixed ? fixedDeltaTime : s_deltaTime;
		public static float unscaledDeltaTime => s_inFixed ? fixedDeltaTime : s_unscaledDeltaTime;
		public static float unscaledTime => (float)s_unscaledTime;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount => s_frameCount;
	}
}
