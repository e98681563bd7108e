// Stand-in for Unity's engine: Resources (assets read from the folder Resources.Root) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	/// <summary>Text or bytes of a file asset.</summary>
	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text => Encoding.UTF8.GetString(data);
		public override string ToString() => text;
	}

	/// <summary>
	/// Assets by path (no extension) under Root: .wav files are AudioClips, images are blank Sprites/Texture2Ds,
	/// text files are TextAssets, .asset/.json files are ScriptableObjects filled from JSON.
	/// </summary>
	public static class Resources
	{
		/// <summary>Stand-in: the folder the assets are read from.</summary>
		public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
		static readonly string[] images = { ".png", ".jpg", ".jpeg", ".psd", ".tga" };
		static readonly string[] texts = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".yaml" };

		static string Norm(string path) => (path ?? "").Replace('\\', '/').Trim('/');

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path, Type type)
		{
			path = Norm(path);
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string name = Path.GetFileName(path);
			foreach (string file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
				if (string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase))
				{
					Object o = FromFile(file, type);
					if (o != null) return o;
				}
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
		/// <summary>Every asset of the type in the folder and its subfolders.</summary>
		public static Object[] LoadAll(string path, Type type)
		{
			path = Norm(path);
			var list = new List<Object>();
			string dir = Path.Combine(Root, path);
			if (Directory.Exists(dir))
				foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
				{
					Object o = FromFile(file, type);
					if (o != null) list.Add(o);
				}
			return list.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			cache.Clear();
			var op = new AsyncOperation();
			op.Complete();
			return op;
		}
		/// <summary>The asset a file gives for the requested type (one instance per file and type), or null.</summary>
		static Object FromFile(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if (ext == ".meta") return null;
			string name = Path.GetFileNameWithoutExtension(file);
			Type made;
			if (ext == ".wav") made = typeof(AudioClip);
			else if (images.Contains(ext)) made = type == typeof(Sprite) ? typeof(Sprite) : typeof(Texture2D);
			else if (texts.Contains(ext) && !typeof(ScriptableObject).IsAssignableFrom(type)) made = typeof(TextAsset);
			else if ((ext == ".asset" || ext == ".json") && typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract) made = type;
			else return null;
			if (!type.IsAssignableFrom(made)) return null;
			if (cache.TryGetValue((file, made), out Object hit) && hit) return hit;
			Object o;
			if (made == typeof(AudioClip)) o = AudioClip.FromWav(file);
			else if (made == typeof(Sprite)) o = Sprite.Placeholder(name);
			else if (made == typeof(Texture2D)) o = new Texture2D(100, 100) { m_name = name };
			else if (made == typeof(TextAsset)) o = new TextAsset(File.ReadAllBytes(file)) { m_name = name };
			else { o = (Object)JsonUtility.FromJson(File.ReadAllText(file), made); o.m_name = name; }
			return cache[(file, made)] = o;
		}
	}
}
