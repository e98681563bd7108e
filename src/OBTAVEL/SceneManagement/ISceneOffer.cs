namespace OBTAVEL.SceneManagement
{
	/// <summary>
	/// Something asked at every scene switch whether to show itself (registered by SceneLoaderBase.AddOffer)
	/// </summary>
	public interface ISceneOffer
	{
		/// <summary> Higher priority is asked first </summary>
		int priority { get; }

		/// <summary> Empty offers are not asked </summary>
		bool IsEmpty();

		/// <summary> Invalid offers are not asked </summary>
		bool IsValid();

		/// <summary> Called when the scene switches from current_scene to target_scene </summary>
		OfferReply TryShow(string current_scene, string target_scene);

		/// <summary> Scene to load instead of the target when TryShow replies OfferReply.Scene </summary>
		string OfferScene();
	}
}
