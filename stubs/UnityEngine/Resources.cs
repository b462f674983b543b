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

		public static void UnloadUnusedAssets() { }

	}
}
