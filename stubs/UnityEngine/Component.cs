// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the component side of the object
// model; MonoBehaviour's coroutines run on EngineLoop (see README, stubs/UnityEngine).
using System;
using System.Collections;

namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return ReferenceEquals(m_gameObject, null) ? null : m_gameObject.transform; } }

		public Rigidbody rigidbody { get { return m_gameObject.rigidbody; } }
		public Collider collider { get { return m_gameObject.collider; } }

		public bool active { get { return m_gameObject.active; } }

		public bool CompareTag(string t) { return m_gameObject.tag == t; }

		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(false); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, parameter, options); }
	}

	public partial class Behaviour : Component
	{
		internal bool m_enabled = true;

		// OnEnable/OnDisable follow a change while the object is active.
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
					return;
				m_enabled = value;
				if (this is MonoBehaviour mb)
					EngineLoop.EnabledChanged(mb);
			}
		}
	}

	public partial class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_started, m_live;

		public bool useGUILayout = true;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator e = EngineLoop.CallForEnumerator(this, methodName, value);
			return e == null ? null : EngineLoop.StartCoroutine(this, e, methodName);
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		// Stops the coroutines of this behaviour that were started by this name.
		public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, c => c.m_methodName == methodName); }
	}
}
