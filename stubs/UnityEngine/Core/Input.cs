// Stand-in for Unity's Input, Touch, TouchPhase and KeyCode (engine not available here): state set by the host, plus OnMouseDown/Drag/Up messages.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public enum TouchType
	{
		Direct = 0,
		Indirect = 1,
		Stylus = 2
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
		public float pressure { get; set; }
		public TouchType type { get; set; }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Clear = 12,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Comma = 44,
		Minus = 45,
		Period = 46,
		Slash = 47,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
		Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106,
		K = 107, L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116,
		U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127,
		KeypadEnter = 271,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Insert = 277,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287,
		F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		LeftCommand = 310,
		RightCommand = 309,
		Menu = 319,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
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

		internal static bool MouseHeld { get { return held || down; } }
		internal static bool MouseWentDown { get { return down; } }
		internal static bool MouseWentUp { get { return up; } }

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool mousePresent { get { return true; } }
		public static bool touchSupported { get { return true; } }
		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount { get { return touchList.Length; } }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		public static bool anyKeyDown { get { return keysDown.Count > 0 || down; } }

		public static Touch GetTouch(int index)
		{
			return touchList[index];
		}

		public static bool GetMouseButton(int button) { return button == 0 && (held || down); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

		public static bool GetKey(KeyCode key) { return keysDown.Contains(key) || (key == KeyCode.Mouse0 && GetMouseButton(0)); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key) || (key == KeyCode.Mouse0 && down); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key) || (key == KeyCode.Mouse0 && up); }
	}

	// Sends OnMouseDown / OnMouseDrag / OnMouseUp / OnMouseUpAsButton to the object whose collider is
	// under the pointer, as Unity does for objects with colliders (seen through Camera.main).
	internal static class MouseEvents
	{
		static GameObject captured;

		internal static void Step()
		{
			if (Input.MouseWentDown)
			{
				captured = HitObject(Input.mousePosition);
				if (captured != null)
				{
					Messages.Send(captured, "OnMouseDown", null);
				}
			}
			if (captured != null && Input.GetMouseButton(0) && !Input.MouseWentDown)
			{
				Messages.Send(captured, "OnMouseDrag", null);
			}
			if (Input.MouseWentUp && captured != null)
			{
				GameObject go = captured;
				captured = null;
				Messages.Send(go, "OnMouseUp", null);
				if (HitObject(Input.mousePosition) == go)
				{
					Messages.Send(go, "OnMouseUpAsButton", null);
				}
			}
			if (captured != null && !captured)
			{
				captured = null;
			}
		}

		static GameObject HitObject(Vector3 screen)
		{
			Camera cam = Camera.main;
			if (cam == null)
			{
				return null;
			}
			Vector2 p = cam.ScreenToWorldPoint(screen);
			GameObject best = null;
			float bestZ = float.MaxValue;
			foreach (Object o in Engine.FindAll(typeof(Component)))
			{
				Component c = (Component)o;
				Rect area;
				if (c is Collider2D c2 && c2.enabled)
				{
					area = c2.WorldBox;
				}
				else if (c is Collider c3 && c3.enabled)
				{
					area = c3.WorldBox;
				}
				else
				{
					continue;
				}
				float z = c.transform.position.z;
				if (area.Contains(p) && z < bestZ)
				{
					best = c.gameObject;
					bestZ = z;
				}
			}
			return best;
		}

		internal static void Clear()
		{
			captured = null;
		}
	}
}
