using UnityEngine;

public enum LaserArc2MovementType {
	LINEAR,
	EXPONENTIAL
};

[System.Serializable]
public class WeaponLaserArc2 : MonoBehaviour {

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
	public LaserArc2MovementType movement_type = LaserArc2MovementType.LINEAR;

	// Use this for initialization
	public void Start() {
		explosion_hit = explosion.CreatePrefabInstance(explosion_hit);
		// Dividing by 350 makes the drift at the z 350 cut-off (1 + direction_weight.y) times the
		// base speed. This runs once per Start.
		direction_weight.y = direction_weight.y / 350.0f;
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

		//3.- Make last direction the first 
		m_direction_ix++;
		if (m_direction_ix >= m_directions_cnt) m_direction_ix = 0;
		// Unlike WeaponLaserArc, entries here are points in root_transform's local space, not
		// steps, so root_transform must be assigned.
		m_direction_list[m_direction_ix] = root_transform.InverseTransformPoint(linked_transform.position);

		m_player_prev_rel_pos = player_pos;


		//4.-Loop throw all vertex in direction_list and fill line_renderer
		RaycastHit hit_info;
		Vector3 dir;
		Vector3 last_world_pos = Vector3.zero;
		Vector3 prev_ray_pos = Vector3.zero;
		Vector3 world_pos = Vector3.zero;
		float dec = direction_weight.z * 200.0f * Time.deltaTime;
		float speed;
		if (movement_type == LaserArc2MovementType.LINEAR) {
			// In LINEAR mode the drift rate follows the newest point's x, so all points drift
			// toward that side.
			speed = m_direction_list[m_direction_ix].x * direction_weight.x * Time.deltaTime;
		} else {
			speed = direction_weight.x * Time.deltaTime;
		}
		float decay;
		for (int i = 0; i < m_directions_cnt; i++) {

			//4.1.-Sum up previouses directions, this works like a queue, 
			// first direction must be calculated with all other directions
			if (last_world_pos.z < 350) {
				int i1 = m_direction_ix - i;
				if (i1 < 0) i1 += m_directions_cnt;
				int i2 = i1 - 1;
				if (i2 < 0) i2 = m_directions_cnt - 1;
				last_world_pos = m_direction_list[i1];

				// The vertex is drawn where the point was before this frame's advance.
				world_pos = root_transform.TransformPoint(last_world_pos);

				// Every point moves forward by dec each frame and drifts sideways, and the drift
				// grows with z through direction_weight.y.
				m_direction_list[i1].z += dec; //direction decay declination straight 
				decay = (1.0f + direction_weight.y * m_direction_list[i1].z) * speed; //Add decay linear

				// EXPONENTIAL scales x by (1 + decay) each frame while LINEAR adds decay. The
				// clamp keeps x within ±1000.
				m_direction_list[i1].x += (movement_type != LaserArc2MovementType.LINEAR) ? m_direction_list[i1].x * decay : decay;
				m_direction_list[i1].x = Mathf.Clamp(m_direction_list[i1].x, -1000.0f, 1000.0f);


				//4.2.-LineRender
				if (i == 0) {
					prev_ray_pos = world_pos;
				} else if (i % 5 == 0) {

					dir = world_pos - prev_ray_pos;

					float ray_dist = dir.magnitude;
					if (ray_dist > 0) {
						dir = dir / ray_dist;
						if (Physics.Raycast(prev_ray_pos, dir, out hit_info, ray_dist, PlayerSpecialWeaponLightning.s_lighting_layer_mask)) {

							if (explosion_hit != null)
								explosion_hit.OnExplosion(hit_info.collider.transform.position);

							Stats.s_weapon_type = eSpecialWeaponType.SW_LASER_MULTI;
							hit_info.collider.gameObject.SendMessage("OnDamage", damage * Time.deltaTime, SendMessageOptions.DontRequireReceiver);
							Stats.s_weapon_type = eSpecialWeaponType.SW_NONE;
						}
					}

					prev_ray_pos = world_pos;
				}
			}

			line_renderer.SetPosition(i, world_pos);
		}
	}

}
