/*
 * Draws discharge beams from one point to nearby enemies and damages them every frame. Start emits
 * a fixed pool of max_target_cnt particles once. Each LateUpdate re-queries targets within
 * max_range, stretches one particle toward each target, hides the rest, applies damage scaled by
 * frame time and writes the particle array back to the emitter.
 */
using UnityEngine;

[System.Serializable]
public class WeaponDischarge : MonoBehaviour {
	public GameObject particle_discharge = null;
	public int max_target_cnt = 10;
	public float max_range = 50.0f;
	public float damage = 1.0f;
	public destroyable destroyable_ptr;
	public float damage_delay = 1.0f;
	public bool target_player_height = false;
	public bool damage_projected = false;
	public Transform linked_transform = null;
	public explosion explosion_hit = null;
	private ParticleRenderer m_particle_renderer;
	private Particle[] m_particles;
	private Transform m_transform;
	private ParticleEmitter m_particle_emitter;
	private float m_inv_particle_size = 1.0f;
	// target list
	private float m_damage_timer = 1.0f;
	private Transform[] m_targets_list;
	private int m_targets_cnt = 0;
	[System.NonSerialized]
	private static Ray s_bullet_ray = new Ray();
	[System.NonSerialized]
	private static RaycastHit s_raycast_hit = new RaycastHit();

	// -------------------------------------------------------------------
	public void Awake() {
		m_transform = transform;
		m_particle_emitter = particleEmitter;
		m_particle_renderer = gameObject.GetComponent("ParticleRenderer") as ParticleRenderer;
		m_inv_particle_size = m_particle_emitter.maxSize == 0 ? 1.0f : 1.0f / m_particle_emitter.maxSize;
		// target list
		m_targets_list = new Transform[max_target_cnt];
	}
	// -------------------------------------------------------------------
	public void Start() {
		explosion_hit = explosion.CreatePrefabInstance(explosion_hit);
		// Particles are emitted once, one per possible target, and are re-posed in LateUpdate
		// rather than re-emitted.
		m_particle_emitter.Emit(max_target_cnt);
		m_particle_renderer.lengthScale = max_range * 0.1f;
		m_particles = m_particle_emitter.particles;
		m_damage_timer = damage_delay;
	}
	// ---------------------------------------------------------------------------
	public void OnEnableShooting() {
		enabled = true;
	}
	// ---------------------------------------------------------------------------
	public void OnDisableShooting() {
		enabled = false;
	}
	// -------------------------------------------------------------------
	public void LateUpdate() {
		// Follows linked_transform when set, else the player; the enemy query then fills
		// m_targets_list and returns how many entries are valid.
		m_transform.position = linked_transform ? linked_transform.position : player_controller.s_player_transform.position;
		// query targets
		m_targets_cnt = globals.s_instance.GetEnemiesInRange(eActiveEnemyType.AET_ENEMY_ALL, m_transform, m_targets_list, max_range);
		// update particles
		if (m_particles == null) return;
		// Particle work waits until Start has fetched m_particles; with no targets the renderer is
		// hidden and the particles are left untouched.
		if (m_targets_cnt == 0) m_particle_renderer.enabled = false;
		else {
			m_particle_renderer.enabled = true;
			Vector3 pos = m_transform.position;
			for (int ii = 0 ; ii < m_particles.Length ; ++ii) {
				if (ii < m_targets_cnt) {
					// dir points from the target back to this object; the 0.01 scale gives the
					// particle a direction while it barely moves.
					Vector3 dir = (pos - m_targets_list[ii].position).normalized;
					m_particles[ii].position = pos;
					m_particles[ii].velocity = dir * 0.01f;
					// Size is the distance measured in tenths of max_range, the same factor used
					// for lengthScale: at max_range 50, a target 25 away gives size 5.
					m_particles[ii].size = (pos - m_targets_list[ii].position).magnitude / (max_range * 0.1f);
					// Energy cycles from 0 to 1 every half second.
					m_particles[ii].energy = Mathf.Repeat(2.0f * Time.time, 1.0f);
					// damage
					Stats.s_weapon_type = eSpecialWeaponType.SW_DISCHARGE;
					// Damage is a per-second rate times frame time; the static weapon type is set
					// only around this SendMessage so the receiver can attribute the hit.
					m_targets_list[ii].SendMessage("OnDamage", damage * Time.deltaTime, SendMessageOptions.DontRequireReceiver);
					Stats.s_weapon_type = eSpecialWeaponType.SW_NONE;
					// explosion
					if (explosion_hit)
						explosion_hit.OnExplosion(m_targets_list[ii].position);
				}
				else {
					// Particles without a target get size 0 so they are not seen.
					m_particles[ii].size = 0;
				}
			}
			// The particles property hands out an array that must be assigned back for the edits
			// to apply.
			m_particle_emitter.particles = m_particles;
		}
	}
}
