// Stand-in for UnityScript.Lang.Array, UnityScript's growable list of objects (see README, stubs/UnityScript).
using System;
using System.Collections;

namespace UnityScript.Lang
{
	public class Array : CollectionBase
	{
		public Array() { }

		public Array(IEnumerable items)
		{
			foreach (object o in items)
				InnerList.Add(o);
		}

		public int length { get { return Count; } }

		public object this[int index]
		{
			get { return InnerList[index]; }
		}

		public void Add(object value) { InnerList.Add(value); }

		public System.Array ToBuiltin(Type type) { return InnerList.ToArray(type); }
	}
}
