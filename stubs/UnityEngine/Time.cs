// Stand-in for UnityEngine.Time: a simulated clock that the frame loop advances (see README, stubs/UnityEngine).
namespace UnityEngine
{
	public static partial class Time
	{
		public static float time;
		public static float deltaTime;
		public static float realtimeSinceStartup;
	}
}
