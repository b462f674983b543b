// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (see README, stubs/UnityEngine).
namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject == null ? null : gameObject.transform; } }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
	}
}
