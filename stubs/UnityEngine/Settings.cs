// Stand-in for UnityEngine's global settings (QualitySettings) and Gizmos: the settings hold the
// values set (the quality level is not read back, so it is not kept); Gizmos draw nothing (see
// README, stubs/UnityEngine).
namespace UnityEngine
{
	public sealed partial class QualitySettings
	{
		// Unity's default quality levels, lowest first.
		public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int masterTextureLimit;
		public static int maximumLODLevel;

		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }

		// A clean engine (EngineLoop.Reset): full textures, all LODs.
		internal static void Reset()
		{
			masterTextureLimit = 0;
			maximumLODLevel = 0;
		}
	}

	public sealed partial class Gizmos
	{
		public static Color color = new Color(1f, 1f, 1f, 1f);

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}
}
