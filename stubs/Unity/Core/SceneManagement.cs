// Stand-in for Unity's engine: scene management (scenes are builders registered by the player, not scene files).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single }

	/// <summary>The engine's record of one loaded scene.</summary>
	internal sealed class SceneData
	{
		static int nextHandle;
		internal readonly int handle = ++nextHandle;
		internal string name;
		internal int buildIndex = -1;
		internal bool loaded = true;
		/// <summary>The scene that holds objects before any scene was loaded; nothing is raised for it.</summary>
		internal bool placeholder;
	}

	/// <summary>A loaded (or once loaded) scene.</summary>
	public struct Scene
	{
		internal readonly SceneData data;
		internal Scene(SceneData data) { this.data = data; }
		public string name => data?.name;
		public int buildIndex => data?.buildIndex ?? -1;
		public GameObject[] GetRootGameObjects()
		{
			SceneData d = data;
			return d == null ? new GameObject[0] : EngineLoop.objects.Where(g => !g.m_destroyed && g.transform.parent == null && g.m_scene == d).ToArray();
		}
		public override bool Equals(object o) => o is Scene s && s.data == data;
		public override int GetHashCode() => data?.handle ?? 0;
	}

	/// <summary>Loads scenes by running the builder the player registered for the name.</summary>
	public static class SceneManager
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<SceneData> scenes = new List<SceneData>();
		static readonly List<Action> pending = new List<Action>();
		static readonly List<(AsyncOperation op, Action run, bool load)> asyncOps = new List<(AsyncOperation, Action, bool)>();
		static SceneData active, dontDestroy;
		static int loading;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static event Action<Scene, Scene> activeSceneChanged;

		/// <summary>Scene names in build order; a scene's build index is its position here.</summary>
		public static string[] BuildOrder { get; set; } = new string[0];

		/// <summary>Registers the builder that creates a scene's objects when it is loaded.</summary>
		public static void Register(string name, Action builder) { builders[name] = builder; }

		internal static SceneData ActiveSceneData()
		{
			if (active == null)
			{
				active = new SceneData { name = "Untitled", placeholder = true };
				scenes.Add(active);
			}
			return active;
		}
		internal static SceneData DontDestroyScene()
		{
			if (dontDestroy == null) dontDestroy = new SceneData { name = "DontDestroyOnLoad" };
			return dontDestroy;
		}

		public static Scene GetActiveScene() => new Scene(ActiveSceneData());
		// ---- loading ----
		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
		/// <summary>Loads at the end of the current frame (at once when called between frames and outside another load).</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			string name = Resolve(sceneName);
			if (name == null) return;
			if (EngineLoop.inFrame || loading > 0) pending.Add(() => Load(name, mode));
			else Load(name, mode);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
		/// <summary>Progresses 0.3 a frame up to 0.9; then, once allowSceneActivation, loads and completes.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			string name = Resolve(sceneName);
			if (name == null) return null;
			var op = new AsyncOperation();
			asyncOps.Add((op, () => Load(name, mode), true));
			return op;
		}

		public static Scene CreateScene(string sceneName)
		{
			var s = new SceneData { name = sceneName };
			scenes.Add(s);
			return new Scene(s);
		}

		[Obsolete("Use SceneManager.UnloadSceneAsync.")]
		public static bool UnloadScene(string sceneName) => Unload(scenes.LastOrDefault(s => s.loaded && s.name == sceneName));

		static string Resolve(string sceneName)
		{
			if (sceneName != null && builders.ContainsKey(sceneName)) return sceneName;
			string byPath = sceneName == null ? null : builders.Keys.FirstOrDefault(k => sceneName.EndsWith("/" + k) || sceneName.EndsWith("/" + k + ".unity"));
			if (byPath != null) return byPath;
			Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
			return null;
		}

		/// <summary>Runs the builder; a LoadScene made meanwhile (by Awake or sceneLoaded) waits for the frame's end.</summary>
		static void Load(string name, LoadSceneMode mode)
		{
			loading++;
			try
			{
				SceneData old = active;
				if (mode == LoadSceneMode.Single)
					foreach (SceneData s in scenes.Where(s => s.loaded && s != dontDestroy).ToArray())
						Unload(s, false);
				var scene = new SceneData { name = name, buildIndex = Array.IndexOf(BuildOrder, name) };
				scenes.Add(scene);
				SceneData keep = mode == LoadSceneMode.Single || active == null || !active.loaded ? scene : active;
				// The builder's objects (and those their Awake creates) belong to the new scene.
				active = scene;
				using (EngineLoop.DeferAwake())
				{
					try { builders[name](); }
					catch (Exception e) { Debug.LogException(e); }
				}
				if (active == scene) active = keep;
				if (active == scene && old != scene) activeSceneChanged?.Invoke(new Scene(old), new Scene(scene));
				EngineLoop.Print("[scene] loaded " + name);
				sceneLoaded?.Invoke(new Scene(scene), mode);
			}
			finally { loading--; }
		}

		static void SetActive(SceneData s)
		{
			if (active == s) return;
			SceneData old = active;
			active = s;
			activeSceneChanged?.Invoke(new Scene(old), new Scene(s));
		}

		static bool Unload(SceneData s) => Unload(s, true);
		static bool Unload(SceneData s, bool pickActive)
		{
			if (s == null || !s.loaded || s == dontDestroy) return false;
			foreach (GameObject go in new Scene(s).GetRootGameObjects()) EngineLoop.DestroyNow(go);
			s.loaded = false;
			scenes.Remove(s);
			if (active == s)
			{
				SceneData next = scenes.LastOrDefault(x => x.loaded && x != dontDestroy);
				if (next != null && pickActive) SetActive(next);
				else active = next;
			}
			if (!s.placeholder) sceneUnloaded?.Invoke(new Scene(s));
			return true;
		}

		/// <summary>Frame start: advances the async loads and unloads.</summary>
		internal static void Tick()
		{
			foreach (var a in asyncOps.ToArray())
			{
				if (!asyncOps.Contains(a)) continue;
				if (a.load && a.op.m_progress < 0.9f) { a.op.m_progress = Math.Min(0.9f, a.op.m_progress + 0.3f); continue; }
				if (!a.op.allowSceneActivation) continue;
				// One load completes a frame, in the order they were started.
				asyncOps.Remove(a);
				a.run();
				a.op.Complete();
				if (a.load) break;
			}
		}

		/// <summary>Frame end: the LoadScene calls made during the frame.</summary>
		internal static void ProcessPending()
		{
			while (pending.Count > 0)
			{
				Action a = pending[0];
				pending.RemoveAt(0);
				a();
			}
		}
	}
}
