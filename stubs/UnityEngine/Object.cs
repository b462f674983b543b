// Stand-in for UnityEngine.Object: the base of every engine object; `==` and bool are false for a
// destroyed object; Instantiate, Destroy, DontDestroyOnLoad, FindObject(s)OfType (see README,
// stubs/UnityEngine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HideFlags
	{
		DontSave = 4
	}

	public partial class Object
	{
		static int s_nextId;
		int m_id = ++s_nextId;
		string m_name = "";
		internal bool m_destroyed;

		public HideFlags hideFlags { get; set; }

		public string name
		{
			get { return this is Component c && !ReferenceEquals(c.m_gameObject, null) ? c.m_gameObject.m_name : m_name; }
			set
			{
				if (this is Component c && !ReferenceEquals(c.m_gameObject, null))
					c.m_gameObject.m_name = value;
				else
					m_name = value;
			}
		}

		public int GetInstanceID() { return m_id; }

		internal Object CloneShallow()
		{
			Object o = (Object)MemberwiseClone();
			o.m_id = ++s_nextId;
			return o;
		}
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return m_id; }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && m_destroyed; }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.m_destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = ReferenceEquals(x, null), yNull = ReferenceEquals(y, null);
			if (xNull && yNull) return true;
			if (yNull) return !Alive(x);
			if (xNull) return !Alive(y);
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object o) { return Alive(o); }

		// Destroyed at the end of the frame in which `t` seconds (scaled) have passed.
		public static void Destroy(Object obj, float t)
		{
			if (Alive(obj))
				EngineLoop.s_pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject.m_dontDestroyOnLoad = true;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return EngineLoop.Clone(original, position, rotation);
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)EngineLoop.Clone(original, null, null); }

		// Components on active GameObjects, or active GameObjects, of the type.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineLoop.s_objects.ToArray())
			{
				if (go.m_destroyed || !go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.m_components)
					if (type.IsInstanceOfType(c))
						found.Add(c);
			}
			Array a = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
				a.SetValue(found[i], i);
			return a as Object[] ?? found.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }
	}
}
