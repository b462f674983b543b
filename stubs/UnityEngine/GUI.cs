// Stand-in for UnityEngine's immediate-mode GUI (GUI, Event).
// Nothing is drawn. Button, Toggle, HorizontalSlider and SelectionGrid answer the click given this
// frame (Input.GetMouseButtonDown(0) at Input.mousePosition, screen coordinates with y up) when it
// falls in their rect under GUI.matrix and the open scroll views; the first control hit takes the
// click. Label, Box and DrawTexture draw nothing (see README, stubs/UnityEngine).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public enum EventType { MouseDown = 0, Repaint = 7 }

	// The GUI event of this frame: the click given in this frame, or else a repaint.
	public sealed partial class Event
	{
		public static Event current { get { return new Event(); } }

		public EventType type { get { return Input.GetMouseButtonDown(0) ? EventType.MouseDown : EventType.Repaint; } }
	}

	public partial class GUI
	{
		public static Color color = new Color(1f, 1f, 1f, 1f);
		public static Color contentColor = new Color(1f, 1f, 1f, 1f);
		public static bool enabled = true;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		static GUISkin s_skin;
		static int s_used_frame = -1;
		// Open scroll views: the visible rect and the content's origin, both in the GUI space around them.
		static readonly Stack<Rect> s_clips = new Stack<Rect>();
		static readonly Stack<Vector2> s_origins = new Stack<Vector2>();

		static GUISkin s_default_skin;

		public static GUISkin skin
		{
			get { return s_skin ?? (s_skin = s_default_skin ?? (s_default_skin = new GUISkin())); }
			set { s_skin = value; }
		}

		// Each OnGUI call starts, as in Unity, with the default skin, white colors, the identity matrix,
		// GUI enabled and no scroll view open (EngineLoop calls this before each OnGUI).
		internal static void BeginOnGUI()
		{
			s_skin = null;
			color = contentColor = new Color(1f, 1f, 1f, 1f);
			matrix = Matrix4x4.identity;
			enabled = true;
			s_clips.Clear();
			s_origins.Clear();
		}

		// A clean engine (EngineLoop.Reset): no click taken yet, a new default skin.
		internal static void Reset()
		{
			BeginOnGUI();
			s_used_frame = -1;
			s_default_skin = null;
		}

		// The point of this frame's click in the space that the controls' rects are in, if one is
		// left for a control to take.
		static bool Click(out Vector2 point)
		{
			point = new Vector2();
			if (!enabled || !Input.GetMouseButtonDown(0) || s_used_frame == Time.frameCount)
				return false;
			Vector3 mouse = Input.mousePosition;
			Vector3 p = matrix.inverse.MultiplyPoint3x4(new Vector3(mouse.x, Screen.height - mouse.y, 0f));
			point = new Vector2(p.x, p.y);
			Rect[] clips = s_clips.ToArray();
			Vector2[] origins = s_origins.ToArray();
			for (int i = clips.Length - 1; i >= 0; i--)
			{
				if (!clips[i].Contains(point))
					return false;
				point = new Vector2(point.x - origins[i].x, point.y - origins[i].y);
			}
			return true;
		}

		static bool Hit(Rect position, out Vector2 point)
		{
			if (!Click(out point) || !position.Contains(point))
				return false;
			s_used_frame = Time.frameCount;
			return true;
		}

		static bool Hit(Rect position) { Vector2 p; return Hit(position, out p); }

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }

		public static void Box(Rect position, string text, GUIStyle style) { }

		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }

		public static bool Button(Rect position, string text) { return Hit(position); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Hit(position); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Hit(position); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Hit(position); }

		public static bool Toggle(Rect position, bool value, string text) { return Hit(position) ? !value : value; }

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			Vector2 p;
			if (!Hit(position, out p) || position.width <= 0f)
				return value;
			return Mathf.Lerp(leftValue, rightValue, (p.x - position.x) / position.width);
		}

		// The grid's cells fill its rect, xCount to a row; a click picks the cell under it.
		static int Grid(Rect position, int selected, int count, int xCount)
		{
			Vector2 p;
			if (count == 0 || xCount <= 0 || !Hit(position, out p))
				return selected;
			int rows = (count + xCount - 1) / xCount;
			int col = Mathf.Min(xCount - 1, (int)((p.x - position.x) / (position.width / xCount)));
			int row = Mathf.Min(rows - 1, (int)((p.y - position.y) / (position.height / rows)));
			int ix = row * xCount + col;
			return ix < count ? ix : selected;
		}

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style) { return Grid(position, selected, texts.Length, xCount); }

		// Controls between Begin and EndScrollView are placed in viewRect's space, scrolled by scrollPosition.
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			s_clips.Push(position);
			s_origins.Push(new Vector2(position.x + viewRect.x - scrollPosition.x, position.y + viewRect.y - scrollPosition.y));
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			s_clips.Pop();
			s_origins.Pop();
		}
	}
}
