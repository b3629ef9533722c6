// Stand-in for the Unity engine: the input device, whose state the host and the tests set.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }
		public static int touchCount => 0;
		public static Touch GetTouch(int index) => default;
		public static bool GetMouseButton(int button) => held[button];
		public static bool GetMouseButtonDown(int button) => down[button];
		public static bool GetMouseButtonUp(int button) => up[button];
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

		// Host side: a press makes GetMouseButtonDown true during the next frame only (a release likewise for Up).
		public static void SetMouseButton(int button, bool isHeld)
		{
			if (isHeld && !held[button]) down[button] = true;
			if (!isHeld && held[button]) up[button] = true;
			held[button] = isHeld;
		}

		public static void PressKey(KeyCode key) => keysDown.Add(key);

		internal static void EndFrame()
		{
			System.Array.Clear(down);
			System.Array.Clear(up);
			keysDown.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			System.Array.Clear(held);
			mousePosition = Vector3.zero;
			acceleration = Vector3.zero;
		}
	}
}
