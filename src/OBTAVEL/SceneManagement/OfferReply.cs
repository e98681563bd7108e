namespace OBTAVEL.SceneManagement
{
	/// <summary>
	/// Answer of an ISceneOffer asked at a scene switch
	/// </summary>
	public enum OfferReply
	{
		/// <summary> Nothing shown, the next offer is asked </summary>
		Empty,
		/// <summary> The offer showed itself, no further offer is asked this switch </summary>
		Shown,
		/// <summary> The switch goes to the offer's OfferScene() instead of its target </summary>
		Scene
	}
}
