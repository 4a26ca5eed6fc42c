// Stand-in for UnityEngine.Input: the mouse and keys that the host (the start, a test) feeds in
// with Press and Release; "down" and "up" hold for the one frame where the state changed.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static bool mouse, mouseBefore;
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }

		public static void MoveMouse(Vector3 screenPosition)
		{
			mousePosition = screenPosition;
		}

		public static void SetMouseButton(bool pressed)
		{
			mouse = pressed;
		}

		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed) {
				keys.Add(key);
			} else {
				keys.Remove(key);
			}
		}

		internal static void EndFrame()
		{
			mouseBefore = mouse;
			keysBefore = new HashSet<KeyCode>(keys);
		}

		public static bool GetMouseButton(int button) { return button == 0 && mouse; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouse && !mouseBefore; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !mouse && mouseBefore; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !keysBefore.Contains(key); }
	}
}
