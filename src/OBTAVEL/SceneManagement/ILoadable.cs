namespace OBTAVEL
{
	/// <summary>
	/// Something the scene switch starts and waits for (SceneLoaderBase.AddLoadable)
	/// </summary>
	public interface ILoadable
	{
		bool isDone { get; }

		/// <summary> 0..1 </summary>
		float progress { get; }

		/// <summary> Starts loading now; does nothing once started </summary>
		void LoadAsync();
	}
}
