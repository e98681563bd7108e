using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
	/// <summary>
	/// The start: does the engine host's part (scenes, frames, input) and reads the typed commands.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Every simulated frame advances the game by this step, so a 0.5 second move runs
		/// RoundToInt(0.5 / (1/30)) = 15 frames.
		/// </summary>
		const float Frame = 1f / 30f;
		/// <summary>
		/// Set by down and cleared by up. Move passes it on, so a move without a down moves the
		/// pointer with the button up.
		/// </summary>
		static bool held;

		public static int Main(string[] args)
		{
			Start();
			// A script file named as the first argument takes the place of standard input.
			TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
			string line;
			while ((line = input.ReadLine()) != null)
			{
				// Reading stops at quit or at the end of the input, and Main returns 0 either way.
				if (!Execute(line))
					break;
			}
			return 0;
		}

		/// <summary>
		/// Registers every scene's builder and loads the first scene.
		/// </summary>
		public static void Start()
		{
			// OBTAVEL_BUNDLES=FOLDER: sounds come from asset bundles, made into FOLDER and read through its file:// address.
			string bundles = Environment.GetEnvironmentVariable("OBTAVEL_BUNDLES");
			if (bundles != null)
			{
				// Both settings are made before the first scene loads, so that scene already reads
				// its sounds from the bundles.
				Application.streamingAssetsPath = Stubs.BundleServer.Make(bundles, OBTAVEL.OBTAVELSettings.settings.global_assets_version_folder, OBTAVEL.AssetBundles.PathInfo.GetPlatformFolderName(), "Russian", "English");
				OBTAVEL.OBTAVELSettings.settings.asset_bundle_storage_enabled = true;
			}
			Scenes.Register();
			OBTAVEL.SceneManagement.SceneLoaderBase.SwitchToScene(OBTAVEL.SceneManagement.SceneLoaderBase.first_scene, OBTAVEL.SceneManagement.TransitionMethod.Direct);
			// Frames run until the first scene has loaded, so the first command meets it in place.
			while (OBTAVEL.SceneManagement.SceneLoaderBase.IsLoadingLevel())
				EngineLoop.RunFrame(Frame);
		}

		/// <summary>
		/// Runs one command line; false once it says quit. A name that is not on screen is said and the game goes on.
		/// </summary>
		public static bool Execute(string line)
		{
			// Only ArgumentException is reported and skipped. A missing argument or a number that
			// does not parse throws something else and leaves Main.
			try
			{
				return Command(line);
			}
			catch (ArgumentException e)
			{
				EngineLoop.Print(e.Message);
				return true;
			}
		}

		static bool Command(string line)
		{
			// Everything after '#' is a comment, and a line that is empty or only a comment does
			// nothing.
			int hash = line.IndexOf('#');
			if (hash >= 0)
				line = line.Substring(0, hash);
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return true;
			// The words after the command are joined by single spaces, so a run of spaces inside a
			// name counts as one.
			string rest = string.Join(" ", words.Skip(1));
			switch (words[0])
			{
				case "wait":
					EngineLoop.Run(Number(words[1]), Frame);
					break;
				case "tap":
					// Press and release fall on two frames, so the game sees a separate down and
					// up.
					Vector3 point = Point(rest);
					Input.SetMouse(point, true);
					EngineLoop.RunFrame(Frame);
					Input.SetMouse(point, false);
					EngineLoop.RunFrame(Frame);
					break;
				case "down":
					Input.SetMouse(Point(rest), true);
					held = true;
					EngineLoop.RunFrame(Frame);
					break;
				case "move":
					Move(words);
					break;
				case "up":
					held = false;
					// The release happens wherever the last move left the pointer.
					Input.SetMouse(Input.mousePosition, false);
					EngineLoop.RunFrame(Frame);
					break;
				case "click":
					// The click goes through the event system to the object itself, not to a
					// pointer position.
					EventSystem.Click(Find(rest));
					EngineLoop.RunFrame(Frame);
					break;
				case "key":
					// Enum.Parse throws ArgumentException for a key name it does not know, so the
					// name is reported and the script goes on.
					Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
					EngineLoop.RunFrame(Frame);
					break;
				case "look":
					Look(rest);
					break;
				case "quit":
					return false;
				default:
					EngineLoop.Print("unknown command: " + words[0]);
					break;
			}
			return true;
		}

		static float Number(string text)
		{
			// Invariant culture, so "0.5" reads the same under any system locale.
			return float.Parse(text, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Moves the held pointer to the point frame by frame; the last number, after a point of
		/// two numbers or a name, is the duration.
		/// </summary>
		static void Move(string[] words)
		{
			float seconds = 0.5f;
			int count = words.Length - 1;
			// Three words led by a number are X, Y and a duration. Two words not led by a number
			// are a name and a duration, so a two-word name needs a duration after it. A single
			// word is always a name, even a number.
			bool numeric = count >= 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out _);
			if ((numeric && count == 3) || (!numeric && count == 2))
			{
				seconds = Number(words[words.Length - 1]);
				count--;
			}
			Vector3 target = Point(string.Join(" ", words.Skip(1).Take(count)));
			Vector3 start = Input.mousePosition;
			// There is always at least one frame, so a zero duration jumps straight to the target.
			// "move 3 2 1" takes 30 frames.
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Frame));
			// Counting from 1 to frames, the first step already leaves the start and the last
			// lands exactly on the target.
			for (int i = 1; i <= frames; i++)
			{
				Input.SetMouse(Vector3.Lerp(start, target, (float)i / frames), held);
				EngineLoop.RunFrame(Frame);
			}
		}

		/// <summary>
		/// A point: "X Y" in world units or an object's name; returned in screen pixels.
		/// </summary>
		static Vector3 Point(string text)
		{
			string[] parts = text.Split(' ');
			// Only the first word is tested. A number followed by a non-number throws
			// FormatException from Number.
			if (parts.Length == 2 && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
				return Camera.main.WorldToScreenPoint(new Vector3(x, Number(parts[1]), 0));
			GameObject go = Find(text);
			// UI elements under a canvas are placed through the event system, and everything else
			// through the main camera.
			if (go.GetComponent<RectTransform>() != null && go.GetComponentInParent<Canvas>() != null)
				return EventSystem.ScreenPoint(go);
			return Camera.main.WorldToScreenPoint(go.transform.position);
		}

		static GameObject Find(string name)
		{
			// An exact name wins over a path ending. The ending is matched by characters, so it
			// may begin partway through a name.
			GameObject go = Objects().FirstOrDefault(t => t.name == name)?.gameObject
				?? Objects().FirstOrDefault(t => Path(t).EndsWith(name))?.gameObject;
			if (go == null)
				throw new ArgumentException("no active object named " + name);
			return go;
		}

		static Transform[] Objects()
		{
			return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.activeInHierarchy).ToArray();
		}

		static string Path(Transform t)
		{
			// This is the full path from the root, joined by '/'.
			return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
		}

		/// <summary>
		/// Prints the active scene and each active object with its visible state.
		/// </summary>
		static void Look(string filter)
		{
			EngineLoop.Print("[look] scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			// The ordinal sort keeps the listing in the same order between runs. The filter is a
			// plain substring of the path, and an empty one lists everything.
			foreach (Transform t in Objects().OrderBy(Path, StringComparer.Ordinal))
			{
				string path = Path(t);
				if (filter.Length > 0 && !path.Contains(filter))
					continue;
				var sb = new StringBuilder(path);
				Vector3 p = t.position;
				sb.AppendFormat(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##})", p.x, p.y);
				var sprite = t.GetComponent<SpriteRenderer>();
				if (sprite != null && sprite.enabled)
					sb.Append(" sprite=").Append(sprite.sprite != null ? sprite.sprite.name : "none").Append(" color=").Append(sprite.color);
				var text = t.GetComponent<Text>();
				if (text != null && text.enabled)
					sb.Append(" text=\"").Append(text.text).Append('"');
				var image = t.GetComponent<Image>();
				if (image != null && image.enabled)
				{
					sb.Append(" image=").Append(image.sprite != null ? image.sprite.name : "none").Append(" color=").Append(image.color);
					// Fill is printed only when it is below full.
					if (image.fillAmount < 1f)
						sb.AppendFormat(CultureInfo.InvariantCulture, " fill={0:0.##}", image.fillAmount);
				}
				var toggle = t.GetComponent<Toggle>();
				if (toggle != null)
					sb.Append(" on=").Append(toggle.isOn);
				if (t.GetComponents<Collider2D>().Any(c => c.enabled))
					sb.Append(" collider");
				var skeleton = t.GetComponent<Spine.Unity.SkeletonAnimation>();
				if (skeleton != null && skeleton.AnimationState != null && skeleton.AnimationState.GetCurrent(0) != null)
					sb.Append(" anim=").Append(skeleton.AnimationState.GetCurrent(0).Animation.Name);
				var particles = t.GetComponent<ParticleSystem>();
				if (particles != null && particles.isPlaying)
					sb.Append(" particles");
				EngineLoop.Print(sb.ToString());
			}
		}
	}
}
