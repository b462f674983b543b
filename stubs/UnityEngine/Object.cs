// Stand-in for UnityEngine.Object: the base of every engine object (see README, stubs/UnityEngine).
namespace UnityEngine
{
	public partial class Object
	{
		public string name;

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null); }
	}
}
