// Stand-in for UnityScript.Lang.UnityRuntimeServices: the empty enumerator that a UnityScript
// coroutine with nothing to yield returns (see README, stubs/UnityScript).
using System.Collections;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static readonly IEnumerator EmptyEnumerator = new object[0].GetEnumerator();
	}
}
