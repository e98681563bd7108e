// Stand-in for Unity's engine: input (mouse/touch and key state set by the player or tests, read by the game).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	/// <summary>One finger on the screen.</summary>
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>Pointer and key state. One pointer: the mouse, which is also touch 0 while pressed.</summary>
	public static class Input
	{
		static Vector3 mouse, lastFrameMouse;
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
		public static Touch GetTouch(int index)
		{
			if (index >= touchCount) throw new System.ArgumentException("Index out of bounds.");
			TouchPhase phase = downThisFrame ? TouchPhase.Began : upThisFrame ? TouchPhase.Ended
				: mouse != lastFrameMouse ? TouchPhase.Moved : TouchPhase.Stationary;
			return new Touch
			{
				fingerId = 0, position = mouse, phase = phase, tapCount = 1,
				deltaPosition = downThisFrame ? Vector2.zero : (Vector2)(mouse - lastFrameMouse), deltaTime = Time.unscaledDeltaTime,
			};
		}

		public static bool GetKey(KeyCode key) => keysHeld.Contains(key) || key == KeyCode.Mouse0 && held;
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key) || key == KeyCode.Mouse0 && downThisFrame;

		/// <summary>End of frame: the "this frame" states are cleared.</summary>
		internal static void EndFrame()
		{
			downThisFrame = upThisFrame = false;
			keysDown.Clear();
			keysHeld.Clear();
			lastFrameMouse = mouse;
		}

		internal static void Reset()
		{
			EndFrame();
			held = false;
			mouse = lastFrameMouse = Vector3.zero;
			multiTouchEnabled = true;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Menu = 319, Mouse0 = 323, Mouse1, Mouse2,
	}
}
