// Stand-in for UnityEngine.GameObject (see README, stubs/UnityEngine).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		public Transform transform;
		internal readonly List<Component> m_components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			m_components.Add(transform);
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in m_components)
				if (c is T t)
					return t;
			return null;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			m_components.Add(c);
			return c;
		}
	}
}
