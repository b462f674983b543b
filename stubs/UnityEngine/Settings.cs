// Stand-in for UnityEngine's global settings (QualitySettings) and Gizmos: they hold the values
// set; Gizmos draw nothing (see README, stubs/UnityEngine).
namespace UnityEngine
{
	public sealed partial class QualitySettings
	{
		// Unity's default quality levels, lowest first.
		public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int s_level = 3;
		public static int masterTextureLimit;
		public static int maximumLODLevel;

		public static int GetQualityLevel() { return s_level; }

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			s_level = Mathf.Clamp(index, 0, names.Length - 1);
		}

		// A clean engine (EngineLoop.Reset): the default level, full textures, all LODs.
		internal static void Reset()
		{
			s_level = 3;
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
