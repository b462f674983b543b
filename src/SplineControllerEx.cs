using UnityEngine;
using System.Collections;

/// <summary>
/// Moves its object along a path: a Spline given to StartSplineEx (the camera's fly-throughs), the
/// attack clip that attack_spline plays under the name "anim_1" (StartAnimation, WaitForAnimEnd),
/// or a place in front of the moving camera (SetFollowCamera). A run begins with OnSplineStart and
/// ends with OnSplineFinished, both sent to this object. An enemy whose path is over (or that is
/// destroyed) is handed back to its pool once it is out of the camera's view: the default end
/// state (AES_DEFAULT), the only one there is. Pooled enemies are updated through
/// EnemyInfo.UpdateInternal; anything else (the camera) updates itself in LateUpdate.
/// </summary>
[System.Serializable]
public class SplineControllerEx : MonoBehaviour
{
	[System.NonSerialized]
	public EnemyInfo m_enemy_info = null;

	private Transform m_transform = null;
	private Spline m_spline = null;
	private Vector3 m_spline_offset = Vector3.zero;
	private float m_spline_dist = 0;
	private bool m_running = false;
	private bool m_wait_end = false;
	private bool m_anim_ended = false;
	private bool m_path_destroyed = false;
	private bool m_destroyed = false;
	private int m_spawn_id = 0;
	private eAnimEndState m_anim_end_state = eAnimEndState.AES_DEFAULT;

	private FollowCamera m_follow_camera = null;
	private int m_follow_phase = 0;		// 0 coming in, 1 staying, 2 leaving
	private float m_follow_timer = 0;
	private float m_follow_stay = 0;
	private bool m_follow_hold = false;
	private Vector3 m_follow_offset = Vector3.zero;	// this attacker's place in its wave

	private Vector3 m_speed_vector = Vector3.zero;
	private Vector3 m_prev_pos = Vector3.zero;

	public virtual void Awake() {
		m_transform = transform;
		m_enemy_info = m_transform.root.GetComponent(typeof(EnemyInfo)) as EnemyInfo;
		m_prev_pos = m_transform.position;
	}

	public virtual EnemyInfo GetEnemyInfo() {
		// A prefab that never woke up has no cached info yet; its root holds it.
		return m_enemy_info ? m_enemy_info : transform.root.GetComponent(typeof(EnemyInfo)) as EnemyInfo;
	}

	public virtual eEnemyType GetEnemyType() {
		EnemyInfo info = GetEnemyInfo();
		return info ? info.GetEnemyType() : eEnemyType.NONE;
	}

	/// <summary>
	/// Sent by attack_spline.Respawn before the new path is set: forgets the previous life.
	/// Coroutines still running for the previous life see the changed id and stop.
	/// </summary>
	public virtual void OnSpawn() {
		m_spawn_id++;
		m_spline = null;
		m_running = m_wait_end = m_anim_ended = m_path_destroyed = m_destroyed = false;
		m_follow_camera = null;
		m_follow_hold = false;
		m_anim_end_state = eAnimEndState.AES_DEFAULT;
		m_speed_vector = Vector3.zero;
		m_prev_pos = m_transform.position;
	}

	public virtual void OnDestroyMy() {
		m_destroyed = true;
	}

	public virtual void StartSplineEx(Spline _spline, Vector3 _offset, float _start_dist) {
		m_spline = _spline;
		m_spline_offset = _offset;
		m_spline_dist = _start_dist;
		BeginRun();
		FollowSpline(0);
	}

	public virtual void StartAnimation() {
		m_spline = null;
		m_anim_ended = false;
		BeginRun();
	}

	private void BeginRun() {
		m_running = true;
		m_prev_pos = m_transform.position;
		gameObject.SendMessage("OnSplineStart", null, SendMessageOptions.DontRequireReceiver);
	}

	private void FinishRun() {
		if (!m_running)
			return;
		m_running = false;
		gameObject.SendMessage("OnSplineFinished", null, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void SetAnimEndState(eAnimEndState _anim_end_state) {
		m_anim_end_state = _anim_end_state;
	}

	public virtual void SetFollowCamera(FollowCamera _follow_camera) {
		m_follow_camera = _follow_camera;
		m_follow_phase = 0;
		m_follow_timer = 0;
		// attack_spline counts the shared stay time down while a wave lasts, so a replacement
		// leaves together with the attackers it replaces.
		m_follow_stay = _follow_camera ? _follow_camera.follow_camera_stay_time : 0;
		m_follow_offset = _follow_camera ? _follow_camera.GetAttackOffset() : Vector3.zero;
		m_wait_end = true;
		if (_follow_camera)
			FollowCameraUpdate(0);
	}

	public virtual bool IsFollowingCamera() {
		return m_follow_camera != null;
	}

	/// <summary>
	/// The clip and the way in wait _delay seconds before they start.
	/// </summary>
	public virtual IEnumerator FollowingCameraWaitForAnimStart(float _delay) {
		int spawn_id = m_spawn_id;
		AnimationState anim_state = animation ? animation["anim_1"] : null;
		float anim_speed = anim_state ? anim_state.speed : 1;
		if (anim_state)
			anim_state.speed = 0;
		m_follow_hold = true;
		yield return new WaitForSeconds(_delay);
		if (spawn_id != m_spawn_id)
			yield break;
		m_follow_hold = false;
		if (anim_state)
			anim_state.speed = anim_speed;
	}

	/// <summary>
	/// Times the end of the attack clip. The clip holds still for _start_delay. With a pause, the
	/// clip slows to _pause_speed _pause_time seconds after its start (over _pause_blend_time),
	/// stays so for _pause_sustain and speeds up again, and the path ends when the clip reaches
	/// _total_time; otherwise the path ends _total_time seconds after the delay. A pinned attacker
	/// rides its parent and has no end of its own.
	/// </summary>
	public virtual void WaitForAnimEnd(float _total_time, float _start_delay, float _pause_time, float _pause_sustain,
		float _pause_blend_time, float _pause_speed, bool _pinned) {
		m_wait_end = true;
		if (_pinned)
			return;
		StartCoroutine(WaitForAnimEndCR(_total_time, _start_delay, _pause_time, _pause_sustain, _pause_blend_time, _pause_speed));
	}

	private IEnumerator WaitForAnimEndCR(float _total_time, float _start_delay, float _pause_time, float _pause_sustain,
		float _pause_blend_time, float _pause_speed) {
		int spawn_id = m_spawn_id;
		AnimationState anim_state = animation ? animation["anim_1"] : null;
		float anim_speed = anim_state ? anim_state.speed : 1;
		if (_start_delay > 0) {
			if (anim_state)
				anim_state.speed = 0;
			for (float t = _start_delay; t > 0; t -= Time.deltaTime)
				yield return null;
			if (spawn_id != m_spawn_id)
				yield break;
			if (anim_state)
				anim_state.speed = anim_speed;
		}
		if (anim_state && (_pause_time > 0 || _pause_sustain > 0 || _pause_blend_time > 0)) {
			for (float t = _pause_time; t > 0 && spawn_id == m_spawn_id; t -= Time.deltaTime)
				yield return null;
			for (float t = 0; t < _pause_blend_time && spawn_id == m_spawn_id; t += Time.deltaTime) {
				anim_state.speed = Mathf.Lerp(anim_speed, _pause_speed, t / _pause_blend_time);
				yield return null;
			}
			anim_state.speed = _pause_speed;
			for (float t = _pause_sustain; t > 0 && spawn_id == m_spawn_id; t -= Time.deltaTime)
				yield return null;
			for (float t = 0; t < _pause_blend_time && spawn_id == m_spawn_id; t += Time.deltaTime) {
				anim_state.speed = Mathf.Lerp(_pause_speed, anim_speed, t / _pause_blend_time);
				yield return null;
			}
			anim_state.speed = anim_speed;
			while (spawn_id == m_spawn_id && anim_state.enabled && anim_state.time < _total_time)
				yield return null;
		}
		else {
			for (float t = _total_time; t > 0 && spawn_id == m_spawn_id; t -= Time.deltaTime)
				yield return null;
		}
		if (spawn_id == m_spawn_id)
			OnAnimEnd();
	}

	private void OnAnimEnd() {
		m_anim_ended = true;
		FinishRun();
	}

	public virtual void SetPathDestroyed() {
		m_path_destroyed = true;
	}

	/// <summary>
	/// Started by attack_spline for each attacker of a destroyable path: _time seconds after the
	/// path is destroyed, the attacker is told so (OnPathDestroy to its object).
	/// </summary>
	public virtual IEnumerator SetCheckDestroyedTime(float _time) {
		int spawn_id = m_spawn_id;
		while (spawn_id == m_spawn_id && !m_path_destroyed && gameObject.activeInHierarchy)
			yield return null;
		for (float t = _time; t > 0 && spawn_id == m_spawn_id; t -= Time.deltaTime)
			yield return null;
		if (spawn_id == m_spawn_id && m_path_destroyed && gameObject.activeInHierarchy)
			gameObject.SendMessage("OnPathDestroy", null, SendMessageOptions.DontRequireReceiver);
	}

	public virtual Vector3 GetSpeedVector() {
		return m_speed_vector;
	}

	public virtual void SetSpeedVector(Vector3 _speed_vector) {
		m_speed_vector = _speed_vector;
	}

	public virtual void LateUpdate() {
		if (!m_enemy_info)
			UpdateInternal();
	}

	public virtual void UpdateInternal() {
		float dt = Time.deltaTime;
		if (dt == 0)
			return;

		if (m_spline)
			FollowSpline(dt);
		else if (m_follow_camera && !m_destroyed)
			FollowCameraUpdate(dt);
		else if (m_running && !m_wait_end && !IsClipPlaying())
			FinishRun();	// a clip started without an end wait (a camera clip) ends with the clip

		// While alive the speed is measured; a falling wreck's speed is set by its controller.
		Vector3 pos = m_transform.position;
		if (!m_destroyed)
			m_speed_vector = (pos - m_prev_pos) / dt;
		m_prev_pos = pos;

		if (m_enemy_info && m_anim_end_state == eAnimEndState.AES_DEFAULT && (m_anim_ended || m_destroyed) && IsOutOfView())
			m_enemy_info.DeactivateEnemy();
	}

	private void FollowSpline(float _dt) {
		m_spline_dist += _dt * camera_movement.s_speed;
		float len = m_spline.Length;
		float param = len > 0 ? Mathf.Clamp01(m_spline_dist / len) : 1;
		m_transform.position = m_spline.GetPositionOnSpline(param) + m_spline_offset;
		m_transform.rotation = m_spline.GetOrientationOnSpline(param);
		if (m_transform == camera_movement.s_camera_transform) {
			// The level scrolls on from wherever the fly-through has taken the camera.
			camera_movement.s_spline_cam = true;
			camera_movement.s_camera_pos = m_transform.position;
			camera_movement.s_camera_pos_without_player_offset = m_transform.position;
		}
		if (param >= 1) {
			m_spline = null;
			FinishRun();
		}
	}

	private void FollowCameraUpdate(float _dt) {
		FollowCamera fc = m_follow_camera;
		Vector3 start = new Vector3(fc.follow_camera_start_dist_x, fc.follow_camera_start_dist_y, fc.follow_camera_start_dist);
		Vector3 stay = new Vector3(0, 0, fc.follow_camera_dist);
		Vector3 end = new Vector3(fc.follow_camera_end_dist_x, fc.follow_camera_end_dist_y, fc.follow_camera_end_dist);
		if (PlatformUtils.IsLandscape()) {
			start += fc.wide_start_offset;
			end += fc.wide_end_offset;
		}
		if (!m_follow_hold)
			m_follow_timer += _dt;
		float lerp_time = Mathf.Max(fc.follow_lerp_time, 0.01f);
		Vector3 offset;
		if (m_follow_phase == 0) {
			offset = Vector3.Lerp(start, stay, Mathf.SmoothStep(0, 1, m_follow_timer / lerp_time));
			if (m_follow_timer >= lerp_time) {
				m_follow_phase = 1;
				m_follow_timer = 0;
			}
		}
		else if (m_follow_phase == 1) {
			offset = stay;
			if (m_follow_timer >= m_follow_stay) {
				m_follow_phase = 2;
				m_follow_timer = 0;
			}
		}
		else {
			offset = Vector3.Lerp(stay, end, Mathf.SmoothStep(0, 1, m_follow_timer / lerp_time));
			if (m_follow_timer >= lerp_time) {
				m_follow_camera = null;
				OnAnimEnd();
			}
		}
		Transform root = m_enemy_info ? m_enemy_info.m_root_transform : m_transform.root;
		root.position = camera_movement.s_camera_pos + offset + m_follow_offset;
	}

	private bool IsClipPlaying() {
		AnimationState anim_state = animation ? animation["anim_1"] : null;
		return anim_state && anim_state.enabled;
	}

	private bool IsOutOfView() {
		Camera cam = camera_movement.s_camera;
		if (!cam)
			return true;
		Vector3 vp = cam.WorldToViewportPoint(m_transform.position);
		return vp.z <= 0 || vp.z > cam.farClipPlane || vp.x < -0.2f || vp.x > 1.2f || vp.y < -0.2f || vp.y > 1.2f;
	}
}
