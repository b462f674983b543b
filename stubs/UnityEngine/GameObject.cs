// Stand-in for UnityEngine.GameObject (see README, stubs/UnityEngine).
namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
		}
	}
}
