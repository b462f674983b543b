// Stand-in for UnityEngine.Screen: the size the Player or a test sets (see README, stubs/UnityEngine).
namespace UnityEngine
{
	public static partial class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static bool showCursor { get; set; } = true;

		internal static void Reset()
		{
			width = 1280;
			height = 720;
			showCursor = true;
		}
	}
}
