// Stand-in for UnityEngine.Resources: all art is missing, so Load answers a blank object of the asked
// type, named after the path (see README, stubs/UnityEngine).
using System;

namespace UnityEngine
{
	public sealed partial class Resources
	{
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (!typeof(Object).IsAssignableFrom(systemTypeInstance) || systemTypeInstance.IsAbstract
				|| typeof(Component).IsAssignableFrom(systemTypeInstance))
				return null;
			Object o = (Object)Activator.CreateInstance(systemTypeInstance, true);
			o.name = System.IO.Path.GetFileName(path);
			return o;
		}
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object[] LoadAll(string path, Type systemTypeInstance) { return (Object[])Array.CreateInstance(systemTypeInstance, 0); }
		public static Object[] LoadAll(string path) { return new Object[0]; }

		public static void UnloadUnusedAssets() { }

	}
}
