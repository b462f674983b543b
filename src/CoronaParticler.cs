using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The glow (corona) of a light, shown only while the camera sees the light: nothing on
/// occluders_mask lies between them. All coronas of the level are checked in one pass a frame.
/// </summary>
[Serializable]
public class CoronaParticler : MonoBehaviour
{
	public GameObject corona;
	public LayerMask occluders_mask = 0;

	[NonSerialized]
	private static List<CoronaParticler> s_coronas = new List<CoronaParticler>();
	[NonSerialized]
	private static int s_updated_frame = -1;

	public static void ClearStaticData()
	{
		s_coronas.Clear();
		s_updated_frame = -1;
	}

	public virtual void OnEnable()
	{
		if (!s_coronas.Contains(this))
			s_coronas.Add(this);
	}

	public virtual void OnDisable()
	{
		s_coronas.Remove(this);
	}

	public virtual void LateUpdate()
	{
		if (s_updated_frame == Time.frameCount)
			return;
		s_updated_frame = Time.frameCount;
		Vector3 cam_pos = camera_movement.s_camera_pos;
		for (int i = s_coronas.Count - 1; i >= 0; i--)
		{
			CoronaParticler c = s_coronas[i];
			if (!c)
			{
				s_coronas.RemoveAt(i);
				continue;
			}
			if (!c.corona)
				continue;
			Vector3 dir = c.transform.position - cam_pos;
			RaycastHit hit;
			c.corona.SetActive(!Physics.Raycast(cam_pos, dir.normalized, out hit, dir.magnitude, c.occluders_mask.value));
		}
	}
}
