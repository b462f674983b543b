// Stand-in for UnityEngine.Time: a simulated clock that EngineLoop advances by its frame step
// (see README, stubs/UnityEngine).
namespace UnityEngine
{
	public static partial class Time
	{
		static float s_timeScale = 1f;

		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float fixedDeltaTime { get; internal set; } = 0.02f;
		public static float timeScale
		{
			get { return s_timeScale; }
			// Values above 100 are accepted here, though Unity rejects them with this message.
			set { if (value >= 0f) s_timeScale = value; else Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100."); }
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = timeSinceLevelLoad = fixedTime = 0f;
			frameCount = 0;
			fixedDeltaTime = 0.02f;
			s_timeScale = 1f;
		}

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			realtimeSinceStartup += step;
			deltaTime = step * s_timeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
		}
	}
}
