// The frame loop of the Unity stand-in: what the Player and the tests drive (see README, stubs/UnityEngine).
//
//   EngineLoop.Reset(prefsPath)   a clean engine: every object gone without messages, clock at 0, timeScale 1,
//                                 Input and Screen at their defaults, Application's quit flag cleared,
//                                 PlayerPrefs bound to that file (loaded from it when it exists), Random seed 0.
//   EngineLoop.RunFrame()         one frame: Start of new behaviours, FixedUpdate and the physics step's trigger and
//                                 particle collision messages once per fixed step the clock passed, Update,
//                                 coroutines, LateUpdate, OnPreCull (camera objects), OnGUI (once), the destruction
//                                 due, a level load asked for.
//   EngineLoop.frameStep          seconds of one frame (default 1/30).
//   EngineLoop.CreatePrefab(name) a prefab asset: a root outside the scene that takes no messages, is found by no
//                                 Find, outlives level loads and is active in each Instantiate copy; children
//                                 parented to it (before their components are added) are part of it.
//   Application.levelTable        (name, Action that creates the level's objects); index = build index.
//   Input.SetKey / SetMouseButton / SetTouches / SetAxis, Input.mousePosition / acceleration, Screen.width / height.
//
// Awake and OnEnable come when a component is added to an active object; while a level is being created (and
// while Instantiate copies) they wait until the whole level (copy) stands. An exception thrown in a message or a
// coroutine is logged with Debug.LogException and the frame goes on. Application.Quit sends OnApplicationQuit and
// saves PlayerPrefs at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public static float frameStep = 1f / 30f;

		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static List<KeyValuePair<Object, float>> s_pendingDestroy = new List<KeyValuePair<Object, float>>();
		internal static bool s_inFrame, s_loading;
		internal static int s_pendingLevel = -1;
		static List<Component> s_deferred;
		static bool s_quitSent;

		const int PhaseFixed = 0, PhaseUpdate = 1;

		public static void Reset(string prefsPath)
		{
			PlayerPrefs.Save();
			foreach (GameObject go in s_objects)
			{
				go.m_destroyed = true;
				foreach (Component c in go.m_components)
					c.m_destroyed = true;
			}
			s_objects.Clear();
			s_behaviours.Clear();
			s_coroutines.Clear();
			s_pendingDestroy.Clear();
			s_deferred = null;
			s_inFrame = s_loading = false;
			s_pendingLevel = -1;
			s_quitSent = false;
			frameStep = 1f / 30f;
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
			GUI.Reset();
			Shader.Reset();
			QualitySettings.Reset();
			AudioListener.Reset();
			Random.Reset();
			PlayerPrefs.Bind(prefsPath);
		}

		public static void RunFrame()
		{
			s_inFrame = true;
			try
			{
				Time.Advance(frameStep);
				float dt = Time.deltaTime;
				// Every fixed step the clock passed runs, with no cap, so a frameStep of 1 with a
				// fixed step of 0.02 gives 50 FixedUpdate rounds; Unity limits one frame's
				// catch-up by Time.maximumDeltaTime.
				while (Time.fixedTime + Time.fixedDeltaTime <= Time.time && Time.fixedDeltaTime > 0f)
				{
					Time.fixedTime += Time.fixedDeltaTime;
					Time.deltaTime = Time.fixedDeltaTime;
					RunStarts();
					Each("FixedUpdate");
					Physics.Step();
					ResumeCoroutines(PhaseFixed);
				}
				Time.deltaTime = dt;
				RunStarts();
				Each("Update");
				ResumeCoroutines(PhaseUpdate);
				Each("LateUpdate");
				foreach (MonoBehaviour mb in s_behaviours.ToArray())
					if (mb.m_live && mb.m_started && mb.m_gameObject.GetComponent("Camera") != null)
						CallMessage(mb, "OnPreCull", null, false);
				// OnGUI runs once per frame here; Unity calls it at least twice per frame, for a
				// Layout and a Repaint event, and again for each input event.
				Each("OnGUI");
				RunDestroys();
				if (s_pendingLevel >= 0)
				{
					int level = s_pendingLevel;
					s_pendingLevel = -1;
					LoadLevelNow(level);
				}
			}
			finally
			{
				s_inFrame = false;
				Input.EndFrame();
			}
			// The frame loop keeps running after Quit for as long as it is driven; Unity's player
			// stops running frames once it has sent OnApplicationQuit.
			if (Application.s_quitRequested && !s_quitSent)
			{
				s_quitSent = true;
				SendAll("OnApplicationQuit", null, false);
				PlayerPrefs.Save();
			}
		}

		public static GameObject CreatePrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.m_asset = true;
			return go;
		}

		// ---- messages ----

		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		// Methods of that name with at most one parameter, from the most derived class that declares one.
		static MethodInfo[] Candidates(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_methods.TryGetValue(type, out byName))
				s_methods[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found))
				return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && list.Count == 0; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsAbstract && !m.ContainsGenericParameters && m.GetParameters().Length <= 1)
						list.Add(m);
			return byName[name] = list.ToArray();
		}

		static MethodInfo Pick(MethodInfo[] candidates, object value, bool hasValue)
		{
			MethodInfo none = null, one = null;
			foreach (MethodInfo m in candidates)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
					none = none ?? m;
				else if (value == null ? !ps[0].ParameterType.IsValueType || !hasValue : ps[0].ParameterType.IsInstanceOfType(value))
					one = one ?? m;
			}
			return hasValue ? one ?? none : none ?? one;
		}

		static void Invoke(MonoBehaviour mb, MethodInfo m, object value)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
				args = new object[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try
			{
				object r = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
				if (r is IEnumerator e && m.ReturnType == typeof(IEnumerator))
					StartCoroutine(mb, e, null);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}

		internal static bool CallMessage(MonoBehaviour mb, string name, object value, bool hasValue)
		{
			MethodInfo m = Pick(Candidates(mb.GetType(), name), value, hasValue);
			if (m == null)
				return false;
			Invoke(mb, m, value);
			return true;
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_live && mb.m_started)
				{
					if (message == "OnGUI")
						GUI.BeginOnGUI();
					CallMessage(mb, message, null, false);
				}
		}

		static void SendAll(string message, object value, bool hasValue)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (!mb.m_destroyed && mb.m_gameObject.activeInHierarchy)
					CallMessage(mb, message, value, hasValue);
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_live && !mb.m_started)
				{
					mb.m_started = true;
					CallMessage(mb, "Start", null, false);
				}
		}

		// SendMessage to one object: every behaviour on it (enabled or not) that has the method.
		internal static bool Send(GameObject go, string method, object value, SendMessageOptions options)
		{
			bool any = false;
			if (!go.m_destroyed && go.activeInHierarchy)
				foreach (Component c in go.m_components.ToArray())
					if (c is MonoBehaviour mb && !mb.m_destroyed)
						any |= CallMessage(mb, method, value, value != null);
			CheckReceiver(any, method, options);
			return any;
		}

		internal static void CheckReceiver(bool any, string method, SendMessageOptions options)
		{
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		internal static IEnumerator CallForEnumerator(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = Pick(Candidates(mb.GetType(), name), value, value != null);
			if (m == null || m.ReturnType != typeof(IEnumerator))
			{
				Debug.LogError("Coroutine '" + name + "' couldn't be started!");
				return null;
			}
			ParameterInfo[] ps = m.GetParameters();
			try
			{
				return (IEnumerator)m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, ps.Length == 1 ? new object[] { value } : null, null);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
				return null;
			}
		}

		// ---- activation ----

		internal static void Activate(Component c)
		{
			if (s_deferred != null)
			{
				s_deferred.Add(c);
				return;
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.m_destroyed)
				return;
			if (!mb.m_awoken)
			{
				mb.m_awoken = true;
				s_behaviours.Add(mb);
				CallMessage(mb, "Awake", null, false);
				if (mb.m_destroyed || !mb.m_gameObject.activeInHierarchy)
					return;
			}
			if (mb.m_enabled && !mb.m_live)
			{
				mb.m_live = true;
				CallMessage(mb, "OnEnable", null, false);
			}
		}

		static void Deactivate(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.m_destroyed)
				return;
			if (mb.m_live)
			{
				mb.m_live = false;
				CallMessage(mb, "OnDisable", null, false);
			}
			StopCoroutines(mb, x => true);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.m_awoken || mb.m_destroyed || !mb.m_gameObject.activeInHierarchy)
				return;
			if (mb.m_enabled && !mb.m_live)
			{
				mb.m_live = true;
				CallMessage(mb, "OnEnable", null, false);
			}
			else if (!mb.m_enabled && mb.m_live)
			{
				mb.m_live = false;
				CallMessage(mb, "OnDisable", null, false);
			}
		}

		// The object's activeInHierarchy changed to `active`: its components and its children that are active
		// themselves follow.
		internal static void PropagateActive(GameObject go, bool active)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				if (go.activeInHierarchy != active)
					return;
				if (active)
					Activate(c);
				else
					Deactivate(c);
			}
			foreach (Transform t in go.transform.m_children.ToArray())
				if (t.m_gameObject.m_activeSelf)
					PropagateActive(t.m_gameObject, active);
		}

		static bool BeginDefer()
		{
			if (s_deferred != null)
				return false;
			s_deferred = new List<Component>();
			return true;
		}

		static void EndDefer(bool started)
		{
			if (!started)
				return;
			List<Component> list = s_deferred;
			s_deferred = null;
			foreach (Component c in list)
				if (!c.m_destroyed && c.m_gameObject.activeInHierarchy)
					Activate(c);
		}

		// ---- hierarchy queries ----

		internal static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			AddSubtree(root, list);
			return list;
		}

		static void AddSubtree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform t in go.transform.m_children)
				AddSubtree(t.m_gameObject, list);
		}

		internal static Component[] Collect(GameObject root, Type type, bool children, bool includeInactive, bool anyState)
		{
			List<Component> found = new List<Component>();
			foreach (GameObject go in children ? Subtree(root) : new List<GameObject> { root })
			{
				if (!anyState && !includeInactive && !go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_components)
					if (type.IsInstanceOfType(c))
						found.Add(c);
			}
			if (!typeof(Component).IsAssignableFrom(type))
				return found.ToArray();
			Component[] a = (Component[])Array.CreateInstance(type, found.Count);
			found.CopyTo(a);
			return a;
		}

		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

		// A component class by name, from the game's assembly first, then the other loaded ones.
		internal static Type FindType(string name)
		{
			Type found;
			if (s_types.TryGetValue(name, out found))
				return found;
			for (int pass = 0; pass < 2 && found == null; pass++)
			{
				if (pass == 1)
					try { Assembly.Load("Assembly-CSharp"); } catch (Exception) { }
				List<Assembly> asms = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
				asms.Sort((a, b) => (a.GetName().Name == "Assembly-CSharp" ? 0 : 1) - (b.GetName().Name == "Assembly-CSharp" ? 0 : 1));
				foreach (Assembly a in asms)
				{
					if (a != typeof(Object).Assembly && !Array.Exists(a.GetReferencedAssemblies(), n => n.Name == typeof(Object).Assembly.GetName().Name))
						continue;
					Type[] types;
					try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type t in types)
						if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t))
						{
							found = t;
							break;
						}
					if (found != null)
						break;
				}
			}
			if (found != null)
				s_types[name] = found;
			return found;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null)
				return null;
			if (mb.m_destroyed || !mb.m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_owner = mb, m_methodName = methodName };
			c.m_stack.Push(routine);
			s_coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.m_stepFrame = Time.frameCount;
			while (!c.m_done)
			{
				IEnumerator top = c.m_stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					Finish(c);
					return;
				}
				if (c.m_done)
					return;
				if (!moved)
				{
					c.m_stack.Pop();
					if (c.m_stack.Count == 0)
					{
						Finish(c);
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					c.m_stack.Push(nested);
					continue;
				}
				c.m_wait = y;
				if (y is WaitForSeconds w)
					c.m_waitUntil = Time.time + w.m_Seconds;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.m_done = true;
			c.m_stack.Clear();
			s_coroutines.Remove(c);
		}

		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
				if (ReferenceEquals(c.m_owner, mb) && which(c))
					Finish(c);
		}

		static bool Ready(Coroutine c, int phase)
		{
			object w = c.m_wait;
			if (w is WaitForFixedUpdate)
				return phase == PhaseFixed;
			if (phase != PhaseUpdate || c.m_stepFrame >= Time.frameCount)
				return false;
			if (w is WaitForSeconds)
				return Time.time >= c.m_waitUntil;
			if (w is Coroutine nested)
				return nested.m_done;
			if (w is WWW www)
				return www.isDone;
			// Any other yielded value resumes in the next frame's Update phase, WaitForEndOfFrame
			// included; Unity resumes WaitForEndOfFrame at the end of the same frame, after
			// rendering.
			return true;
		}

		static void ResumeCoroutines(int phase)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.m_done)
					continue;
				if (c.m_owner.m_destroyed)
					Finish(c);
				else if (Ready(c, phase))
					Step(c);
			}
		}

		// ---- destruction ----

		static void RunDestroys()
		{
			if (s_pendingDestroy.Count == 0)
				return;
			List<KeyValuePair<Object, float>> due = s_pendingDestroy;
			s_pendingDestroy = new List<KeyValuePair<Object, float>>();
			foreach (KeyValuePair<Object, float> p in due)
				if (p.Value > Time.time)
					s_pendingDestroy.Add(p);
			foreach (KeyValuePair<Object, float> p in due)
				if (p.Value <= Time.time)
					DestroyNow(p.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_destroyed)
				return;
			if (obj is GameObject go)
				DestroyGameObject(go);
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.m_gameObject.m_components.Remove(c);
			}
			else
				obj.m_destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				if (mb.m_live)
				{
					mb.m_live = false;
					CallMessage(mb, "OnDisable", null, false);
				}
				if (mb.m_awoken)
					CallMessage(mb, "OnDestroy", null, false);
				StopCoroutines(mb, x => true);
				s_behaviours.Remove(mb);
			}
			c.m_destroyed = true;
		}

		// OnDisable for the whole hierarchy, then OnDestroy, then it is gone.
		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> all = Subtree(go);
			foreach (GameObject g in all)
				if (g.activeInHierarchy)
					foreach (Component c in g.m_components.ToArray())
						Deactivate(c);
			foreach (GameObject g in all)
				foreach (Component c in g.m_components.ToArray())
					if (!c.m_destroyed)
						DestroyComponent(c);
			Transform p = go.transform.m_parent;
			if (!ReferenceEquals(p, null))
				p.m_children.Remove(go.transform);
			foreach (GameObject g in all)
				g.m_destroyed = true;
			s_objects.RemoveAll(o => o.m_destroyed);
		}

		// ---- levels ----

		internal static void LoadLevelNow(int index)
		{
			foreach (GameObject go in s_objects.ToArray())
				if (!go.m_destroyed && ReferenceEquals(go.transform.m_parent, null) && !go.m_dontDestroyOnLoad && !go.m_asset)
					DestroyGameObject(go);
			s_pendingDestroy.RemoveAll(p => p.Key.m_destroyed);
			Application.s_loadedLevel = index;
			Time.timeSinceLevelLoad = 0f;
			s_loading = true;
			try
			{
				bool started = BeginDefer();
				try
				{
					Application.levelTable[index].create?.Invoke();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
				}
				EndDefer(started);
				SendAll("OnLevelWasLoaded", index, true);
			}
			finally
			{
				s_loading = false;
			}
			// As in Unity, what the level's Awakes destroyed (a duplicate singleton) is gone before
			// any Start.
			RunDestroys();
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.m_gameObject;
			if (src == null)
			{
				Object copy = original.CloneShallow();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(src, null, map);
			foreach (KeyValuePair<Object, Object> kv in map)
				if (kv.Key is Component c && !(c is Transform))
					CopyFields(c, kv.Value, c.GetType(), map, 0);
			root.name = src.name + "(Clone)";
			Transform rt = root.transform;
			rt.m_localPosition = position ?? src.transform.position;
			rt.m_localRotation = rotation ?? src.transform.rotation;
			if (root.m_activeSelf)
				PropagateActive(root, true);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			g.m_activeSelf = src.m_activeSelf;
			Transform st = src.transform, gt = g.transform;
			gt.m_localPosition = st.m_localPosition;
			gt.m_localRotation = st.m_localRotation;
			gt.m_localScale = st.m_localScale;
			if (parent != null)
			{
				gt.m_parent = parent;
				parent.m_children.Add(gt);
			}
			map[src] = g;
			map[st] = gt;
			foreach (Component c in src.m_components)
			{
				if (c is Transform)
					continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_gameObject = g;
				g.m_components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in st.m_children)
				CopyTree(child.m_gameObject, gt, map);
			return g;
		}

		// Unity copies what it serializes: every field of the engine's own classes; of the game's classes the
		// public (or [SerializeField]) fields of serializable types. References into the copied hierarchy point
		// into the copy.
		static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (t == typeof(Behaviour) || t == typeof(MonoBehaviour))
					{
						if (f.Name != "m_enabled" && f.Name != "useGUILayout")
							continue;
					}
					else if (f.IsInitOnly || !engine && !(Serialized(f) && SerializableType(f.FieldType)))
						continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
				}
			}
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsNotSerialized)
				return false;
			if (f.IsPublic)
				return true;
			foreach (object a in f.GetCustomAttributes(true))
				if (a.GetType().Name == "SerializeField")
					return true;
			return false;
		}

		static bool SerializableType(Type t)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return SerializableType(t.GetGenericArguments()[0]);
			// A [Serializable] class of the game's own, not the runtime's.
			if (!t.IsClass || t.IsAbstract || !t.IsSerializable || typeof(Delegate).IsAssignableFrom(t))
				return false;
			return t.Assembly != typeof(object).Assembly && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null)
				return null;
			if (v is Object o)
			{
				Object m;
				return map.TryGetValue(o, out m) ? m : o;
			}
			Type t = v.GetType();
			if (t.IsValueType || v is string || v is Delegate)
				return v;
			if (v is Array a)
			{
				if (a.Rank != 1)
					return a.Clone();
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v)
					n.Add(CopyValue(item, map, depth));
				return n;
			}
			// Nested serializable objects are copied only seven levels deep, and a deeper one is
			// shared with the source rather than copied; Unity's serializer goes ten levels deep.
			if (depth < 7 && SerializableType(t) && t.Assembly != typeof(object).Assembly)
			{
				object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, n, t, map, depth + 1);
				return n;
			}
			return v;
		}
	}
}
