/*
 * Drives a forward-scrolling game camera and fires level triggers as the camera passes them. Each
 * frame UpdateInternal does one of three things: advances the camera along z at s_speed, hands
 * control to a clip sampled on the camera's parent, or runs a timed blend. It then sends
 * OnTriggerEnterMy to each trigger in a z-sorted list that the camera has passed. Much of the
 * state is static, so player_controller and other scripts can read the camera pose.
 * StartPositionLerp, StartAnimation and the spline callbacks also prime player_controller's
 * matching blend fields. trigger_list must be filled by OnResolveTriggers before Awake iterates
 * it, and Awake calls that itself only under a debug flag.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using VelvoNia.Helpers;

/// <summary>
/// Awake stores this component in s_instance, so the last camera to wake is the one reached through
/// it.
/// </summary>
[System.Serializable]
public class camera_movement : MonoBehaviour {
	/// <summary>
	/// Shake state read by OnPreCull: StartShake sets the per-axis euler amplitudes, s_shake_len
	/// counts down from one second and scales the offset, and s_shake_time drives the sine phases.
	/// </summary>
	public static float s_shake_amplitude = 0;
	public static Quaternion s_shake_rot = Quaternion.identity;
	public static float s_shake_len = 0;
	public static float s_shake_time = 0;
	public static Vector3 s_shake_euler = new Vector3(0, 0, 0);
	public static Vector3 s_shake_act   = new Vector3(0, 0, 0);
	
	/// <summary>
	/// When set, UpdateCameraFromAspectRatio leaves the camera as placed and only derives
	/// s_landscape_z_offset from camera_normal.
	/// </summary>
	public bool keep_current_camera = false;
	
	/// <summary>
	/// Per-layout setups applied by UpdateCameraFromAspectRatio; camera_normal's z is the reference
	/// for s_landscape_z_offset in every layout.
	/// </summary>
	public CameraInfo camera_normal;
	public CameraInfo camera_mac;

	/// <summary>
	/// Scroll rate in z units per second, used by every movement path; Awake copies the inspector
	/// speed into it and into s_default_speed.
	/// </summary>
	public static float s_speed = 8.0f;
	public float speed = 1.0f;
	public static float s_default_speed = 0;
	
	/// <summary>
	/// Camera pose shared with other scripts; UpdateInternal stores the previous-frame copies first
	/// and refreshes the current values last, and GetFramePositionDelta subtracts the pair without
	/// offset.
	/// </summary>
	public static Transform s_camera_transform = null;
	public static Vector3 s_camera_pos = Vector3.zero;
	public static Vector3 s_camera_pos_without_player_offset = Vector3.zero;
	public static Vector3 s_prev_cam_pos = Vector3.zero;
	public static Vector3 s_prev_cam_pos_without_offset = Vector3.zero;
	
	/// <summary>
	/// Smoothed yaw rate in degrees per second, written only while a clip plays or blends out.
	/// </summary>
	public static Vector3 s_camera_rot_speed = Vector3.zero;
	public static Vector3 s_camera_movement_dir = Vector3.forward;
	
	/// <summary>
	/// During plain scrolling the camera's x and y are pinned to s_forced_cam_pos and its rotation
	/// to s_forced_cam_rot. The z component is not a position but an offset, which the next
	/// position blend subtracts and the restore paths set to zero.
	/// </summary>
	public static Vector3 s_forced_cam_pos = Vector3.zero;
	public static Quaternion s_forced_cam_rot = Quaternion.identity;
	
	/// <summary>
	/// True while a clip or a blend owns the camera, which stops the plain-scroll block in
	/// UpdateInternal from overwriting the pose.
	/// </summary>
	public static bool s_spline_cam = false;
	public static bool s_spline_end_to_default = false;
	
	public Transform rain_particel = null;
	
	/// <summary>
	/// Triggers in ascending z order (see TriggerComparer), built by OnResolveTriggers;
	/// m_trigger_ix indexes the first one not yet passed.
	/// </summary>
	private Transform[] trigger_list = null;
	
    /// <summary>
    /// Followers kept a fixed z distance ahead of the camera by Awake and UpdateCameraPosition.
    /// </summary>
    public Transform water_light_trans = null;
    public float water_light_dist_z = 200.0f;

    public GameObject mirror_obj = null;
    public Transform rain_boxes = null;
	
	public Transform shadow_camera_trans = null;
    public float shadow_camera_dist_z = 200.0f;
	public Transform lights_camera_trans = null;
    public float lights_camera_dist_z = 200.0f;
	
	
	private Quaternion m_start_rot;
	
	private bool m_triggers_enabled = true;
	
	private SplineControllerEx m_spline_contr_ex = null;
	
	private int m_trigger_ix = 0;
	
	/// <summary>
	/// Clip clock in clip seconds. m_animation_len holds the clip length and also acts as the
	/// playback flag: setting it to zero makes IsPlayingAnimation false.
	/// </summary>
	private float m_animation_time = 0;
	private float m_animation_len = 0;
	private float m_animation_speed = 0;
	
	public static camera_movement s_instance = null;
	
	public static float s_landscape_z_offset = 0;
	
	public static Camera s_camera = null;
	
	public CameraInfo camera_widescreen;
	
	/// <summary>
	/// Default field of view; UpdateCameraFromAspectRatio replaces it with the applied layout's
	/// value, and blends back to normal end on it.
	/// </summary>
	private float m_camera_fov = 60; // По умолчанию zoom камеры
	
	private Vector3 m_prev_camera_dir = Vector3.zero;
	
	private Vector3 m_prev_camera_pos = Vector3.zero;
	private Quaternion m_prev_camera_rot = Quaternion.identity;
	
	private Vector3 m_anim_local_position = Vector3.zero;
	private Vector3 m_anim_local_rotation = Vector3.zero;
	
	private float m_anim_fov = 0;
	
	/// <summary>
	/// Counts down from m_anim_lerp_len to zero, and any nonzero value means a blend is running.
	/// The ratio timer/len runs from 1 to 0, so Lerp(target, start, ratio) begins on the start pose
	/// and ends on the target.
	/// </summary>
	private float m_anim_lerp_timer = 0;
	private float m_anim_lerp_len = 0;
	private float m_anim_start_fov = 0;
	
	private Vector3 m_lerp_start_cam_pos = Vector3.zero;
	private Quaternion m_lerp_start_cam_rot = Quaternion.identity;
	
	private Vector3 m_lerp_end_cam_pos = Vector3.zero;
	private bool m_lerp_anim_end = false;
	
	/// <summary>
	/// Height of the shadow camera above the camera, measured in Awake and reapplied in
	/// UpdateCameraPosition so the shadow camera follows vertical moves.
	/// </summary>
	private float m_shadow_camera_dist_y = 0;
	
	/// <summary>
	/// Set by StopAnimation to cut a clip short; the stored position then replaces the live camera
	/// position as the start of the blend back.
	/// </summary>
	private bool m_anim_stop = false;
	private Vector3 m_anim_stop_end_pos = Vector3.zero;
	
	private Camera m_camera = null;

	/// <summary>
	/// Set per StartPositionLerp; when true, plain scrolling follows the camera's level heading
	/// instead of pure z.
	/// </summary>
	private bool m_move_along_camera_dir = false;

	public virtual void Awake() {
		s_instance = this;
		
        s_camera_transform = transform;
		
		// Landscape screens get the CST_WideMac setup and all others portrait; CST_WideMobile is
		// not chosen here.
		if(PlatformUtils.IsLandscape())
			UpdateCameraFromAspectRatio( eCameraScreenType.CST_WideMac );
		else
			UpdateCameraFromAspectRatio( eCameraScreenType.CST_Portrait );
		
        m_start_rot = s_camera_transform.rotation;
		m_prev_camera_dir = s_camera_transform.forward;
		
		s_camera_rot_speed = Vector3.zero;

		s_speed = speed;
		s_default_speed = speed;
		
        s_camera_pos = s_camera_transform.position;
		s_camera_pos_without_player_offset = s_camera_pos;
		
		s_spline_cam = false;
		s_spline_end_to_default = false;
		
		// The forced pose starts from the scene placement with z zeroed, so scrolling first holds
		// the initial x, y and rotation.
		s_forced_cam_pos = s_camera_pos;
		s_forced_cam_pos.z = 0;
		s_forced_cam_rot = m_start_rot;
		
		m_trigger_ix = 0;
		
		m_camera = this.gameObject.camera;
        s_camera = this.gameObject.camera;
		
		m_spline_contr_ex = (SplineControllerEx) GetComponent(typeof(SplineControllerEx));
		
		if(globals.s_debug_resolve_triggers_on_start)
			OnResolveTriggers(false);
		
		// Checkpoint triggers are pulled back by a quarter second of travel at the inspector
		// speed, so they fire earlier; with speed 8 each moves 2 units toward the start.
		for(int i = 0, count = trigger_list.Length; i < count; ++i) {
			checkpoint checkpoint_obj = (checkpoint)trigger_list[i].GetComponent( typeof(checkpoint) );
			if(checkpoint_obj) {
                trigger_list[i].position = new Vector3(trigger_list[i].position.x, trigger_list[i].position.y, trigger_list[i].position.z - 0.25f * speed);
			}
		}
        if(mirror_obj)
            mirror_obj.transform.position = new Vector3(0, mirror_obj.transform.position.y, -100f);
		
		
		
		// Flattening forward onto the ground plane makes placement depend only on heading. Facing
		// +z gives forward.z of 1, so the shadow camera sits shadow_camera_dist_z ahead; a heading
		// turned 60 degrees gives 0.5, which is half that distance.
		if(shadow_camera_trans) {
            Vector3 forward = s_camera_transform.transform.forward;
            forward.y = 0.0f;
            forward.Normalize();
            shadow_camera_trans.position = new Vector3(shadow_camera_trans.position.x, shadow_camera_trans.position.y, s_camera_pos.z + forward.z * shadow_camera_dist_z);
			m_shadow_camera_dist_y = shadow_camera_trans.position.y - s_camera_pos.y;
		}
		
		if(lights_camera_trans) {
            Vector3 forward = s_camera_transform.transform.forward;
            forward.y = 0.0f;
            forward.Normalize();
            lights_camera_trans.position = new Vector3(lights_camera_trans.position.x, lights_camera_trans.position.y, s_camera_pos.z + forward.z * lights_camera_dist_z);
		}
	}
	
	/// <summary>
	/// Called from outside instead of by Unity's Update, and does nothing while player_controller
	/// is paused, which also freezes trigger firing. The previous positions are captured first, so
	/// GetFramePositionDelta spans exactly this call.
	/// </summary>
	public virtual void UpdateInternal() {
		if(player_controller.s_paused)
			return;
		
		s_prev_cam_pos = s_camera_transform.position;
		s_prev_cam_pos_without_offset = s_camera_pos_without_player_offset;
		
		// Modes in priority order: clip playback (including its blend out), a position blend still
		// counting down, then plain scrolling. Both of the first two set s_spline_cam, so the
		// block below leaves their pose alone.
		if(IsPlayingAnimation()) {
			s_spline_cam = true;
			if(m_lerp_anim_end)
				UpdateAnimatedCameraLerpToNormal();
			else
				UpdateAnimatedCamera();
		}
		else if(m_anim_lerp_timer != 0) {
			// For a position blend the camera is first put at the forced pose one frame further
			// on. UpdatePositionLerp then overrides the position and eases rotation from the start
			// rotation toward this forced rotation.
			s_camera_transform.position = new Vector3(s_forced_cam_pos.x, s_forced_cam_pos.y, (globals.s_gameplay_type == 1 ? s_camera_pos_without_player_offset.z + Time.deltaTime * s_speed : s_camera_pos_without_player_offset.z + Time.deltaTime * s_speed));
			s_camera_transform.rotation = s_forced_cam_rot;
			UpdatePositionLerp();
			s_spline_cam = true;
		}
		else
			s_spline_cam = false;
		
		if(!s_spline_cam) {
           // Moving along the flattened heading keeps the speed independent of pitch: at speed 8
           // and a 0.02 s frame the camera moves 0.16 units along its heading, with y held at the
           // forced height.
           if(m_move_along_camera_dir) {
				Vector3 dir = s_camera_transform.forward;
				dir.y = 0;
				dir.Normalize();
				dir *= Time.deltaTime * s_speed;
				s_camera_transform.position = new Vector3(s_camera_pos_without_player_offset.x + dir.x, s_forced_cam_pos.y, s_camera_pos_without_player_offset.z + dir.z);
			}
			else
				s_camera_transform.position = new Vector3(s_forced_cam_pos.x, s_forced_cam_pos.y, (globals.s_gameplay_type == 1 ? s_camera_pos_without_player_offset.z + Time.deltaTime * s_speed : s_camera_pos_without_player_offset.z + Time.deltaTime * s_speed));
			
			// Applied to both scroll variants: rotation is held at the forced rotation.
			s_camera_transform.rotation = s_forced_cam_rot;
		}
		
        // Only the z of s_camera_pos is refreshed here; UpdateCameraPosition copies the full
        // position.
        s_camera_pos.z = s_camera_transform.position.z;
		s_camera_pos_without_player_offset = s_camera_transform.position;
        // Because the list is sorted, each trigger fires once and the index only moves forward. A
        // trigger fires when its z drops below the camera z plus a threshold: s_landscape_z_offset
        // in landscape, so triggers fire where the portrait camera would be, otherwise 1 unit.
        // While triggers are disabled the index stays put, so re-enabling fires every trigger
        // passed meanwhile in one call.
        while(m_triggers_enabled && (m_trigger_ix < trigger_list.Length && trigger_list[m_trigger_ix].position.z < s_camera_pos.z + (PlatformUtils.IsLandscape()? s_landscape_z_offset : 1.0f))) {
			// Inactive triggers are stepped over without a message.
			if(trigger_list[m_trigger_ix].gameObject.activeInHierarchy)
				trigger_list[m_trigger_ix].gameObject.SendMessage("OnTriggerEnterMy", null, SendMessageOptions.DontRequireReceiver); 
            m_trigger_ix += 1;
		}
    }

	/// <summary>
	/// Copies the full transform position into both static positions and moves the followers. Rain
	/// sits 200 units ahead, the water light follows x and sits water_light_dist_z plus the
	/// landscape offset ahead, and rain_boxes keep identity world rotation.
	/// </summary>
	public virtual void UpdateCameraPosition() {
		s_camera_pos = s_camera_transform.position;
		s_camera_pos_without_player_offset = s_camera_pos;
		if(rain_particel) {
            rain_particel.position = new Vector3(rain_particel.position.x, rain_particel.position.y, s_camera_pos.z + 200.0f);
		}
		
        if(water_light_trans)
            water_light_trans.position = new Vector3(s_camera_pos.x, water_light_trans.position.y, s_camera_pos.z + water_light_dist_z + s_landscape_z_offset);

        if(rain_boxes)
            rain_boxes.rotation = Quaternion.identity;

		if(shadow_camera_trans) {
            Vector3 forward = s_camera_transform.transform.forward;
            forward.y = 0.0f;
            forward.Normalize();
            // Unlike Awake, the height is reapplied from the stored offset, so the shadow camera
            // tracks the camera's y.
            shadow_camera_trans.position = new Vector3(shadow_camera_trans.position.x, m_shadow_camera_dist_y + s_camera_pos.y, s_camera_pos.z + forward.z * shadow_camera_dist_z);
		}
		
		if(lights_camera_trans) {
            Vector3 forward = s_camera_transform.transform.forward;
            forward.y = 0.0f;
            forward.Normalize();
            lights_camera_trans.position = new Vector3(lights_camera_trans.position.x, lights_camera_trans.position.y, s_camera_pos.z + forward.z * lights_camera_dist_z);
		}
	}
	
	/// <summary>
	/// Places the camera debug_pos units past the start position's z and moves the player so it
	/// keeps the z offset GetRelPos reports; s_prev_cam_pos is set to the new camera position too.
	/// </summary>
	public virtual void SetDebugPos(float debug_pos) {
		s_camera_transform.position = new Vector3(s_camera_transform.position.x, s_camera_transform.position.y, debug_pos + player_controller.cam_start_position.z);
        player_controller.s_player_transform.position = new Vector3(player_controller.s_player_transform.position.x, player_controller.s_player_transform.position.y, s_camera_transform.position.z + player_controller.s_instance.GetRelPos().z);
		s_prev_cam_pos = s_camera_transform.position;
	}
	
	/// <summary>
	/// Blends the camera over _blend_time from its current pose to a new forced pose, with both
	/// ends scrolling, and primes player_controller's blend fields with the same duration before
	/// starting the player's blend. A zero _anim_fov blends toward the default field of view.
	/// </summary>
	public virtual void StartPositionLerp(Vector3 _camera_position, Vector3 _camera_rotation, float _anim_fov,
		float _player_cam_offset_y, float _blend_time, bool _reset_z_pos, bool _move_along_camera_dir) {
		m_lerp_anim_end = false;
		
		m_move_along_camera_dir = _move_along_camera_dir;
		
		m_anim_fov = (_anim_fov == 0 ? m_camera_fov : _anim_fov);
		
		m_anim_lerp_timer = _blend_time;
		m_anim_lerp_len = _blend_time;
		m_anim_start_fov = m_camera.fieldOfView;
		m_lerp_start_cam_pos = s_camera_pos_without_player_offset;
		m_lerp_start_cam_rot = s_camera_transform.rotation;
		
		player_controller.s_lerp_timer = _blend_time;
		player_controller.s_lerp_len = _blend_time;
		player_controller.s_lerp_start_player_pos = player_controller.s_player_pos;
		player_controller.s_lerp_start_player_rot = player_controller.s_player_transform.rotation;
		player_controller.s_lerp_start_player_cam_offset_y = player_controller.s_player_cam_offset_y;
		player_controller.s_lerp_end_player_cam_offset_y = player_controller.s_start_player_cam_offset_y;
		
		m_lerp_end_cam_pos = _camera_position;
		// The end height is shifted by cam_start_position.y minus 130. The forced pose below gets
		// the same shift, so the blend lands where plain scrolling then holds the camera.
		m_lerp_end_cam_pos.y += player_controller.cam_start_position.y - 130.0f;
		// End z is relative to the current camera z: _camera_position.z of 10 at camera z 500 ends
		// at 510. Without _reset_z_pos, a previous forced z of 4 is subtracted, giving 506.
		m_lerp_end_cam_pos.z += s_camera_pos_without_player_offset.z;
		if(!_reset_z_pos)
			m_lerp_end_cam_pos.z -= s_forced_cam_pos.z;
		
		s_forced_cam_pos = _camera_position;
		s_forced_cam_pos.y += player_controller.cam_start_position.y - 130.0f;
		
		// In landscape the pitch is lowered by 8 degrees.
		s_forced_cam_rot = Quaternion.Euler(_camera_rotation - new Vector3(PlatformUtils.IsLandscape()? 8.0f : 0.0f, 0.0f, 0.0f));
		
		// The player's camera offset returns to its start value unless a nonzero one is given.
		if(_player_cam_offset_y != 0)
			player_controller.s_lerp_end_player_cam_offset_y = _player_cam_offset_y;
		
		player_controller.s_instance.StartPositionLerp();
	}

	/// <summary>
	/// Blends back to player_controller's start pose and the default field of view. End z is the
	/// current z plus (_position_z minus the forced z): with forced z 10, _position_z 0 and camera
	/// z 500 the blend ends at 490. The forced z is then zeroed.
	/// </summary>
	public virtual void StartPositionRestoreLerp(float _blend_time, float _position_z) {
		m_move_along_camera_dir = false;
		m_lerp_anim_end = false;
		m_anim_fov = m_camera_fov;
		
		m_anim_lerp_timer = _blend_time;
		m_anim_lerp_len = _blend_time;
		m_anim_start_fov = m_camera.fieldOfView;
		m_lerp_start_cam_pos = s_camera_pos_without_player_offset;
		m_lerp_start_cam_rot = s_camera_transform.rotation;
		m_lerp_end_cam_pos = player_controller.cam_start_position;
		m_lerp_end_cam_pos.z = s_camera_pos_without_player_offset.z + (_position_z - s_forced_cam_pos.z);
		
		player_controller.s_lerp_timer = _blend_time;
		player_controller.s_lerp_len = _blend_time;
		player_controller.s_lerp_start_player_pos = player_controller.s_player_pos;
		player_controller.s_lerp_start_player_rot = player_controller.s_player_transform.rotation;
		player_controller.s_lerp_start_player_cam_offset_y = player_controller.s_player_cam_offset_y;
		player_controller.s_lerp_end_player_cam_offset_y = player_controller.s_start_player_cam_offset_y;
		
		s_forced_cam_pos = player_controller.cam_start_position;
		s_forced_cam_pos.z = 0;
		s_forced_cam_rot = player_controller.cam_start_rotation;
		
		player_controller.s_instance.StartPositionLerp();
	}

	/// <summary>
	/// True only with a parent whose Animation holds at least one clip and a nonzero
	/// m_animation_len; the update methods end playback by zeroing that length.
	/// </summary>
	public virtual bool IsPlayingAnimation() {
		return (s_camera_transform.parent && s_camera_transform.parent.animation && s_camera_transform.parent.animation.GetClipCount() != 0 && m_animation_len != 0) ? true : false;
	}

	/// <summary>
	/// Only flags the stop; StartAnimation's wait loop sees it when it next resumes and blends back
	/// from the recorded position, whose z comes from _end_pos_trans when given.
	/// </summary>
	public virtual void StopAnimation(Transform _end_pos_trans) {
		m_anim_stop = true;
		m_anim_stop_end_pos = s_camera_transform.position;
		if(_end_pos_trans)
			m_anim_stop_end_pos.z = _end_pos_trans.position.z;
	}

	/// <summary>
	/// Coroutine, so it must run through StartCoroutine. It installs the clip, sets up the blend
	/// in, waits, then switches to the blend-out phase and restores settings. The per-frame
	/// sampling happens in UpdateInternal through UpdateAnimatedCamera and
	/// UpdateAnimatedCameraLerpToNormal.
	/// </summary>
	public virtual IEnumerator StartAnimation(EventCameraAnimation _cam_anim) {
		m_anim_stop = false;
		
		player_controller.s_instance.ResetPlaneRotation();
		
		if(!_cam_anim.triggers_enabled)
			OnDisableTriggers();
		
		// Any previous clip under the name "anim_1" is replaced, so one camera clip is installed
		// at a time.
		if(_cam_anim.animation_obj.GetClipCount() != 0)
			_cam_anim.animation_obj.RemoveClip("anim_1");
		_cam_anim.animation_obj.AddClip(_cam_anim.animation_clip, "anim_1");
		_cam_anim.animation_obj["anim_1"].speed = _cam_anim.animation_speed;
		_cam_anim.animation_obj.wrapMode = _cam_anim.wrap_mode;
		_cam_anim.animation_obj["anim_1"].weight = 1.0f;
		_cam_anim.animation_obj["anim_1"].time = _cam_anim.animation_start_time;
		
		player_controller.s_instance.SetBulletsSpeedRatio(_cam_anim.bullets_speed_ratio);
		
		float anim_len = _cam_anim.animation_obj["anim_1"].length;
		// Real duration in seconds: a 10 s clip started at 2 with no stop time and speed 2 gives
		// (10 - 2) / 2 = 4.
		float _anim_real_time_len = ((_cam_anim.animation_stop_time == 0 ? anim_len : _cam_anim.animation_stop_time) - _cam_anim.animation_start_time) / _cam_anim.animation_speed;
		
		float _blend_time_end = Mathf.Max(0.0f, _cam_anim.blend_time_end);
		// Both blend times are clamped so at least one second of plain playback remains. With 4 s
		// real length, start 3 and end 1, start is capped at 4 - 1 - 1 = 2, then end at 4 - 2 - 1
		// = 1.
		float _blend_time_start = Mathf.Clamp(_cam_anim.blend_time_start, 0.0f, Mathf.Max(0.0f, _anim_real_time_len - _blend_time_end - 1.0f));
		_blend_time_end = Mathf.Clamp(_blend_time_end, 0.0f, Mathf.Max(0.0f, _anim_real_time_len - _blend_time_start - 1.0f));
		
		m_animation_time = _cam_anim.animation_start_time;
		m_animation_speed = _cam_anim.animation_speed;
		m_animation_len = anim_len;
		
		m_lerp_anim_end = false;
		m_anim_local_position = _cam_anim.local_position;
		m_anim_local_rotation = _cam_anim.local_rotation;
		
		m_anim_fov = (_cam_anim.fov == 0 ? m_camera.fieldOfView : _cam_anim.fov);
		
		m_anim_lerp_timer = _blend_time_start;
		m_anim_lerp_len = _blend_time_start;
		m_anim_start_fov = m_camera.fieldOfView;
		m_lerp_start_cam_pos = s_camera_transform.position;
		m_lerp_start_cam_rot = s_camera_transform.rotation;
		
		// Far clip is overridden only when clip_far exceeds 0.1, and restored after the main wait.
		float orig_far_clip_plane = m_camera.farClipPlane;
		
		if(_cam_anim.clip_far > 0.1f)
			m_camera.farClipPlane = _cam_anim.clip_far;
		
		if(_cam_anim.player_cam_offset_y != 0) {
			player_controller.s_lerp_timer = _blend_time_start;
			player_controller.s_lerp_len = _blend_time_start;
			player_controller.s_lerp_start_player_cam_offset_y = player_controller.s_player_cam_offset_y;
			player_controller.s_lerp_end_player_cam_offset_y = _cam_anim.player_cam_offset_y;
		}
		
		// Looping and ping-pong clips play until StopAnimation. Other clips wait their real length
		// minus the end blend and 0.1 s, counted in frame time: 2.9 s in the example above.
		if(_cam_anim.wrap_mode == WrapMode.Loop || _cam_anim.wrap_mode == WrapMode.PingPong)
			while(!m_anim_stop)
				yield return null;
		else {
			float anim_time_wait = Mathf.Max(0.0f, _anim_real_time_len - _blend_time_end - 0.1f);
			while(anim_time_wait > 0 && !m_anim_stop) {
				anim_time_wait -= Time.deltaTime;
				yield return null;
			}
		}
		
		// Blend-out phase: UpdateInternal now calls UpdateAnimatedCameraLerpToNormal, which moves
		// from the sampled pose to the default forced pose over _blend_time_end.
		m_lerp_anim_end = true;
		
		m_anim_lerp_timer = _blend_time_end;
		m_anim_lerp_len = _blend_time_end;
		m_anim_start_fov = m_camera.fieldOfView;
		m_lerp_start_cam_pos = (!m_anim_stop ? s_camera_transform.position : m_anim_stop_end_pos);
		m_lerp_start_cam_rot = s_camera_transform.rotation;
		s_forced_cam_pos = player_controller.cam_start_position;
		s_forced_cam_pos.z = 0;
		s_forced_cam_rot = player_controller.cam_start_rotation;
		
		if(_cam_anim.clip_far > 0.1f)
			m_camera.farClipPlane = orig_far_clip_plane;
		
		player_controller.s_lerp_timer = _blend_time_end;
		player_controller.s_lerp_len = _blend_time_end;
		player_controller.s_lerp_start_player_cam_offset_y = player_controller.s_player_cam_offset_y;
		player_controller.s_lerp_end_player_cam_offset_y = player_controller.s_start_player_cam_offset_y;
		
		player_controller.s_instance.SetBulletsSpeedRatio(1.0f);
		
		// Triggers disabled for the clip come back only after the blend out has had time to
		// finish.
		if(!_cam_anim.triggers_enabled) {
			yield return new WaitForSeconds(_blend_time_end);
			OnEnableTriggers();
		}
	}

	/// <summary>
	/// Keeps sampling the clip while easing toward the scrolling forced pose; non-looping clip time
	/// is capped 0.1 s before the end so the final pose holds.
	/// </summary>
	public virtual void UpdateAnimatedCameraLerpToNormal() {
        m_animation_time += Time.deltaTime * m_animation_speed;
		Animation animation_landscape = s_camera_transform.parent.animation;
        animation_landscape["anim_1"].time = (animation_landscape.wrapMode == WrapMode.Loop || animation_landscape.wrapMode == WrapMode.PingPong ? m_animation_time : Mathf.Min(m_animation_len - 0.1f, m_animation_time));
        // Enabling, sampling and disabling the state applies the pose at the chosen time without
        // the Animation advancing it on its own.
        animation_landscape["anim_1"].enabled = true;
        animation_landscape.Sample();
        animation_landscape["anim_1"].enabled = false;
		
       if(m_anim_lerp_timer != 0 && m_anim_lerp_len != 0) {
           // The blend target scrolls forward with the forced x and y, matching where plain
           // scrolling resumes.
           m_lerp_start_cam_pos.z += Time.deltaTime * s_speed;
			m_lerp_start_cam_pos.y = s_forced_cam_pos.y;
			m_lerp_start_cam_pos.x = s_forced_cam_pos.x;
			
			Vector3 _start_cam_pos = m_lerp_start_cam_pos;
			Quaternion _start_cam_rot = s_forced_cam_rot;
			
			// The camera's local offset inside the animated parent is reapplied after sampling,
			// before its world pose is read.
			s_camera_transform.localPosition = m_anim_local_position;
			s_camera_transform.localEulerAngles = m_anim_local_rotation;
			
            m_anim_lerp_timer = Mathf.Max(0.0f, m_anim_lerp_timer - Time.deltaTime);
			// The SmoothStep ratio runs from 1 to 0, so the pose eases from the sampled pose to
			// the forced pose, and the field of view from its start value to m_camera_fov.
			float _anim_lerp_timer = Mathf.SmoothStep(0, 1, m_anim_lerp_timer / m_anim_lerp_len);
			
			s_camera_transform.position = Vector3.Lerp(_start_cam_pos, s_camera_transform.position, _anim_lerp_timer);
			s_camera_transform.rotation = Quaternion.Lerp(_start_cam_rot, s_camera_transform.rotation, _anim_lerp_timer);
			
		    if(m_anim_fov != 0)
		        m_camera.fieldOfView = Mathf.Lerp(m_camera_fov, m_anim_start_fov, _anim_lerp_timer);
			
			if(Time.deltaTime != 0) {
     			// Signed yaw change in degrees, negated when the cross product's y is negative,
     			// turned into degrees per second and averaged with the old rate: a 2 degree turn
     			// in 0.02 s gives 100, so a stored 0 becomes 50.
     			float angle = Vector3.Angle(s_camera_transform.forward, m_prev_camera_dir);
		        
				float sign = Vector3.Cross(s_camera_transform.forward, m_prev_camera_dir).y;
		        if(sign < 0)
		            angle = -angle;
		        
				s_camera_rot_speed.y = (s_camera_rot_speed.y + angle / Time.deltaTime) * 0.5f;
			}
			
			m_prev_camera_dir = s_camera_transform.forward;
			
	        // Playback ends once the blend completes; with no blend time it ends on the first
	        // call.
	        if(m_anim_lerp_timer == 0 && IsPlayingAnimation())
	            m_animation_len = 0;
       }
       else if(IsPlayingAnimation())
           m_animation_len = 0;
	}

	/// <summary>
	/// Both blend ends move forward one frame of travel, so the blend rides on top of scrolling.
	/// Rotation eases from the start rotation toward the one already on the transform.
	/// </summary>
	public virtual void UpdatePositionLerp() {
        if(m_anim_lerp_timer != 0 && m_anim_lerp_len != 0) {
            m_anim_lerp_timer = Mathf.Max(0.0f, m_anim_lerp_timer - Time.deltaTime);
			float _anim_lerp_timer = Mathf.SmoothStep(0, 1, m_anim_lerp_timer / m_anim_lerp_len);
			
            m_lerp_start_cam_pos.z += Time.deltaTime * s_speed;
            m_lerp_end_cam_pos.z += Time.deltaTime * s_speed;
            s_camera_transform.position = Vector3.Lerp(m_lerp_end_cam_pos, m_lerp_start_cam_pos, _anim_lerp_timer);
            s_camera_transform.rotation = Quaternion.Lerp(s_camera_transform.rotation, m_lerp_start_cam_rot, _anim_lerp_timer);
			
		    if(m_anim_fov != 0)
		        m_camera.fieldOfView = Mathf.Lerp(m_anim_fov, m_anim_start_fov, _anim_lerp_timer);
		}
		
		// Direction of travel since the previous call, updated even with no blend running; a zero
		// move stays a zero vector after Normalize.
		s_camera_movement_dir = s_camera_transform.position - m_prev_camera_pos;
		s_camera_movement_dir.Normalize();
		m_prev_camera_pos = s_camera_transform.position;
		m_prev_camera_rot = s_camera_transform.rotation;
	}
	
	/// <summary>
	/// Skips frames with zero delta time; non-looping clips end once the clip clock reaches the
	/// clip length.
	/// </summary>
	public virtual void UpdateAnimatedCamera() {
		if(Time.deltaTime == 0)
			return;
		
        m_animation_time += Time.deltaTime * m_animation_speed;

        if(s_camera_transform.parent.animation.wrapMode != WrapMode.Loop && s_camera_transform.parent.animation.wrapMode != WrapMode.PingPong &&
			m_animation_time >= m_animation_len) {
            m_animation_len = 0;
		}
        else {
	        s_camera_transform.parent.animation["anim_1"].time = m_animation_time;
	        s_camera_transform.parent.animation["anim_1"].enabled = true;
	        s_camera_transform.parent.animation.Sample();
	        s_camera_transform.parent.animation["anim_1"].enabled = false;
	       
			s_camera_transform.localPosition = m_anim_local_position;
	        s_camera_transform.localEulerAngles = m_anim_local_rotation;
	
	        if(m_anim_lerp_timer != 0 && m_anim_lerp_len != 0) {
	            m_anim_lerp_timer = Mathf.Max(0.0f, m_anim_lerp_timer - Time.deltaTime);
				float _anim_lerp_timer = Mathf.SmoothStep(0, 1, m_anim_lerp_timer / m_anim_lerp_len);
				
	            m_lerp_start_cam_pos.z += Time.deltaTime * s_speed;
	            // The ratio falls from 1 to 0 between the pre-clip position (itself scrolling) and
	            // the sampled pose, so the camera eases into the clip.
	            s_camera_transform.position = Vector3.Lerp(s_camera_transform.position, m_lerp_start_cam_pos, _anim_lerp_timer);
	            s_camera_transform.rotation = Quaternion.Lerp(s_camera_transform.rotation, m_lerp_start_cam_rot, _anim_lerp_timer);
				
			    if(m_anim_fov != 0)
			        m_camera.fieldOfView = Mathf.Lerp(m_anim_fov, m_anim_start_fov, _anim_lerp_timer);
	        }
			
			s_camera_movement_dir = s_camera_transform.position - m_prev_camera_pos;
			s_camera_movement_dir.Normalize();
			m_prev_camera_pos = s_camera_transform.position;
			m_prev_camera_rot = s_camera_transform.rotation;
			
			if(Time.deltaTime != 0) {
     			float angle = Vector3.Angle(s_camera_transform.forward, m_prev_camera_dir);
		        
				float sign = Vector3.Cross(s_camera_transform.forward, m_prev_camera_dir).y;
		        if (sign < 0)
		            angle = -angle;
		        
				s_camera_rot_speed.y = (s_camera_rot_speed.y + angle / Time.deltaTime) * 0.5f;
			}
			
			m_prev_camera_dir = s_camera_transform.forward;
		}
	}

	/// <summary>
	/// Starts a 4 second player_controller blend from the current camera and player poses, keeping
	/// the camera offset, toward a field of view of 47 in landscape or the default otherwise.
	/// </summary>
	public virtual void OnSplineStart() {
		s_spline_cam = true;
		player_controller.s_lerp_timer = 4.0f;
		player_controller.s_lerp_len = 4.0f;
		player_controller.s_lerp_start_player_pos = player_controller.s_player_pos;
		player_controller.s_lerp_start_player_rot = player_controller.s_player_transform.rotation;
		player_controller.s_lerp_start_cam_pos = s_camera_transform.position;
		player_controller.s_lerp_start_cam_rot = s_camera_transform.rotation;
		player_controller.s_lerp_start_player_cam_offset_y = player_controller.s_player_cam_offset_y;
		player_controller.s_lerp_end_player_cam_offset_y = player_controller.s_player_cam_offset_y;
		
		player_controller.s_lerp_start_fov = this.camera.fieldOfView;
		
		player_controller.s_lerp_end_fov = (PlatformUtils.IsLandscape() ? 47.0f : m_camera_fov);
	}

	
	/// <summary>
	/// Starts a 2 second player blend. Only with s_spline_end_to_default does it snap rotation and
	/// the forced pose back to the start values and target the default field of view and offset;
	/// otherwise the earlier end values stay.
	/// </summary>
	public virtual void OnSplineFinished() {
		s_spline_cam = false;
		player_controller.s_lerp_timer = 2.0f;
		player_controller.s_lerp_len = 2.0f;
		player_controller.s_lerp_start_player_pos = player_controller.s_player_pos;
		player_controller.s_lerp_start_player_rot = player_controller.s_player_transform.rotation;
		player_controller.s_lerp_start_cam_pos = s_camera_transform.position;
		player_controller.s_lerp_start_cam_rot = s_camera_transform.rotation;
		player_controller.s_lerp_start_player_cam_offset_y = player_controller.s_player_cam_offset_y;
		
		if(s_spline_end_to_default) {
			player_controller.s_lerp_end_player_cam_offset_y = player_controller.s_start_player_cam_offset_y;
			
			s_camera_transform.rotation = player_controller.cam_start_rotation;
			
			s_forced_cam_pos = player_controller.cam_start_position;
			s_forced_cam_pos.z = 0;
			s_forced_cam_rot = player_controller.cam_start_rotation;
			
			player_controller.s_lerp_start_fov = this.camera.fieldOfView;
		
			player_controller.s_lerp_end_fov = m_camera_fov;
		}
	}

    public virtual void OnSetWaterLight(GameObject _water_light) {
        if(_water_light)
            water_light_trans = _water_light.transform;
        else
            water_light_trans = null;
    }

	/// <summary>
	/// These flags gate UpdateInternal's trigger loop and SeekTriggers; StartAnimation clears and
	/// restores them.
	/// </summary>
	public virtual void OnEnableTriggers() {
		m_triggers_enabled = true;
	}

	
	public virtual void OnDisableTriggers() {
		m_triggers_enabled = false;
	}

	public virtual void OnToggleTriggers() {
		m_triggers_enabled = !m_triggers_enabled;
	}
	
	/// <summary>
	/// Starts a 1 second shake. Each axis amplitude is the given amplitude times a random factor
	/// from 0.8 to 1.0, so amplitude 2 gives 1.6 to 2 degrees on pitch and yaw, with no roll.
	/// </summary>
	public static void StartShake(float shake_amplitude) {
		s_shake_time = 0;
		s_shake_len = 1.0f;
		s_shake_amplitude = shake_amplitude;
		s_shake_euler = s_shake_amplitude * new Vector3(UnityEngine.Random.Range(0.8f, 1.0f), UnityEngine.Random.Range(0.8f, 1.0f), 0);
		s_shake_act = s_shake_euler;
	}
	
	/// <summary>
	/// Ascending z order: A at z 10 and B at z 5 gives -5 and returns 1, so A sorts after B.
	/// </summary>
	public static int TriggerComparer(Transform trA, Transform trB) {
        float res = trB.position.z - trA.position.z;
		if(res < 0)
			return 1;
		else if(res > 0)
			return -1;
		return 0;
    }
	
	/// <summary>
	/// Builds the trigger list of the main camera. It needs an object tagged "Cell" with
	/// WorldClipper and one tagged "MainCamera" with camera_movement, and logs then returns 0 if
	/// any is missing. Otherwise it returns the number of triggers stored.
	/// </summary>
	public static int OnResolveTriggers(bool _destroy_colliders)
	{
		WorldClipper world_clipper = null;
		camera_movement cam_move = null;
		
		int trigger_count = 0;
		
		Logger.LogInfo("OnResolveTriggers start");
        GameObject[] obj_list = (GameObject[]) FindSceneObjectsOfType(typeof(GameObject));
        GameObject world_clipper_obj = GameObject.FindGameObjectWithTag("Cell");
        GameObject camera_obj = GameObject.FindGameObjectWithTag("MainCamera");
        if(!world_clipper_obj) {
			Debug.Log("No world clipper in scene");
            return 0;
		}
        if(!camera_obj) {
			Debug.Log("No MainCamera in scene");
            return 0;
		}
		world_clipper = world_clipper_obj.GetComponent(typeof(WorldClipper)) as WorldClipper;
        cam_move = camera_obj.GetComponent(typeof(camera_movement)) as camera_movement;
		if(!world_clipper) {
			Debug.Log("No cell in scene resolved");
			return 0;
		}
		if(!cam_move) {
			Debug.Log("No MainCamera script");
			return 0;
		}
		
        List<Transform> trigger_list_al = new List<Transform>();
        for(int i = 0; i < obj_list.Length; ++i) {
            GameObject obj = obj_list[i];
            // Candidates are objects on layer 19 placed beyond the clipper's z.
            if (obj.layer == 19) {
                if(obj.transform.position.z > world_clipper.transform.position.z) {
								   		// Objects whose attack_spline has a pin_index other than
								   		// -1 are skipped.
								   		attack_spline checkpoint_obj = (attack_spline) obj.GetComponent( typeof(attack_spline) );
								   		// пропускаем ( частенько артисты из под земли вылезают вместо врагов )
								   		if(checkpoint_obj && checkpoint_obj.pin_index != -1) {
									   		continue;
								   		}
									   	// Objects whose parent carries TriggerAnimationLinker are
									   	// also skipped.
									   	if(obj.transform.parent && obj.transform.parent.gameObject.GetComponent( typeof(TriggerAnimationLinker) ))
		                        			continue;
	                                trigger_list_al.Add(obj.transform);
										// With _destroy_colliders, each kept trigger's BoxCollider
										// is removed at once with DestroyImmediate.
										if(_destroy_colliders)
	                                		DestroyImmediate( (BoxCollider)obj.GetComponent( typeof(BoxCollider) ) );
                }
            }
        }
        trigger_list_al.Sort(TriggerComparer);
        cam_move.trigger_list = trigger_list_al.ToArray();
		trigger_list_al = null;
		Logger.LogInfo("OnResolveTriggers end");
		
		trigger_count = cam_move.trigger_list.Length;
		
		return trigger_count;
    }
	
	/// <summary>
	/// In arcade mode only, each active trigger's attack_spline with the arcade flag and an
	/// attacker off layer 10 registers one spawn per attacker. Its child attacks then add theirs
	/// without needing the arcade flag, and are counted only when the parent qualifies.
	/// attacker_count 3 plus one child of 2 gives 5 calls, followed by one recalculation.
	/// </summary>
	public virtual void CalcEnemiesCount() {
		if(!globals.IsArcade())
			return;
		
		attack_spline attack = null;
		
		for(int i = 0; i < trigger_list.Length; ++i) {
			if(!trigger_list[i].gameObject.active)
				continue;
			attack = (attack_spline) trigger_list[i].GetComponent(typeof(attack_spline));
			if(attack && attack.attacker && attack.attacker_count > 0) {
				if(attack.arcade == true && attack.attacker.gameObject.layer != 10) {
					for(int j = 0; j < attack.attacker_count; ++j)
						Stats.GetLevelStats().StatsEnemySpawnedInternal(attack.attacker.GetEnemyType());
					if(attack.childs_attacks != null && attack.childs_attacks.Length != 0) {
						for(int child_i = 0, child_count = attack.childs_attacks.Length; child_i < child_count; ++child_i) {
							if(attack.childs_attacks[child_i] && attack.childs_attacks[child_i].attacker && attack.childs_attacks[child_i].attacker_count > 0 &&
							attack.childs_attacks[child_i].attacker.gameObject.layer != 10) {
								
								int attacker_count = attack.childs_attacks[child_i].attacker_count;
								eEnemyType attacker_type = attack.childs_attacks[child_i].attacker.GetEnemyType();
								for(int j = 0; j < attacker_count; ++j)
									Stats.GetLevelStats().StatsEnemySpawnedInternal(attacker_type);
							}
						}
					}
				}
			}
		}
		
		Stats.GetLevelStats().StatsRecalcEnemies();
	}

	/// <summary>
	/// Applies the setup for the screen type and sets s_landscape_z_offset to camera_normal's z
	/// minus the used setup's z; any type other than portrait and wide mobile uses the mac setup.
	/// </summary>
	public virtual void UpdateCameraFromAspectRatio(eCameraScreenType _camera_screen_type) {
		if(keep_current_camera) {
			s_landscape_z_offset = camera_normal.pos.z - s_camera_transform.position.z;
		}
		else if(_camera_screen_type == eCameraScreenType.CST_Portrait) {
			camera_normal.ApplyToCamera(this.camera);
			s_landscape_z_offset = 0;
		}
		else if(_camera_screen_type == eCameraScreenType.CST_WideMobile) {
			camera_widescreen.ApplyToCamera(this.camera);
			
			s_landscape_z_offset = camera_normal.pos.z - camera_widescreen.pos.z;
		}
		else {
			// With use_default a fixed setup is built 53 units behind camera_normal, so the offset
			// becomes 53; only the far clip comes from camera_mac.
			if(camera_mac.use_default) {
				CameraInfo _cam_info = new CameraInfo();
				_cam_info.pos = new Vector3(0.0f, 163.0f, camera_normal.pos.z - 53.0f);
				_cam_info.rotation_x = 48.0f;
				_cam_info.fov = 35.0f;
				
				_cam_info.clip_near = 20.0f;
				_cam_info.clip_far = camera_mac.clip_far;
				
				_cam_info.ApplyToCamera(this.camera);
				
				s_landscape_z_offset = camera_normal.pos.z - _cam_info.pos.z;
			}
			else {
				camera_mac.ApplyToCamera(this.camera);
			
				s_landscape_z_offset = camera_normal.pos.z - camera_mac.pos.z;
			}
		}
		
		// The resulting field of view becomes the default that blends return to.
		m_camera_fov = this.camera.fieldOfView;
	}
	
	/// <summary>
	/// True when some occurrence of _part in _name is not followed by a digit. "level_part_12" with
	/// "level_part_1" matches at 0 but is followed by '2', and no further match exists, so false;
	/// "x_level_part_1_start" is true.
	/// </summary>
	private static bool HasLevelPart(string _name, string _part) {
		for(int ix = _name.IndexOf(_part); ix != -1; ix = _name.IndexOf(_part, ix + 1)) {
			int end = ix + _part.Length;
			if(end >= _name.Length || !char.IsDigit(_name[end]))
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Does nothing while triggers are disabled. In pause-menu mode it resyncs the trigger index to
	/// the transform's z without firing anything. Otherwise it sets up the given level part,
	/// deactivating other parts' triggers and jumping to the part's start.
	/// </summary>
	public virtual void SeekTriggers(bool _in_pause_menu, int _level_part) {
		if(!m_triggers_enabled)
			return;
		
		if(_in_pause_menu) {
			bool changed = false;
			if(s_camera_transform.position.z - s_camera_pos.z > 5.0f)
				changed = true;
			else if(s_camera_pos.z - s_camera_transform.position.z > 0.5f) {
				changed = true;
				m_trigger_ix = 0;
			}
			
	        while(m_trigger_ix < trigger_list.Length && trigger_list[m_trigger_ix].position.z < s_camera_transform.position.z + (PlatformUtils.IsLandscape()? s_landscape_z_offset : 1.0f))
				m_trigger_ix += 1;
			
			s_camera_pos.z = s_camera_transform.position.z;
			s_camera_pos_without_player_offset.z = s_camera_pos.z;
		}
		else {
			m_trigger_ix = 0;
			
			// Parts are clamped to 1..100. Parts above 1, and part 1 of mission BERLIN_2 with the
			// main menu initialized and the PlatformUtils version flag set, deactivate every
			// trigger before the part's start trigger that lacks the part name.
			_level_part = Mathf.Clamp(_level_part, 1, 100);
			
			float _start_z = s_camera_transform.position.z;
			float _end_z = _start_z + 1000.0f;
			
			GameObject trigger_obj = null;
			Transform trigger_obj_t = null;
			
			string _level_part_str = "level_part_" + _level_part;
			
			bool _disable_other_parts = (_level_part > 1);
            if(!_disable_other_parts && gui_main_menu.s_initialized && PlatformUtils.RennetixVersion && _level_part == 1 && Missions.s_mission_id == MissionId.BERLIN_2) {
                _disable_other_parts = true;
            }
			
			Transform _level_part_group_start = null;
			
			string _level_part_start = _level_part_str + "_start";
			string _level_part_end = _level_part_str + "_end";
			
			for(int i = 0, count = trigger_list.Length; i < count; ++i) {
				trigger_obj = trigger_list[i].gameObject;
				trigger_obj_t = trigger_list[i];
				
				// A trigger named for any other level part is deactivated wherever it lies.
				if(trigger_obj.name.IndexOf("level_part_") != -1 && !HasLevelPart(trigger_obj.name, _level_part_str)) {
					trigger_obj.SetActive(false);
				}
				
				if(_disable_other_parts) {
					// The part's "_start" trigger ends the deactivation and sets the part's start
					// z.
					if(trigger_obj.name.IndexOf(_level_part_start) != -1) {
						_start_z = trigger_obj.transform.position.z;
						_disable_other_parts = false;
					}
					else if(trigger_obj.name.IndexOf(_level_part_str) == -1) {
						trigger_obj.SetActive(false);
					}
				}
				else if(_level_part_group_start) {
					if(trigger_obj.name.IndexOf(_level_part_str) == -1 && trigger_obj_t.parent != _level_part_group_start) {
						trigger_obj.SetActive(false);
					}
				}
				else if(trigger_obj.name.IndexOf(_level_part_end) != -1) {
					_level_part_group_start = trigger_obj_t;
				}
			}
			
			// The part ends at the end trigger's z, or 1000 units past the start; BonusManager
			// gets a length of at least 1.
			if(_level_part_group_start)
				_end_z = _level_part_group_start.position.z;
			else
				_end_z = _start_z + 1000.0f;
			
			if(BonusManager.s_instance != null && globals.IsArcade()) {
				BonusManager.s_instance.Init(_end_z, Mathf.Max(_end_z - _start_z, 1.0f));
			}
			
            // Fires, in order from the first trigger, each trigger named for this part up to its
            // start trigger, then moves the camera to that trigger's z and fires it; if no start
            // trigger is found the index returns to 0.
            if(_level_part > 1 || gui_main_menu.s_initialized && PlatformUtils.RennetixVersion && _level_part == 1 && Missions.s_mission_id == MissionId.BERLIN_2) {
                while(m_trigger_ix < trigger_list.Length) {
                    trigger_obj = trigger_list[m_trigger_ix].gameObject;
                    
                    if(trigger_obj.name.IndexOf(_level_part_str) != -1) {
                        if(trigger_obj.name.IndexOf(_level_part_start) != -1) {
                            _start_z = trigger_obj.transform.position.z;
                            
                            s_camera_transform.position = new Vector3(s_camera_transform.position.x,
                                s_camera_transform.position.y, _start_z);
                            s_camera_pos_without_player_offset.z = s_camera_transform.position.z;
                            
                            trigger_obj.SendMessage("OnTriggerEnterMy", null, SendMessageOptions.DontRequireReceiver); 
                            ++m_trigger_ix;
                            
                            break;
                        }
                        trigger_obj.SendMessage("OnTriggerEnterMy", null, SendMessageOptions.DontRequireReceiver);
                    }
                    
                    ++m_trigger_ix;
                }
                if(m_trigger_ix >= trigger_list.Length)
                    m_trigger_ix = 0;
            }
		}
	}
	
	/// <summary>
	/// Movement of the position without offset during the last UpdateInternal; a plain scroll of
	/// 0.16 units with x and y pinned gives (0, 0, 0.16).
	/// </summary>
	public static Vector3 GetFramePositionDelta() {
		return s_camera_pos_without_player_offset - s_prev_cam_pos_without_offset;
	}

	/// <summary>
	/// Unity calls this before the camera culls, so the shake lands on top of this frame's pose.
	/// The offset is the euler amplitudes times sines at 60 and 80 radians per second, scaled by
	/// the remaining length: half strength with half a second left, and nothing while paused.
	/// </summary>
	public virtual void OnPreCull() {
		if(s_shake_len > 0 && !player_controller.s_paused) {
			s_shake_len = Mathf.Max(s_shake_len - Time.deltaTime, 0);
			s_shake_time += Time.deltaTime;
			s_camera_transform.eulerAngles = s_camera_transform.eulerAngles +
				s_shake_len * new Vector3(s_shake_euler.x * Mathf.Sin(60 * s_shake_time), s_shake_euler.y * Mathf.Sin(80 * s_shake_time), 0);
		}
        // The mirror is sent OnWillRenderObject directly each culled frame while its object is
        // active.
        if(mirror_obj && mirror_obj.active)
            mirror_obj.SendMessage("OnWillRenderObject");
	}

	public virtual void Main() {

	}
}
