using System;
using UnityEngine;

/// <summary>
/// A beam for DamageProjector: from start_pos to end_pos, and what it struck.
/// </summary>
[Serializable]
public class DamageProjectorInfo
{
	public Vector3 start_pos;
	public Vector3 end_pos;		// shortened to the struck point's place on the beam
	public RaycastHit raycast_hit;
}
