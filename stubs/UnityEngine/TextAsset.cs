// Stand-in for UnityEngine.TextAsset, a text or binary file among the assets; Resources.Load gives
// a blank one, with no bytes (see README, stubs/UnityEngine).
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; } = new byte[0];
	}
}
