// Stand-in for the Spline asset that the level events hand to SplineControllerEx: a component whose
// path runs through its child transforms in child order. Points along it are taken by a parameter
// from 0 (the first child) to 1 (the last), spread by distance; between two children the position
// goes straight and the rotation turns evenly. Length is the path's length.
using UnityEngine;

public partial class Spline : MonoBehaviour
{
	public float Length
	{
		get
		{
			float length = 0f;
			for (int i = 1; i < transform.childCount; i++)
				length += Vector3.Distance(transform.GetChild(i - 1).position, transform.GetChild(i).position);
			return length;
		}
	}

	public Vector3 GetPositionOnSpline(float param)
	{
		int i;
		float t;
		if (!FindSegment(param, out i, out t))
			return transform.childCount > 0 ? transform.GetChild(0).position : transform.position;
		return Vector3.Lerp(transform.GetChild(i).position, transform.GetChild(i + 1).position, t);
	}

	public Quaternion GetOrientationOnSpline(float param)
	{
		int i;
		float t;
		if (!FindSegment(param, out i, out t))
			return transform.childCount > 0 ? transform.GetChild(0).rotation : transform.rotation;
		return Quaternion.Slerp(transform.GetChild(i).rotation, transform.GetChild(i + 1).rotation, t);
	}

	// The segment (from child i to child i + 1) that holds the point at param, and how far along it.
	private bool FindSegment(float param, out int i, out float t)
	{
		i = 0;
		t = 0f;
		int count = transform.childCount;
		if (count < 2)
			return false;
		float distance = Mathf.Clamp01(param) * Length;
		for (i = 0; i < count - 2; i++)
		{
			float segment = Vector3.Distance(transform.GetChild(i).position, transform.GetChild(i + 1).position);
			if (distance <= segment)
				break;
			distance -= segment;
		}
		float last = Vector3.Distance(transform.GetChild(i).position, transform.GetChild(i + 1).position);
		t = last > 0f ? Mathf.Clamp01(distance / last) : 0f;
		return true;
	}
}
