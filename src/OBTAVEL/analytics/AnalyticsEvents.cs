namespace OBTAVEL.analytics
{
	/// <summary>
	/// Analytics event names.
	/// </summary>
	public enum AnalyticsEvents
	{
		ResourcesLoad
	}
}
