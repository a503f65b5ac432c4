// Stand-in for Unity's Input, Touch, TouchPhase and KeyCode (engine not available here): state set by the host.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0,
		Tab = 9,
		Return = 13,
		Escape = 27,
		R = 114, S = 115,
		LeftShift = 304
	}

	public static class Input
	{
		static Vector3 mouse;
		static bool held, pendingDown, pendingUp, down, up;
		static Touch[] touchList = new Touch[0];
		static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		// Host: the pointer at a screen position, button 0 held or not; Down/Up are seen during the next frame.
		public static void SetMouse(Vector3 position, bool isHeld)
		{
			mouse = position;
			if (isHeld != held)
			{
				if (isHeld)
				{
					pendingDown = true;
				}
				else
				{
					pendingUp = true;
				}
				held = isHeld;
			}
		}

		// Host: the touches seen from the next frame on, until set again.
		public static void SetTouches(params Touch[] touches)
		{
			touchList = touches ?? new Touch[0];
		}

		// Host: the key is down (GetKeyDown, GetKey) during the next frame, and up (GetKeyUp) the frame after.
		public static void PressKey(KeyCode key)
		{
			pendingKeys.Add(key);
		}

		internal static void BeginFrame()
		{
			down = pendingDown;
			up = pendingUp;
			pendingDown = pendingUp = false;
			keysUp = keysDown;
			keysDown = new HashSet<KeyCode>(pendingKeys);
			pendingKeys.Clear();
		}

		internal static void Clear()
		{
			mouse = Vector3.zero;
			held = pendingDown = pendingUp = down = up = false;
			touchList = new Touch[0];
			pendingKeys.Clear();
			keysDown = new HashSet<KeyCode>();
			keysUp = new HashSet<KeyCode>();
		}

		public static Vector3 mousePosition { get { return mouse; } }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }

		public static Touch GetTouch(int index)
		{
			return touchList[index];
		}

		public static bool GetMouseButton(int button) { return button == 0 && (held || down); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

		public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
	}
}
