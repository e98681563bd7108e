// Stand-in for the UnityEngine.Analytics and UnityEngine.Purchasing namespaces: the game names them in usings and calls nothing in them.
namespace UnityEngine.Analytics
{
	/// <summary>What an analytics call reports back.</summary>
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }
}

namespace UnityEngine.Purchasing
{
	/// <summary>What a purchase handler tells the store.</summary>
	public enum PurchaseProcessingResult { Complete, Pending }
}
