// Stand-in for UnityEngine.AssetBundle, AssetBundleManifest, AssetBundleRequest, AssetBundleCreateRequest: a bundle is a zip file of named assets (.wav → AudioClip, .png/.jpg → Sprite/Texture2D, other entries → TextAsset, the entry "AssetBundleManifest" → the manifest).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object[] allAssets { get; internal set; }
	}

	/// <summary>
	/// The bundles' table of contents, from the text entry "AssetBundleManifest": one line per bundle,
	/// "name hash [dependency ...]", the hash in 32 hex digits (Hash128.ToString).
	/// </summary>
	public class AssetBundleManifest : Object
	{
		readonly Dictionary<string, Hash128> hashes = new Dictionary<string, Hash128>();
		readonly Dictionary<string, string[]> dependencies = new Dictionary<string, string[]>();

		internal AssetBundleManifest(string text)
		{
			name = "AssetBundleManifest";
			foreach (string line in text.Split('\n'))
			{
				string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length < 2 || parts[0].StartsWith("#"))
					continue;
				hashes[parts[0]] = Hash128.Parse(parts[1]);
				dependencies[parts[0]] = parts.Skip(2).ToArray();
			}
		}

		public string[] GetAllAssetBundles()
		{
			return hashes.Keys.ToArray();
		}

		public Hash128 GetAssetBundleHash(string assetBundleName)
		{
			Hash128 hash;
			return hashes.TryGetValue(assetBundleName, out hash) ? hash : default(Hash128);
		}
	}

	public class AssetBundle : Object
	{
		static readonly List<KeyValuePair<int, AsyncOperation>> completing = new List<KeyValuePair<int, AsyncOperation>>();

		readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		static AssetBundle()
		{
			EngineLoop.OnFrameEnd += CompleteOperations;
		}

		AssetBundle() { }

		/// <summary>Reads a bundle from zip bytes; null when they are not a zip.</summary>
		internal static AssetBundle Open(string name, byte[] data)
		{
			try
			{
				var bundle = new AssetBundle();
				bundle.name = name;
				using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
				{
					foreach (var entry in zip.Entries)
					{
						if (entry.FullName.EndsWith("/"))
							continue;
						using (var stream = entry.Open())
						using (var copy = new MemoryStream())
						{
							stream.CopyTo(copy);
							bundle.entries[entry.FullName] = copy.ToArray();
						}
					}
				}
				return bundle;
			}
			catch (InvalidDataException)
			{
				return null;
			}
		}

		/// <summary>Completes an operation at the end of the next frame.</summary>
		static T Later<T>(T operation) where T : AsyncOperation
		{
			completing.Add(new KeyValuePair<int, AsyncOperation>(Time.frameCount, operation));
			return operation;
		}

		static void CompleteOperations()
		{
			foreach (var pair in completing.ToArray())
			{
				if (pair.Key < Time.frameCount)
				{
					completing.Remove(pair);
					pair.Value.Complete();
				}
			}
		}

		public static AssetBundle LoadFromFile(string path)
		{
			AssetBundle bundle = File.Exists(path) ? Open(Path.GetFileName(path), File.ReadAllBytes(path)) : null;
			if (bundle == null)
				Debug.LogError("Unable to open archive file: " + path);
			return bundle;
		}

		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			return Later(new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) });
		}

		/// <summary>The entry an asset name means: its path in the bundle, its file name, or its file name without extension.</summary>
		string Entry(string name)
		{
			if (entries.ContainsKey(name))
				return name;
			foreach (string key in entries.Keys)
			{
				string file = Path.GetFileName(key);
				if (string.Equals(file, name, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase))
					return key;
			}
			return null;
		}

		/// <summary>The asset of an entry as the given type (made once and kept), or null when the entry is not of that type.</summary>
		Object Asset(string key, Type type)
		{
			Object asset = null;
			string extension = Path.GetExtension(key).ToLowerInvariant();
			string assetName = Path.GetFileNameWithoutExtension(key);
			string cacheKey = key + "|" + (extension == ".png" || extension == ".jpg" ? (typeof(Texture2D).IsAssignableFrom(type) ? "texture" : "sprite") : string.Empty);
			if (loaded.TryGetValue(cacheKey, out asset))
				return type.IsInstanceOfType(asset) ? asset : null;
			if (key == "AssetBundleManifest")
				asset = new AssetBundleManifest(System.Text.Encoding.UTF8.GetString(entries[key]));
			else if (extension == ".wav")
				asset = AssetFiles.Wav(assetName, entries[key]);
			else if (extension == ".png" || extension == ".jpg")
				asset = typeof(Texture2D).IsAssignableFrom(type) ? (Object)AssetFiles.Texture(assetName, entries[key]) : AssetFiles.Sprite(assetName, entries[key]);
			else
			{
				asset = new TextAsset(entries[key]);
				asset.name = assetName;
			}
			loaded[cacheKey] = asset;
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		public Object LoadAsset(string name, Type type)
		{
			string key = Entry(name);
			return key != null ? Asset(key, type) : null;
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return (T)LoadAsset(name, typeof(T));
		}

		public Object[] LoadAllAssets(Type type)
		{
			return entries.Keys.ToArray().Select(key => Asset(key, type)).Where(asset => asset != null).ToArray();
		}

		public T[] LoadAllAssets<T>() where T : Object
		{
			return LoadAllAssets(typeof(T)).Cast<T>().ToArray();
		}

		public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object
		{
			return Later(new AssetBundleRequest { allAssets = LoadAllAssets(typeof(T)) });
		}

		/// <summary>Frees the bundle; with true, the assets loaded from it are destroyed too.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
			{
				foreach (var asset in loaded.Values)
					DestroyImmediate(asset, true);
			}
			loaded.Clear();
			entries.Clear();
			DestroyImmediate(this, true);
		}
	}

	/// <summary>Assets made from a bundle's files: placeholder clips and pictures of the size their headers give.</summary>
	internal static class AssetFiles
	{
		/// <summary>A clip with the channels, rate and length of a WAV file's RIFF header.</summary>
		internal static AudioClip Wav(string name, byte[] data)
		{
			int channels = 1, frequency = 44100, bits = 16, samples = 0;
			for (int pos = 12; pos + 8 <= data.Length;)
			{
				string id = System.Text.Encoding.ASCII.GetString(data, pos, 4);
				int size = BitConverter.ToInt32(data, pos + 4);
				if (id == "fmt ")
				{
					channels = BitConverter.ToInt16(data, pos + 10);
					frequency = BitConverter.ToInt32(data, pos + 12);
					bits = BitConverter.ToInt16(data, pos + 22);
				}
				else if (id == "data")
				{
					samples = size / Math.Max(1, channels * bits / 8);
					break;
				}
				pos += 8 + size + (size & 1);
			}
			return AudioClip.Create(name, samples, channels, frequency, false);
		}

		/// <summary>A texture of the PNG header's size (other pictures: 100x100 pixels).</summary>
		internal static Texture2D Texture(string name, byte[] data)
		{
			bool png = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
			int width = png ? (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19] : 100;
			int height = png ? (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23] : 100;
			var texture = new Texture2D(width, height);
			texture.name = name;
			return texture;
		}

		/// <summary>The whole picture as a sprite, pivot at its centre, 100 pixels per unit.</summary>
		internal static Sprite Sprite(string name, byte[] data)
		{
			Texture2D texture = Texture(name, data);
			Sprite sprite = UnityEngine.Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			sprite.name = name;
			return sprite;
		}
	}
}
