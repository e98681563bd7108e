// Stand-in for UnityEngine.Caching: downloaded bundle versions kept by bundle name (the URL's file name) and Hash128 in a folder under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Caching
	{
		static string Root
		{
			get { return Path.Combine(Application.persistentDataPath, "UnityCache"); }
		}

		/// <summary>The cache name of a bundle: the last part of its URL's path (an already bare name stays as it is).</summary>
		internal static string BundleName(string urlOrName)
		{
			string path = urlOrName ?? string.Empty;
			int query = path.IndexOfAny(new[] { '?', '#' });
			if (query >= 0)
				path = path.Substring(0, query);
			return path.Substring(path.LastIndexOf('/') + 1);
		}

		static string Folder(string urlOrName)
		{
			return Path.Combine(Root, BundleName(urlOrName));
		}

		static string File(string urlOrName, Hash128 hash)
		{
			return Path.Combine(Folder(urlOrName), hash.ToString());
		}

		internal static byte[] Load(string url, Hash128 hash)
		{
			string file = File(url, hash);
			return System.IO.File.Exists(file) ? System.IO.File.ReadAllBytes(file) : null;
		}

		internal static void Store(string url, Hash128 hash, byte[] data)
		{
			Directory.CreateDirectory(Folder(url));
			System.IO.File.WriteAllBytes(File(url, hash), data);
		}

		public static bool IsVersionCached(string url, Hash128 hash)
		{
			return System.IO.File.Exists(File(url, hash));
		}

		public static void GetCachedVersions(string assetBundleName, List<Hash128> outCachedVersions)
		{
			outCachedVersions.Clear();
			string folder = Folder(assetBundleName);
			if (!Directory.Exists(folder))
				return;
			foreach (string file in Directory.GetFiles(folder))
				outCachedVersions.Add(Hash128.Parse(Path.GetFileName(file)));
		}

		public static bool ClearCachedVersion(string assetBundleName, Hash128 hash)
		{
			string file = File(assetBundleName, hash);
			if (!System.IO.File.Exists(file))
				return false;
			System.IO.File.Delete(file);
			return true;
		}

		/// <summary>Removes every cached version of the bundle but the given one.</summary>
		public static bool ClearOtherCachedVersions(string assetBundleName, Hash128 hash)
		{
			var versions = new List<Hash128>();
			GetCachedVersions(assetBundleName, versions);
			foreach (var version in versions)
			{
				if (version != hash)
					ClearCachedVersion(assetBundleName, version);
			}
			return true;
		}

		public static bool ClearCache()
		{
			if (Directory.Exists(Root))
				Directory.Delete(Root, true);
			return true;
		}
	}
}
