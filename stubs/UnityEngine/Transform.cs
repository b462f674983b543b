// Stand-in for UnityEngine.Transform (see README, stubs/UnityEngine).
namespace UnityEngine
{
	public partial class Transform : Component
	{
	}
}
