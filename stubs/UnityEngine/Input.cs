// Stand-in for UnityEngine.Input: fed by the Player or a test between frames (SetKey, SetMouseButton,
// SetTouches, SetAxis, mousePosition, acceleration); a key or button is "Down"/"Up" during the first
// frame after it changed (see README, stubs/UnityEngine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
		JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
	}

	public enum TouchPhase
	{
		Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4
	}

	public partial struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static partial class Input
	{
		public static Vector3 mousePosition;
		public static Vector3 acceleration;

		static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_keysPrev = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		static Touch[] s_touches = new Touch[0];

		internal static void Reset()
		{
			mousePosition = Vector3.zero;
			acceleration = Vector3.zero;
			s_keys.Clear();
			s_keysPrev.Clear();
			s_axes.Clear();
			s_touches = new Touch[0];
		}

		internal static void EndFrame()
		{
			s_keysPrev.Clear();
			s_keysPrev.UnionWith(s_keys);
		}

		// Setters for the Player and the tests; mouse buttons are KeyCode.Mouse0 + button.
		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
				s_keys.Add(key);
			else
				s_keys.Remove(key);
		}
		public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
		public static void SetTouches(params Touch[] touches) { s_touches = touches ?? new Touch[0]; }
		public static void SetAxis(string axisName, float value) { s_axes[axisName] = value; }

		public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key) && !s_keysPrev.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !s_keys.Contains(key) && s_keysPrev.Contains(key); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyByName(name)); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		// Unity's key names: "a", "1", "space", "return", "escape", "up", "left shift", "joystick button 0"...
		static KeyCode KeyByName(string name)
		{
			string n = name.Trim().ToLowerInvariant();
			if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z')
				return KeyCode.A + (n[0] - 'a');
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9')
				return KeyCode.Alpha0 + (n[0] - '0');
			if (n.StartsWith("joystick button "))
				return KeyCode.JoystickButton0 + int.Parse(n.Substring(16));
			switch (n)
			{
				case "space": return KeyCode.Space;
				case "return": return KeyCode.Return;
				case "escape": return KeyCode.Escape;
				case "backspace": return KeyCode.Backspace;
				case "tab": return KeyCode.Tab;
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "left shift": return KeyCode.LeftShift;
				case "right shift": return KeyCode.RightShift;
				case "menu": return KeyCode.Menu;
				case "pause": return KeyCode.Pause;
			}
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		public static float GetAxisRaw(string axisName) { float v; return s_axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static string[] GetJoystickNames() { return new string[0]; }

		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
		public static Touch GetTouch(int index) { return s_touches[index]; }
	}
}
