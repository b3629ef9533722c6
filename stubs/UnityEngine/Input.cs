// Stand-in for the Unity engine: the input device, whose state the host and the tests set.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27 }
	public enum TouchPhase { Began }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly bool[] held = new bool[3], down = new bool[3];
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }
		public static int touchCount => 0;
		public static Touch GetTouch(int index) => default;
		public static bool GetMouseButton(int button) => held[button];
		public static bool GetMouseButtonDown(int button) => down[button];
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

		// Host side: a press makes GetMouseButtonDown true during the next frame only.
		public static void SetMouseButton(int button, bool isHeld)
		{
			if (isHeld && !held[button]) down[button] = true;
			held[button] = isHeld;
		}

		public static void PressKey(KeyCode key) => keysDown.Add(key);

		internal static void EndFrame()
		{
			System.Array.Clear(down);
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
