// Stand-in for UnityScript.Lang.Extensions: length of a built-in array or a string, callable both as
// Extensions.get_length(a) and as a.get_length() (see README, stubs/UnityScript).
namespace UnityScript.Lang
{
	public static class Extensions
	{
		public static int get_length(this System.Array a) { return a.Length; }
		public static int get_length(this string s) { return s.Length; }
	}
}
