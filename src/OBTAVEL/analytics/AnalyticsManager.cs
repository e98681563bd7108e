using UnityEngine;

namespace OBTAVEL.analytics
{
	/// <summary>
	/// Analytics is an outside service: events are logged plainly.
	/// </summary>
	public static class AnalyticsManager
	{
		public static void LogEvent(AnalyticsEvents analyticsEvent, string value)
		{
			Debug.Log("[analytics] " + analyticsEvent + ": " + value);
		}
	}
}
