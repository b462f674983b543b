/*
 * Orders Transforms by their game object's name, ignoring case, for sorting with an IComparer.
 */
using System;
using System.Collections;
using UnityEngine;
using Object=UnityEngine.Object;

[Serializable]
public class TriggerComparerName : IComparer{
	public virtual int Compare(object trA, object trB){
		return string.Compare((trA as Transform).gameObject.name, (trB as Transform).gameObject.name, true);
	}
}
