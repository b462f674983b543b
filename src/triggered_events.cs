/*
 * A latched event trigger. When it fires, it applies a configured batch of effects: camera speed
 * ramps; object activation, deactivation and SendMessage calls, either at once or staggered;
 * spline or clip-driven motion; animation play and stop; forced camera pose lerps; info text; and
 * music resync. Trigger entry (filtered by game mode), destruction, path destruction and spawn all
 * lead to RunEvents. The m_triggered flag lets RunEvents run once, until OnTriggerEnable clears
 * it. Most effects work by writing static fields of camera_movement and player_controller and then
 * calling their methods.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class triggered_events : MonoBehaviour
{
	public float camera_speed;
	public bool camera_speed_event;
	public bool camera_restore_speed_event;
	public bool camera_restore_position;
	public Vector3 camera_position = Vector3.zero;
	public Vector3 camera_rotation = Vector3.zero;
	public float player_cam_offset_y;
	public bool resync_music;
	public SplineControllerEx spline_contr_ex;
	public bool spline_main_camera;
	public Spline spline_parent;
	public AnimationClip anim_clip;
	public bool spline_end_to_default;
	public float fog_density;
	public GameObject[] activate_objects;
	/// <summary>
	/// Times are cumulative seconds from firing, not gaps, and are used only when the array length
	/// equals activate_objects. For example, {1, 3} activates the first object at 1s and the second
	/// at 3s.
	/// </summary>
	public float[] activate_delays;
	public GameObject[] deactivate_objects;
	public float[] deactivate_delays;
	public bool send_message_parent;
	public bool send_message_root;
	public GameObject send_message_object;
	public string send_message_string;
	public GameObject send_message_param;
	public GameObject[] send_message_objects;
	public float[] send_message_delays;
	public TextID show_info_text_id = TextID.TEXT_NONE;
	public Animation animation_play;
	public Animation animation_stop;
	public bool on_path_destroy;
	public bool on_spawn;
	public bool arcade = true;
	public bool survival;
	/// <summary>
	/// Set on the first RunEvents; while true, every later call returns at once.
	/// </summary>
	bool m_triggered;
	
	
	[System.NonSerialized]
	public static float s_camera_speed_lerp_len = 10f;
	
	public virtual void OnTriggerEnterMy()
	{
		// Mode 1 needs the survival flag and mode 0 needs the arcade flag. Any other mode value
		// passes straight through.
		if (globals.s_game_mode == 1 && !survival)
			return;
		
		if (globals.s_game_mode == 0 && !arcade)
			return;
		
		RunEvents();
	}
	
	public virtual void RunEvents()
	{
		if (m_triggered)
			return;
		
		// The latch is set before any effect runs, so a second call never repeats the batch.
		m_triggered = true;
		if (camera_speed_event)
		{
			print("SET_CAMERA_SPEED" + camera_speed);
			StartCoroutine(SetCameraSpeed(camera_speed));
		}
		if (camera_restore_speed_event)
			StartCoroutine(SetCameraSpeed(camera_movement.s_default_speed));
		
		int i = 0;
		// A delays array of any other length, including empty, activates all objects in this
		// frame.
		if (activate_objects.Length > 0)
			if (activate_delays.Length == activate_objects.Length)
				StartCoroutine(ActivateObjectsDelayed());
			else for (i = 0; i < activate_objects.Length; i++)
				activate_objects[i].SetActiveRecursively(true);
		// Each target set is optional and independent. DontRequireReceiver means a target with no
		// matching method is not an error.
		if (send_message_string.Length > 0)
		{
			if (send_message_parent && transform.parent)
				transform.parent.gameObject.SendMessage(send_message_string, send_message_param, SendMessageOptions.DontRequireReceiver);
			if (send_message_root)
				transform.root.gameObject.SendMessage(send_message_string, send_message_param, SendMessageOptions.DontRequireReceiver);
			if (send_message_object)
				send_message_object.SendMessage(send_message_string, send_message_param, SendMessageOptions.DontRequireReceiver);
			if (send_message_objects.Length > 0)
				if (send_message_delays.Length == send_message_objects.Length)
					StartCoroutine(SendMessageToObjectsDelayed());
				else for (i = 0; i < send_message_objects.Length; i++)
					send_message_objects[i].SendMessage(send_message_string, send_message_param, SendMessageOptions.DontRequireReceiver);
		}
		if (deactivate_objects.Length > 0)
			if (deactivate_delays.Length == deactivate_objects.Length)
				StartCoroutine(DeactivateObjectsDelayed());
			else for (i = 0; i < deactivate_objects.Length; i++)
				deactivate_objects[i].SetActiveRecursively(false);
		if (spline_parent || anim_clip)
		{
			// When spline_main_camera is set, the assigned controller is replaced by the one on
			// the main camera's object. If both spline and clip are set, the spline wins.
			if (spline_main_camera)
				spline_contr_ex = (camera_movement.s_instance.gameObject.GetComponent(typeof(SplineControllerEx)) as SplineControllerEx);
			if (spline_contr_ex)
				if (spline_parent)
				{
					player_controller.s_instance.ResetPlaneRotation();
					spline_contr_ex.StartSplineEx(spline_parent, Vector3.zero, 0f);
				}
				else if (anim_clip)
				{
					spline_contr_ex.StartAnimation();
					// The clip always lives under the name "anim_1", so a later trigger swaps the
					// clip instead of stacking clips.
					if (spline_contr_ex.gameObject.animation.GetClipCount() > 0)
						spline_contr_ex.gameObject.animation.RemoveClip("anim_1");
					spline_contr_ex.gameObject.animation.AddClip(anim_clip, "anim_1");
					spline_contr_ex.gameObject.animation.Play("anim_1");
				}
		}
		if (animation_play)
			animation_play.Play();
		if (animation_stop)
			animation_stop.Stop();
		
		if (spline_end_to_default)
			camera_movement.s_spline_end_to_default = true;		
		
		// A non-zero y is what requests a forced camera move. Start values are taken from the
		// current player and camera, then the lerp runs over 4 units of the player's timer.
		if (camera_position.y != 0)
		{
			player_controller.s_lerp_timer = 4f;
			player_controller.s_lerp_len = 4f;
			player_controller.s_lerp_start_player_pos = player_controller.s_player_pos;
			player_controller.s_lerp_start_player_rot = player_controller.s_player_transform.rotation;
			player_controller.s_lerp_start_cam_pos = camera_movement.s_camera_transform.position;
			player_controller.s_lerp_start_cam_rot = camera_movement.s_camera_transform.rotation;
			player_controller.s_lerp_start_player_cam_offset_y = player_controller.s_player_cam_offset_y;
			player_controller.s_lerp_end_player_cam_offset_y = player_controller.s_start_player_cam_offset_y;
			camera_movement.s_forced_cam_pos = camera_position;
			if (!spline_parent)
				camera_movement.s_forced_cam_pos.y += player_controller.cam_start_position.y - 130;
			// In landscape the pitch is 8 degrees lower.
			camera_movement.s_forced_cam_rot = Quaternion.Euler(camera_rotation - new Vector3((PlatformUtils.IsLandscape() ? 8 : 0), 0, 0));
			player_controller.s_instance.StartPositionLerp();
		}
		// This block comes after the one above, so its end offset overrides the default written
		// there. The same rebase is applied, here subtracted.
		if (player_cam_offset_y != 0)
		{
			player_controller.s_lerp_end_player_cam_offset_y = player_cam_offset_y;
			if (!spline_parent)
				player_controller.s_lerp_end_player_cam_offset_y -= player_controller.cam_start_position.y - 130;
		}
		// Same lerp setup as above, but the target is the camera's recorded start pose.
		if (camera_restore_position)
		{
			player_controller.s_lerp_timer = 4f;
			player_controller.s_lerp_len = 4f;
			player_controller.s_lerp_start_player_pos = player_controller.s_player_pos;
			player_controller.s_lerp_start_player_rot = player_controller.s_player_transform.rotation;
			player_controller.s_lerp_start_cam_pos = camera_movement.s_camera_transform.position;
			player_controller.s_lerp_start_cam_rot = camera_movement.s_camera_transform.rotation;
			player_controller.s_lerp_start_player_cam_offset_y = player_controller.s_player_cam_offset_y;
			player_controller.s_lerp_end_player_cam_offset_y = player_controller.s_start_player_cam_offset_y;
			camera_movement.s_forced_cam_pos = player_controller.cam_start_position;
			camera_movement.s_forced_cam_rot = player_controller.cam_start_rotation;
			player_controller.s_instance.StartPositionLerp();
		}
		if (show_info_text_id != TextID.TEXT_NONE)
			player_controller.s_instance.ShowInfoText(show_info_text_id);
		// When speed is being restored, the resync is left to SetCameraSpeed at the end of its
		// ramp.
		if ((resync_music) && (!camera_restore_speed_event))
			player_controller.s_instance.ResyncMusicWithFade(false);
	}
	
	public virtual IEnumerator ActivateObjectsDelayed()
	{
		int i = 0;
		while (i < activate_objects.Length)
		{
			// Each wait is the difference between consecutive cumulative delays. For example,
			// {0.5, 2, 2} waits 0.5, then 1.5, then 0.
			yield return new WaitForSeconds((activate_delays[i] - (i == 0 ? 0 : activate_delays[i - 1])));
			activate_objects[i].SetActiveRecursively(true);
			i++;
		}
	}
	
	public virtual IEnumerator DeactivateObjectsDelayed()
	{
		int i = 0;
		while (i < deactivate_objects.Length)
		{
			// Same cumulative timing as ActivateObjectsDelayed.
			yield return new WaitForSeconds((deactivate_delays[i] - (i == 0 ? 0 : deactivate_delays[i - 1])));
			deactivate_objects[i].SetActiveRecursively(false);
			i++;
		}
	}
	
	public virtual IEnumerator SendMessageToObjectsDelayed()
	{
		int i = 0;
		while (i < send_message_objects.Length)
		{
			// Same cumulative timing. The message string and parameter are read at each send, not
			// at start.
			yield return new WaitForSeconds((send_message_delays[i] - (i == 0 ? 0 : send_message_delays[i - 1])));
			send_message_objects[i].SendMessage(send_message_string, send_message_param, SendMessageOptions.DontRequireReceiver);
			i++;
		}
	}
	
	public virtual void OnDestroyMy()
	{
		// Destruction fires the batch without the game-mode filter, but the latch still applies.
		RunEvents();
	}
	
	public IEnumerator SetCameraSpeed(float new_speed)
	{
		float lerp_timer = 0;
		// The start is floored at 0.25 and the ramp target at 1, but the last step assigns
		// new_speed exactly. For example, going from 2 to 6 over a length of 10 gives a speed of 4
		// after 5 units of travel.
		float start_speed = Mathf.Max(0.25f, camera_movement.s_speed);
		float end_speed = Mathf.Max(1f, new_speed);
		float start_pos_z = camera_movement.s_camera_pos.z;
		// Progress is the camera's z travel since the ramp began, checked once per frame.
		while (camera_movement.s_camera_pos.z - start_pos_z < s_camera_speed_lerp_len)
		{
			camera_movement.s_speed = Mathf.Lerp(start_speed, end_speed, (camera_movement.s_camera_pos.z - start_pos_z) / s_camera_speed_lerp_len);
			yield return null;
		}
		camera_movement.s_speed = new_speed;
		if (resync_music)
			player_controller.s_instance.ResyncMusicWithFade(false);
		print("CAMERA_SPEED: " + camera_movement.s_speed);
	}
	
	public virtual void OnDrawGizmosSelected()
	{
		// Editor-only preview, drawn around the first object in activate_objects.
		if (activate_objects != null && activate_objects.Length > 0)
			DrawCameraRanges(activate_objects[0].transform.position, transform.position, false);
	}
	
	/// <summary>
	/// Casts the main camera's four viewport-corner rays onto a horizontal plane and outlines where
	/// they land. Each corner is shifted by the trigger's z, and a 5-unit cube marks the first
	/// argument's position.
	/// </summary>
	public virtual void DrawCameraRanges(Vector3 attacker_pos, Vector3 trigger_pos, bool end_point)
	{
		Gizmos.color = end_point ? new Color(0f, 1f, 1f, 1f) : new Color(0.5f, 1f, 1f, 1f);
		Vector3 old_cam_pos = Camera.main.transform.position;
		Quaternion old_cam_rot = Camera.main.transform.rotation;
		old_cam_pos.z = trigger_pos.z;
		Vector3 lower_left = default(Vector3);
		Vector3 lower_right = default(Vector3);
		Vector3 upper_right = default(Vector3);
		Vector3 upper_left = default(Vector3);
		// Forcing the aspect to 1 keeps the outline independent of the game view's shape.
		// ResetAspect undoes this after drawing.
		Camera.main.aspect = 1.0f;
		Plane plane = default(Plane);
		plane.distance = attacker_pos.y;
		// Unity's Plane satisfies dot(normal, p) + distance = 0, so with normal -up this is the
		// plane y = the first argument's y.
		plane.normal = -Vector3.up;
		float d = 0.0f;
		Ray r = Camera.main.ViewportPointToRay(new Vector3(0.0f, 0.0f, 0.0f));
		// A corner whose ray misses the plane stays at the zero vector.
		if (plane.Raycast(r, out d))
			lower_left = r.GetPoint(d) + new Vector3(0, 0, old_cam_pos.z);
		r = Camera.main.ViewportPointToRay(new Vector3(1.0f, 0.0f, 0.0f));
		if (plane.Raycast(r, out d))
			lower_right = r.GetPoint(d) + new Vector3(0, 0, old_cam_pos.z);
		r = Camera.main.ViewportPointToRay(new Vector3(1.0f, 1.0f, 0.0f));
		if (plane.Raycast(r, out d))
			upper_right = r.GetPoint(d) + new Vector3(0, 0, old_cam_pos.z);
		r = Camera.main.ViewportPointToRay(new Vector3(0.0f, 1.0f, 0.0f));
		if (plane.Raycast(r, out d))
			upper_left = r.GetPoint(d) + new Vector3(0, 0, old_cam_pos.z);
		Gizmos.DrawLine(lower_left, lower_right);
		Gizmos.DrawLine(lower_right, upper_right);
		Gizmos.DrawLine(upper_right, upper_left);
		Gizmos.DrawLine(upper_left, lower_left);
		Camera.main.ResetAspect();
		Gizmos.DrawCube(attacker_pos, new Vector3(5, 5, 5));
	}
	
	public virtual void OnPathDestroy()
	{
		// Runs only when the on_path_destroy flag is set.
		if (on_path_destroy)
			RunEvents();
	}
	
	public virtual void OnSpawn()
	{
		// Runs only when the on_spawn flag is set.
		if (on_spawn)
			RunEvents();
	}
	
	public virtual void OnTriggerEnable()
	{
		// Re-arms the trigger so the next fire runs the whole batch again.
		m_triggered = false;
	}
	
	public virtual void OnTriggerDisable()
	{
		// Blocks firing without running any effect.
		m_triggered = true;
	}
}
