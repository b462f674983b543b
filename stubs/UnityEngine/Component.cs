// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (see README, stubs/UnityEngine).
namespace UnityEngine
{
	public partial class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject == null ? null : gameObject.transform; } }

		public T GetComponent<T>() where T : Component { return gameObject == null ? null : gameObject.GetComponent<T>(); }
	}

	public partial class Behaviour : Component
	{
		public bool enabled = true;
	}

	public partial class MonoBehaviour : Behaviour
	{
	}
}
