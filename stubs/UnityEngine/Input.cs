// Stand-in for UnityEngine.Input: fed by the Player or a test between frames (SetKey, SetMouseButton,
// SetTouches, SetAxis, mousePosition, acceleration); a key or button is "Down"/"Up" during the first
// frame after it changed (see README, stubs/UnityEngine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha9 = 57,
		A = 97, C = 99, D = 100, S = 115, W = 119, X = 120, Z = 122,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304,
		Menu = 319,
		Mouse0 = 323,
		JoystickButton0 = 330, JoystickButton3 = 333
	}

	public enum TouchPhase
	{
		Began = 0, Moved = 1, Ended = 3, Canceled = 4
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

		// Unity's key names that the scripts use: a letter ("c") or "joystick button 0"...
		static KeyCode KeyByName(string name)
		{
			string n = name.Trim().ToLowerInvariant();
			if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z')
				return KeyCode.A + (n[0] - 'a');
			if (n.StartsWith("joystick button "))
				return KeyCode.JoystickButton0 + int.Parse(n.Substring(16));
			// Only single letters and "joystick button N" are known here; other names that Unity
			// accepts, such as "space", throw here.
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		/// <summary>
		/// An axis that was never set reads 0 here, while Unity throws for an axis missing from its
		/// input settings.
		/// </summary>
		public static float GetAxisRaw(string axisName) { float v; return s_axes.TryGetValue(axisName, out v) ? v : 0f; }
		/// <summary>
		/// This is always empty, as if no joystick were connected.
		/// </summary>
		public static string[] GetJoystickNames() { return new string[0]; }

		public static int touchCount { get { return s_touches.Length; } }
		public static Touch GetTouch(int index) { return s_touches[index]; }
	}
}
