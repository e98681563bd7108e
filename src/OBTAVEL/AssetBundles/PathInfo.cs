using System;
using UnityEngine;

namespace OBTAVEL.AssetBundles
{
	/// <summary>
	/// Where a bundle lies: root/version folder/platform folder/prefix + language + postfix.
	/// </summary>
	[Serializable]
	public class PathInfo
	{
		/// <summary>
		/// Subfolder part before the language (ends with '/' when it is a folder).
		/// </summary>
		public string prefix = string.Empty;
		/// <summary>
		/// File part after the language, e.g. ".locale".
		/// </summary>
		public string postfix = string.Empty;

		/// <param name="part">The one path part given.</param>
		/// <param name="is_prefix">true: the part is the prefix, false: the postfix.</param>
		public PathInfo(string part, bool is_prefix)
		{
			if(is_prefix)
				prefix = part;
			else
				postfix = part;
		}

		public PathInfo(string prefix, string postfix)
		{
			this.prefix = prefix;
			this.postfix = postfix;
		}

		/// <summary>
		/// Full path in the streaming assets, under the global version folder and the platform folder.
		/// </summary>
		public string Path(Languages.Language lang)
		{
			return Path(lang, Application.streamingAssetsPath, GetPlatformFolderName(), OBTAVELSettings.settings.global_assets_version_folder, true, true);
		}

		/// <summary>
		/// Language None gives no language part (non-localized bundles, the main manifest).
		/// </summary>
		public string Path(Languages.Language lang, string root, string platform, string versionFolder, bool with_version_folder, bool with_platform_folder)
		{
			string result = string.IsNullOrEmpty(root) ? string.Empty : root.TrimEnd('/') + "/";
			if(with_version_folder && !string.IsNullOrEmpty(versionFolder))
				result += versionFolder.Trim('/') + "/";
			if(with_platform_folder && !string.IsNullOrEmpty(platform))
				result += platform + "/";
			return result + prefix + (lang == Languages.Language.None ? string.Empty : lang.ToString()) + postfix;
		}

		/// <summary>
		/// Folder of the bundles built for the running platform; also the main manifest's name.
		/// </summary>
		public static string GetPlatformFolderName()
		{
			switch(Application.platform)
			{
				case RuntimePlatform.Android:
					return "Android";
				case RuntimePlatform.IPhonePlayer:
					return "iOS";
			}
			return Application.platform.ToString();
		}

		/// <summary>
		/// Drops every cached version of the bundle at url but the one with hash (the cache names a bundle by its file).
		/// </summary>
		public static void ClearOtherCachedVersions(string url, Hash128 hash)
		{
			Caching.ClearOtherCachedVersions(System.IO.Path.GetFileName(url), hash);
		}

		public override bool Equals(object obj)
		{
			return this == obj as PathInfo;
		}

		public override int GetHashCode()
		{
			return (prefix + "|" + postfix).GetHashCode();
		}

		public static bool operator ==(PathInfo a, PathInfo b)
		{
			if((object)a == null || (object)b == null)
				return (object)a == (object)b;
			return a.prefix == b.prefix && a.postfix == b.postfix;
		}

		public static bool operator !=(PathInfo a, PathInfo b)
		{
			return !(a == b);
		}
	}
}
