// Stand-in for UnityEngine.Transform (see README, stubs/UnityEngine).
namespace UnityEngine
{
	public class Transform : Component
	{
	}
}
