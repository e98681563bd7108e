// Stand-in for Unity's engine: Debug, Application, Screen, Android Java bridge, PlayerPrefs, JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Turkish, ChineseSimplified }

	/// <summary>Log output, printed through EngineLoop.Print.</summary>
	public static class Debug
	{
		/// <summary>False: the game runs as a release build.</summary>
		public static bool isDebugBuild { get; set; }
		static void Emit(string prefix, object message) => EngineLoop.Print(prefix + (message == null ? "Null" : message.ToString()));
		public static void Log(object message) => Emit("", message);
		public static void LogWarning(object message) => Emit("Warning: ", message);
		public static void LogError(object message) => Emit("Error: ", message);
		/// <summary>One line with the type and message; the stack trace goes to standard error.</summary>
		public static void LogException(Exception e)
		{
			Emit("Exception: ", e == null ? null : e.GetType().Name + ": " + e.Message);
			if (e != null) Console.Error.WriteLine(e);
		}
	}

	/// <summary>The running application; the settable statics are the stand-in's settings.</summary>
	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static bool isEditor { get; set; }
		/// <summary>
		/// Always true in this stub, unlike Unity, which reports false in the editor outside Play
		/// mode.
		/// </summary>
		public static bool isPlaying => true;
		public static string version { get; set; } = "1.0";
		public static string unityVersion => "stand-in";
		public static string identifier { get; set; } = "com.company.obtavel";
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "persistent");
		public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

		/// <summary>
		/// Only prints the URL and opens nothing, whereas Unity hands the URL to the system so a
		/// browser or other app opens it.
		/// </summary>
		public static void OpenURL(string url) => EngineLoop.Print("[url] " + url);
	}

	/// <summary>The display; its size is a setting (default 1920x1080, landscape).</summary>
	public static class Screen
	{
		static int w = 1920, h = 1080;
		public static int width { get { return w; } set { w = value; Canvas.PlaceScreenCanvases(); } }
		public static int height { get { return h; } set { h = value; Canvas.PlaceScreenCanvases(); } }
	}

	/// <summary>A Java class of the Android player; the only one the game has is the vibration plugin.</summary>
	public class AndroidJavaClass
	{
		readonly string className;
		public AndroidJavaClass(string className) { this.className = className; }
		/// <summary>
		/// Returns a fixed pointer, unlike Unity, which returns the JNI reference of the Java
		/// class.
		/// </summary>
		public IntPtr GetRawClass() => new IntPtr(1);
		/// <summary>
		/// No Java method runs in this stub: the call is only printed, while Unity invokes the
		/// named static Java method with these arguments.
		/// </summary>
		public void CallStatic(string methodName, params object[] args) => Report(methodName, args);

		void Report(string methodName, object[] args)
		{
			string a = string.Join(" ", (args ?? new object[0]).Select(x => x is IEnumerable e && !(x is string) ? string.Join(",", e.Cast<object>()) : Convert.ToString(x, CultureInfo.InvariantCulture)));
			string tag = className.IndexOf("vibrat", StringComparison.OrdinalIgnoreCase) >= 0 ? "[vibrate] " : "[android] " + className + ".";
			EngineLoop.Print((tag + methodName + " " + a).TrimEnd());
		}
	}

	/// <summary>Saved preferences, kept in a file under Application.persistentDataPath and read on first use.</summary>
	public static class PlayerPrefs
	{
		const string FileName = "playerprefs.txt";
		static Dictionary<string, string> values;

		static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int i = line.IndexOf('\t');
						if (i > 0) values[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
					}
				return values;
			}
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s)
		{
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		// The stored text starts with the type: i, f or s.
		public static void SetInt(string key, int value) => Values[key] = "i" + value.ToString(CultureInfo.InvariantCulture);
		public static void SetFloat(string key, float value) => Values[key] = "f" + value.ToString("R", CultureInfo.InvariantCulture);
		public static void SetString(string key, string value) => Values[key] = "s" + value;
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) && v[0] == 'i' ? int.Parse(v.Substring(1), CultureInfo.InvariantCulture) : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out string v) && v[0] == 'f' ? float.Parse(v.Substring(1), CultureInfo.InvariantCulture) : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) && v[0] == 's' ? v.Substring(1) : defaultValue;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteAll() => Values.Clear();

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
		}

		/// <summary>Forgets the values read so far (the file is read again on next use).</summary>
		internal static void Reset() { values = null; }
	}

	/// <summary>JSON of an object's serialized fields (public, or marked SerializeField).</summary>
	public static class JsonUtility
	{
		public static object FromJson(string json, Type type)
		{
			// ScriptableObject types are created and filled here, unlike Unity, whose FromJson
			// throws for types derived from UnityEngine.Object and allows only FromJsonOverwrite
			// for them.
			object o = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Activator.CreateInstance(type, true);
			FromJsonOverwrite(json, o);
			return o;
		}
		public static void FromJsonOverwrite(string json, object target)
		{
			if (string.IsNullOrEmpty(json)) return;
			Fill(JsonNode.Parse(json) as JsonObject, target);
		}

		static IEnumerable<FieldInfo> Fields(Type t)
		{
			for (; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
						yield return f;
		}

		static void Fill(JsonObject node, object target)
		{
			if (node == null) return;
			foreach (FieldInfo f in Fields(target.GetType()))
				if (node.TryGetPropertyValue(f.Name, out JsonNode n))
					f.SetValue(target, FromNode(n, f.FieldType, f.GetValue(target)));
		}

		static object FromNode(JsonNode n, Type t, object existing)
		{
			if (n == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return n.ToString();
			if (t.IsEnum) return Enum.ToObject(t, n.GetValue<long>());
			if (t == typeof(bool)) return n.GetValue<bool>();
			if (t.IsPrimitive) return Convert.ChangeType(n.GetValue<double>(), t, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(t)) return existing;
			if (t.IsArray)
			{
				JsonArray a = n.AsArray();
				Array arr = Array.CreateInstance(t.GetElementType(), a.Count);
				for (int i = 0; i < a.Count; i++) arr.SetValue(FromNode(a[i], t.GetElementType(), null), i);
				return arr;
			}
			if (typeof(IList).IsAssignableFrom(t) && t.IsGenericType)
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (JsonNode e in n.AsArray()) list.Add(FromNode(e, t.GetGenericArguments()[0], null));
				return list;
			}
			object o = existing ?? Activator.CreateInstance(t, true);
			Fill(n as JsonObject, o);
			return o;
		}
	}
}
