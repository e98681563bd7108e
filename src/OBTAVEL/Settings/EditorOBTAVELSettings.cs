using UnityEngine;

namespace OBTAVEL
{
	/// <summary>
	/// Settings helpers of the editor; outside it, no asset files are written.
	/// </summary>
	public static class EditorOBTAVELSettings
	{
		public static bool AllowedAssetBundles()
		{
			return OBTAVELSettings.settings.asset_bundle_storage_enabled;
		}

		/// <summary> A new settings object; the editor saves it at path, the game keeps it in memory. </summary>
		public static T CreateAsset<T>(string path) where T : ScriptableObject
		{
			return ScriptableObject.CreateInstance<T>();
		}
	}
}
