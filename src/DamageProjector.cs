using UnityEngine;

/// <summary>
/// Hits as the player sees them: a beam flying at the player's height strikes what lies under it
/// on screen. Points along the beam are cast from the camera into the world.
/// </summary>
public static class DamageProjector
{
	private const int SAMPLES_CNT = 16;

	/// <summary>
	/// Walks the beam from its start; the first point behind which the camera sees a collider on
	/// _layer_mask gives raycast_hit and the new end_pos.
	/// </summary>
	public static bool DamageProjectRaycast(DamageProjectorInfo _info, int _layer_mask)
	{
		Vector3 cam_pos = camera_movement.s_camera_pos;
		for (int i = 0; i <= SAMPLES_CNT; i++)
		{
			Vector3 beam_pos = Vector3.Lerp(_info.start_pos, _info.end_pos, (float)i / SAMPLES_CNT);
			Vector3 dir = beam_pos - cam_pos;
			if (dir.sqrMagnitude < 0.0001f)
				continue;
			if (Physics.Raycast(cam_pos, dir.normalized, out _info.raycast_hit, 10000f, _layer_mask))
			{
				_info.end_pos = beam_pos;
				return true;
			}
		}
		return false;
	}
}
