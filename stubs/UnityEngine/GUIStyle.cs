// Stand-in for UnityEngine's GUI look (GUIStyle, GUIStyleState, RectOffset, GUISkin, GUIContent,
// Font) and the old GUI elements (GUIText, GUITexture): they hold their values. A style named by a
// string is the current skin's style of that name, as in Unity (see README, stubs/UnityEngine).
namespace UnityEngine
{
	public sealed partial class GUIStyle
	{
		public string name = "";
		public Font font;
		public Vector2 contentOffset;
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset overflow = new RectOffset();

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			font = other.font;
			contentOffset = other.contentOffset;
			normal = new GUIStyleState { background = other.normal.background };
			overflow = new RectOffset(other.overflow.left, other.overflow.right, other.overflow.top, other.overflow.bottom);
		}

		public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }
	}

	public sealed partial class GUIStyleState
	{
		public Texture2D background;
	}

	public sealed partial class RectOffset
	{
		public int left, right, top, bottom;

		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public sealed partial class GUISkin : Object
	{
		public Font font;
		public GUIStyle[] customStyles = new GUIStyle[0];

		// The skin's styles are art: a style that the skin lacks is made blank, named, and kept in it.
		public GUIStyle GetStyle(string styleName)
		{
			foreach (GUIStyle s in customStyles)
				if (s != null && string.Equals(s.name, styleName, System.StringComparison.OrdinalIgnoreCase))
					return s;
			GUIStyle style = new GUIStyle { name = styleName, font = font };
			System.Array.Resize(ref customStyles, customStyles.Length + 1);
			customStyles[customStyles.Length - 1] = style;
			return style;
		}
	}

	public partial class GUIContent
	{
		public GUIContent(string text, Texture image) { }
	}

	public sealed partial class Font : Object { }

	public sealed partial class GUIText : Behaviour
	{
		public Font font;
	}

	public sealed partial class GUITexture : Behaviour { }
}
