// Stand-in for Unity's engine: input (mouse/touch and key state set by the player or tests, read by the game).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Pointer and key state. One pointer: the mouse, which is also touch 0 while pressed.</summary>
	public static class Input
	{
		static Vector3 mouse;
		static bool held, downThisFrame, upThisFrame;
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysHeld = new HashSet<KeyCode>();

		/// <summary>Stand-in: moves the pointer to a screen position and presses or releases it.</summary>
		public static void SetMouse(Vector3 screenPos, bool down)
		{
			if (down && !held) downThisFrame = true;
			if (!down && held) upThisFrame = true;
			held = down;
			mouse = screenPos;
		}

		/// <summary>Stand-in: a key pressed this frame (down this frame, held for this frame only).</summary>
		public static void PressKey(KeyCode key)
		{
			keysDown.Add(key);
			keysHeld.Add(key);
		}

		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition => mouse;

		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonDown(int button) => button == 0 && downThisFrame;
		public static bool GetMouseButtonUp(int button) => button == 0 && upThisFrame;

		public static int touchCount => held || upThisFrame ? 1 : 0;

		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key) || key == KeyCode.Mouse0 && downThisFrame;

		/// <summary>End of frame: the "this frame" states are cleared.</summary>
		internal static void EndFrame()
		{
			downThisFrame = upThisFrame = false;
			keysDown.Clear();
			keysHeld.Clear();
		}
	}

	public enum KeyCode
	{
		Escape = 27, Mouse0 = 323
	}
}
