/*
 * A serializable pair of a string key and a bool value.
 */
using UnityEngine;
using VelvoNia.Helpers;

namespace VelvoNia.UIParts
{
	[System.Serializable]
	public class BoolKeyValuePair
	{
		public string Key;
		public bool Value;
	}
}
