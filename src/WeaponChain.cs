/*
 * Lays a chain of child transforms along the recent path of linked_transform. InitWeapon builds
 * the children and a ring buffer of sampled positions once. OnEnable seeds that buffer and
 * activates the children. Update records new samples, walks the buffer back from the newest one
 * and places a child every childs_distance along it. Keyboard toggles freeze the formation, mirror
 * placements or turn children to face away from linked_transform, and two chosen children's
 * positions are handed to the active plane model for its side planes.
 */
using UnityEngine;

[System.Serializable]
public class WeaponChain : MonoBehaviour {
	public Transform linked_transform = null;
	public Transform[] chain_childs;
	public int create_chain_childs_cnt = 0;
	public GameObject chain_child_prefab = null;
	public GameObject particle_explosion = null;
	public explosion  explosion_hit = null;
	public float damage = 0.0f;
	public float childs_distance = 10.0f;
	public bool rotation_from_parent = false;
	public bool lock_formation = false;
	public int mirrored_cnt = 0;
	public bool forward_chain = false;
	public bool shooting = false;
	public LineRenderer line_renderer = null;
	public bool one_shoot_per_cannon = true;
	/// <summary>
	/// Number of samples in m_positions_list; it stays 0 until InitWeapon sizes the buffer, and
	/// Update does nothing while it is 0.
	/// </summary>
	private int m_positions_cnt = 0;
	private Vector3[] m_positions_list;
	/// <summary>
	/// Index of the newest sample in the ring buffer; it advances and wraps to 0 each time the
	/// player has moved more than m_sample_dist.
	/// </summary>
	private int m_positions_ix = 0;
	private Transform m_transform;
	/// <summary>
	/// Player relative position when the last new sample was taken, compared with the current one
	/// to decide when to advance the ring.
	/// </summary>
	private Vector3 m_player_prev_rel_pos = Vector3.zero;
	private bool m_was_lock_formation = false;
	/// <summary>
	/// Starts at 10 entries and grows when lock_formation meets more children.
	/// </summary>
	private Vector3[] m_childs_pos = new Vector3[10]; // for lock_formation
	/// <summary>
	/// Spacing between trail samples; InitWeapon lowers it to half of childs_distance when that is
	/// smaller, so each gap between children spans at least two samples.
	/// </summary>
	private float m_sample_dist = 2.0f;
	// -------------------------------------------------------------------
	public void Start() {
		InitWeapon();
	}
	// ---------------------------------------------------------------------------
	public void OnEnable() {
		InitWeapon();

		// Seeds the trail as a straight line along linked_transform.right with m_sample_dist
		// spacing, index 0 farthest out, so children have a path to sit on before the player
		// moves.
		for (int ii = 0 ; ii < m_positions_cnt ; ++ii) {
			m_positions_list[ii] = linked_transform.position + linked_transform.right * ((m_positions_cnt - ii - 1)  * m_sample_dist);
		}
		for (int ii = 0 ; ii < chain_childs.Length ; ++ii) {
			chain_childs[ii].position = linked_transform.position;
			chain_childs[ii].rotation = linked_transform.rotation;
			chain_childs[ii].gameObject.SetActive(true);
			if (shooting) {
				// Staggers shot delays evenly over one unit: with 4 children the delays are 0,
				// 0.25, 0.5 and 0.75.
				if (one_shoot_per_cannon)
					chain_childs[ii].BroadcastMessage("SetShootDelayForChain", ii * 1.0f / chain_childs.Length, SendMessageOptions.DontRequireReceiver);
				chain_childs[ii].BroadcastMessage("OnEnableShooting", null, SendMessageOptions.DontRequireReceiver);
			}
		}
		// 'hide' some childrens
		if (chain_childs.Length > 1) {
			// Deactivates the last child and one more: index Length/2 - 1 when not mirrored (1 for
			// 4 children), or Length - 2 when mirrored. Update sends these same two children's
			// positions to UpdateSidePlanesPos.
			chain_childs[mirrored_cnt == 0 ? Mathf.Max(0, (chain_childs.Length / 2) - 1) : chain_childs.Length - 2].gameObject.SetActive(false);
			chain_childs[chain_childs.Length - 1].gameObject.SetActive(false);
		}
	}
	// -------------------------------------------------------------------
	public void InitWeapon() {
		// Runs the setup once; later calls from Start or OnEnable return as soon as the sample
		// count is set.
		if (m_positions_cnt != 0) return;

		m_transform = gameObject.transform;
		m_transform.position = linked_transform.position;
		// create childs
		if (chain_child_prefab && create_chain_childs_cnt > 0) {
			chain_child_prefab.SetActive(false);
			chain_childs = new Transform[create_chain_childs_cnt];
			for (int ii = 0 ; ii < create_chain_childs_cnt ; ++ ii) {
				GameObject child = (GameObject)GameObject.Instantiate(chain_child_prefab, m_transform.position, Quaternion.identity);
				chain_childs[ii] = child.transform;
				chain_childs[ii].parent = m_transform;
			}
		}
		if (m_sample_dist > (childs_distance * 0.5f)) {
			m_sample_dist = childs_distance * 0.5f;
		}
		// The buffer covers the chain length plus one gap: 4 children, childs_distance 10 and
		// m_sample_dist 2 give (5 * 10) / 2 = 25 samples.
		m_positions_cnt = (int)(((chain_childs.Length + 1) * childs_distance) / m_sample_dist);
		if (m_positions_cnt != 0)
			m_positions_list = new Vector3[m_positions_cnt];
		if (line_renderer)
			line_renderer.SetVertexCount(m_positions_cnt);
		if (mirrored_cnt < 0) mirrored_cnt = 0;
	}
	// -------------------------------------------------------------------
	public void Update() {
		// Nothing moves while the buffer is empty or the game is paused with timeScale 0.
		if (m_positions_cnt == 0 || Time.timeScale == 0) return;
		int ii, jj, kk;
		int demo_key = -1;
		if (PlatformUtils.GetTouchBegan()) {
		}
		// 'lock' childs on their current position
		if (Input.GetKeyDown("x") || demo_key == 0)
			lock_formation = !lock_formation;
		// mirrored
		if (Input.GetKeyDown("z") || demo_key == 1)
			mirrored_cnt = (mirrored_cnt == 0) ? 1 : 0;
		// rotation_from_parent
		if (Input.GetKeyDown("c") || demo_key == 3) {
			rotation_from_parent = !rotation_from_parent;
			// Turning the mode on snaps each child to face away from linked_transform at once;
			// later frames slerp toward that facing.
			if (rotation_from_parent) {
				for (ii = 0 ; ii < chain_childs.Length ; ii++) {
					Vector3 diff_pos = chain_childs[ii].position - linked_transform.position;
					chain_childs[ii].rotation = Quaternion.LookRotation(diff_pos.normalized);
				}
			}
			
			// RESET to normal look weapons
			if (!rotation_from_parent) {
				for (ii = 0 ; ii < chain_childs.Length ; ii++) {
					chain_childs[ii].localRotation = Quaternion.identity;
				}
			}
		}
		
		if (lock_formation) {
			// On the first locked frame, world positions are recorded before the root moves and
			// restored after, so children keep their spot instead of jumping with the root; later
			// frames move only the root, and parented children follow it rigidly.
			if (!m_was_lock_formation) {
				if (m_childs_pos.Length < chain_childs.Length)
					m_childs_pos = new Vector3[chain_childs.Length];
				for (ii = 0 ; ii < chain_childs.Length ; ++ii) {
					m_childs_pos[ii] = chain_childs[ii].position;
				}
			}
			m_transform.position = linked_transform.position;
			if (!m_was_lock_formation) {
				m_was_lock_formation = true;
				for (ii = 0 ; ii < chain_childs.Length ; ++ii) {
					chain_childs[ii].position = m_childs_pos[ii];
				}
			}
		}
		else {
			m_was_lock_formation = false;
			
			// Shifts every stored sample by the camera's movement this frame, so the trail travels
			// with the camera.
			for (ii = 0 ; ii < m_positions_cnt ; ++ii) {
				m_positions_list[ii] += (camera_movement.s_camera_pos - camera_movement.s_prev_cam_pos);
			}
			
			Vector3 delta = player_controller.s_instance.GetRelPos();
			// A new sample is taken only after the player's relative position moved more than
			// m_sample_dist; otherwise the head sample is overwritten, so the newest point always
			// tracks linked_transform.
			if (Vector3.SqrMagnitude(delta - m_player_prev_rel_pos) > (m_sample_dist * m_sample_dist)) {
				m_positions_ix++;
				if (m_positions_ix >= m_positions_cnt)
					m_positions_ix = 0;
				m_positions_list[m_positions_ix] = linked_transform.position;
				m_player_prev_rel_pos = delta;
			}
			else {
				m_positions_list[m_positions_ix] = linked_transform.position;
			}
			// find positions to place childs
			int child_ix = 0;
			float accum_distance = 0;
			float distance;
			Vector3 dir;
			// Walks the ring from newest to oldest sample; jj is the current sample and kk the
			// next older one, both wrapping past index 0. The line renderer, if set, receives the
			// samples newest first.
			for (ii = 0 ; ii < m_positions_cnt ; ++ii) {
				jj = m_positions_ix - ii;
				if (jj < 0) jj += m_positions_cnt;
				
				kk = jj - 1;
				if (kk < 0) kk = m_positions_cnt - 1;
				
				if (line_renderer) {
					line_renderer.SetPosition(ii, m_positions_list[jj]);
				}
				dir = m_positions_list[kk] - m_positions_list[jj];
				distance = dir.magnitude;
				accum_distance += distance;
				// A child point is due once the walked length passes childs_distance; zero-length
				// segments are skipped to avoid dividing by zero, and at most one point is placed
				// per segment.
				if (accum_distance > childs_distance && !(distance <= 0.00001f)) { // insert child (ix; pos)
					// Interpolates to exactly childs_distance past the previous point: with
					// childs_distance 10, accum 8 before and a segment of 4, accum becomes 12, the
					// factor is (10 - 12 + 4) / 4 = 0.5, the point lies 2 units into the segment
					// and accum carries 2 forward.
					Vector3 pos = m_positions_list[jj] + dir * ((childs_distance - accum_distance + distance) / distance);
					accum_distance -= childs_distance;
					// insert child
					for (int width = 0 ; width <= mirrored_cnt ; ++width) {
						// Each point fills mirrored_cnt + 1 children: copy 0 sits on the point,
						// copy 1 is reflected through linked_transform, copies 2 and 3 reflect
						// through it while keeping x or z. Without mirroring, forward_chain eases
						// the child toward the reflected point ahead of linked_transform;
						// otherwise it snaps onto the trail.
						if (mirrored_cnt != 0) {
							Vector3 ins_pos = Vector3.zero;
							if (width == 0) ins_pos = pos;
							else if (width == 1) ins_pos = linked_transform.position - pos + linked_transform.position;
							else if (width == 2) {
								ins_pos = linked_transform.position - pos;
								ins_pos.x = -ins_pos.x;
								ins_pos += linked_transform.position;
							}
							else if (width == 3) {
								ins_pos = linked_transform.position - pos;
								ins_pos.z = -ins_pos.z;
								ins_pos += linked_transform.position;
							}
							chain_childs[child_ix].position = ins_pos;
						}
						else if (forward_chain)
							chain_childs[child_ix].position = Vector3.Lerp(chain_childs[child_ix].position, 
								linked_transform.position - pos + linked_transform.position, 
								Time.deltaTime * 10.0f);
						else 
							chain_childs[child_ix].position = pos;

						// face player
						if (rotation_from_parent) {
							// Eases at deltaTime * 5 toward facing away from linked_transform;
							// otherwise children copy its rotation.
							Vector3 diff_pos = chain_childs[child_ix].position - linked_transform.position;
							chain_childs[child_ix].rotation = Quaternion.Slerp(chain_childs[child_ix].rotation, Quaternion.LookRotation(diff_pos.normalized), Time.deltaTime * 5.0f);
						}
						else {
							chain_childs[child_ix].rotation = linked_transform.rotation;
						}

						child_ix++;	
						if (child_ix >= chain_childs.Length)
							break;
					}
					if (child_ix >= chain_childs.Length)
						break;
				}
			}
			// If the trail is too short for even one point, children ease into a diagonal stepping
			// 3 units in +x and -z; a factor of deltaTime * 10 closes about a sixth of the gap per
			// frame at 60 fps.
			if (child_ix == 0) { // place childs in triangle/block
				for (ii = 0 ; ii < chain_childs.Length ; ++ii) {
					chain_childs[ii].position = Vector3.Lerp(chain_childs[ii].position, 
						linked_transform.position + new Vector3(ii * 3.0f, 0, -ii * 3.0f), 
						Time.deltaTime * 10.0f);
				}
			}
			else if (child_ix < chain_childs.Length && chain_childs.Length > 1) { // childs that didn't get positions
				// Children the trail could not reach ease toward the previous child offset by (5,
				// -1, 5), forming a tail behind the last placed one.
				for (ii = child_ix ; ii < chain_childs.Length ; ++ii) {
					chain_childs[ii].position = Vector3.Lerp(chain_childs[ii].position, chain_childs[ii - 1].position + new Vector3(5, -1, 5),
						Time.deltaTime * 10.0f);
				}
			}
			
			// Passes the positions of the two children hidden in OnEnable to the active plane
			// model.
			if (chain_childs.Length > 1)
				player_controller.s_instance.GetActivePlaneModel().
					UpdateSidePlanesPos(chain_childs[mirrored_cnt == 0 ? Mathf.Max(0, (chain_childs.Length / 2) - 1) : chain_childs.Length - 2].position,
						chain_childs[chain_childs.Length - 1].position);
		}
	}
}
