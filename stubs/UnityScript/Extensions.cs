// Stand-in for UnityScript.Lang.Extensions: length of a built-in array, callable both as
// Extensions.get_length(a) and as a.get_length() (see README, stubs/UnityScript).
namespace UnityScript.Lang
{
	public static class Extensions
	{
		public static int get_length(this System.Array a) { return a.Length; }
	}
}
