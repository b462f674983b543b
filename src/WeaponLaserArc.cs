using UnityEngine;

/// <summary>
/// Keeps a ring buffer of 60 per-frame steps. Each frame the newest step is written, and the arc is
/// drawn by summing steps from newest to oldest.
/// </summary>
[System.Serializable]
public class WeaponLaserArc : MonoBehaviour
{

	// Objects
	public Transform linked_transform; //this weapon will always follow "linked_transform" position
	public GameObject particle_explosion;
	public explosion explosion_hit;

	// Attack params
	public float damage = 1.0f;

	// Drawing to screen
	public LineRenderer line_renderer;

	// Movement params
	public bool use_player_movement = true;

	public Transform root_transform;

	private int m_directions_cnt = 0;
	private Vector3[] m_direction_list;
	private int m_direction_ix = 0;

	private Transform m_transform;
	private Vector3 m_player_prev_rel_pos = Vector3.zero; //last player position
	public Vector3 direction_weight = new Vector3(1,0,1);
	private Vector3[] m_childs_pos = new Vector3[10];
	private float m_sample_dist = 1.0f;
	private Vector3 m_moved_dist = Vector3.zero;

	// Use this for initialization
	public void Start() {
		explosion_hit = explosion.CreatePrefabInstance(explosion_hit);
		InitWeapon();
	}

	public void OnEnable() {

		InitWeapon();
		

		Vector3 dir_zero = Vector3.forward * 3.3333333f;
		for (int j = 0; j < m_directions_cnt; j++) {
			m_direction_list[j] = dir_zero;
		}
		m_direction_ix = 0;
		//Assign new position to transform
		m_player_prev_rel_pos = (use_player_movement) ? player_controller.s_instance.GetRelPos() : linked_transform.position; //get the relative position to the player
		m_moved_dist = Vector3.zero;

	}

	public void InitWeapon() {

		if (m_directions_cnt > 0) return;
		m_directions_cnt = 60;
		if (m_directions_cnt > 0) m_direction_list = new Vector3[m_directions_cnt];

		if (line_renderer != null) line_renderer.SetVertexCount(m_directions_cnt);

		//Assign new position to transform
		m_transform = gameObject.transform;
		m_transform.position = linked_transform.position;
	}

	// Update is called once per frame
	public void LateUpdate() {

		if (m_directions_cnt == 0 || Time.timeScale == 0) return;

		//0.-Assign new position to transform
		m_transform.position = linked_transform.position;

		//1.-Calculate relative movement
		Vector3 player_pos = (use_player_movement) ? player_controller.s_instance.GetRelPos() : linked_transform.position; //get the relative position to the player

		// Moving 0.2 in x this frame gives 0.4, clamped to [-1, 1], then eased in at deltaTime *
		// 10 per frame.
		m_moved_dist = Vector3.Lerp(m_moved_dist, new Vector3(Mathf.Clamp(2.0f * (player_pos.x - m_player_prev_rel_pos.x), -1.0f, 1.0f), 0.0f, 0.0f), Time.deltaTime * 10.0f); //speed the weapon follow player movement


		//3.- Make last direction the first 
		m_direction_ix++;
		if (m_direction_ix >= m_directions_cnt) m_direction_ix = 0;
		// Each step is 200 * deltaTime forward, so at 60 fps it is 3.33 units, the same as the
		// reset value in OnEnable; its sideways share comes from m_moved_dist.x.
		m_direction_list[m_direction_ix] = Vector3.Scale((200.0f * Time.deltaTime) * new Vector3(m_moved_dist.x, 0.0f, 1.0f), direction_weight);


		m_player_prev_rel_pos = player_pos;


		//4.-Loop throw all vertex in direction_list and fill line_renderer
		RaycastHit hit_info;
		Vector3 dir;
		Vector3 last_world_pos = Vector3.zero;
		Vector3 prev_world_pos;
		Vector3 world_pos = Vector3.zero;
		Vector3 prev_ray_pos = Vector3.zero;
		for (int i = 0; i < m_directions_cnt; i++) {

			//4.1.-Sum up previouses directions, this works like a queue, 
			// first direction must be calculated with all other directions
			if (last_world_pos.z < 350) {
				int i1 = m_direction_ix - i;
				if (i1 < 0) i1 += m_directions_cnt;
				int i2 = i1 - 1;
				if (i2 < 0) i2 = m_directions_cnt - 1;

				prev_world_pos = last_world_pos;
				last_world_pos += m_direction_list[i1];

				//4.2.-LineRender
				if (root_transform != null) {
					world_pos = root_transform.TransformPoint(prev_world_pos);
					world_pos = world_pos + (linked_transform.position - root_transform.position); //to calculate the displacement between weapon mech and the mech
				} else {
					world_pos = linked_transform.TransformPoint(prev_world_pos);
				}
				if (i == 0) {
					prev_ray_pos = prev_world_pos;
				} else if (i % 3 == 0) {
					dir = prev_ray_pos - last_world_pos;
					prev_ray_pos = last_world_pos;
					float ray_dist = dir.magnitude;
					if (ray_dist > 0) {
						dir = dir / ray_dist;
						dir = linked_transform.TransformDirection(dir);

						if (Physics.Raycast(world_pos, dir, out hit_info, ray_dist, PlayerSpecialWeaponLightning.s_lighting_layer_mask)) {

							if (explosion_hit != null)
								explosion_hit.OnExplosion(hit_info.collider.transform.position);

							// The weapon type is set only around the synchronous SendMessage so
							// the receiver can attribute the hit. Damage is per second of contact.
							Stats.s_weapon_type = eSpecialWeaponType.SW_LASER_ARC;
							hit_info.collider.gameObject.SendMessage("OnDamage", damage * Time.deltaTime, SendMessageOptions.DontRequireReceiver);
							Stats.s_weapon_type = eSpecialWeaponType.SW_NONE;
						}
					}
				}
			}

			if (line_renderer != null) line_renderer.SetPosition(i, world_pos);
		}
	}
}
