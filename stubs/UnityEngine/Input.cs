// Stand-in for UnityEngine.Input: fed by the Player or a test (see README, stubs/UnityEngine).
namespace UnityEngine
{
	public static partial class Input
	{
		public static Vector3 mousePosition;
		static readonly bool[] s_mouseDown = new bool[3];

		public static bool GetMouseButtonDown(int button) { return s_mouseDown[button]; }
	}
}
