// Stand-in for UnityEngine.Random: seeded, Range as Unity defines it (int: max excluded; float:
// max included) (see README, stubs/UnityEngine).
namespace UnityEngine
{
	public static partial class Random
	{
		static System.Random s_rng = new System.Random(0);

		// A clean engine (EngineLoop.Reset): seed 0.
		internal static void Reset() { s_rng = new System.Random(0); }

		public static int Range(int min, int max) { return max <= min ? min : s_rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (max - min) * (float)(s_rng.Next(0, 1 << 24) / (double)((1 << 24) - 1)); }

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f);
				return v;
			}
		}
		public static Vector3 onUnitSphere
		{
			get
			{
				Vector3 v;
				do v = insideUnitSphere; while (v.sqrMagnitude < 1e-6f);
				return v.normalized;
			}
		}
	}
}
