/*
 * Each frame, casts a ray along every particle's path and treats each hit as an impact. On a hit
 * it may kill the particle, fires the explosion instance two units above the point, places a
 * decal, moves the volumetric explosion there and sends OnDamage to the hit object. Awake prepares
 * the explosion instance, mask and emitter once, and LateUpdate does the per-frame work. The
 * static fields let other code read the last hit point and the volumetric explosion.
 */
using System;
using UnityEngine;

[Serializable]
public class particle_damage_raycast : MonoBehaviour
{
	[NonSerialized]
	public static ExplosionVolumetric s_explosion_volumetric;

	[NonSerialized]
	public static RaycastHit s_last_raycast_hit;

	public explosion explosion_hit;

	public float damage;

	public LayerMask collides_with;

	public bool stop_on_hit = true;

	public ExplosionVolumetric explosion_volumetric;

	private ParticleEmitter m_particle_emitter;

	private int m_collision_mask = 335544833;

	private Transform m_explosion_voluemtric_trans;

	public virtual void Awake()
	{
		explosion_hit = explosion.CreatePrefabInstance(explosion_hit);
		// The inspector mask replaces the default value here, so the raycasts use the inspector
		// mask.
		m_collision_mask = collides_with.value;
		m_particle_emitter = particleEmitter;
		// Removes the built-in particle collider by name, so collision is handled only by the
		// raycasts in LateUpdate.
		UnityEngine.Object.Destroy(gameObject.GetComponent("WorldParticleCollider"));
		if (explosion_volumetric)
		{
			m_explosion_voluemtric_trans = explosion_volumetric.transform;
			s_explosion_volumetric = explosion_volumetric;
		}
	}

	public virtual void LateUpdate()
	{
		// Skipped while time is paused, because a zero delta would give zero-length rays.
		if (Time.deltaTime != 0f)
		{
			bool particles_stopped = false;
			Particle[] particles = m_particle_emitter.particles;
			RaycastHit hitInfo = default(RaycastHit);
			// Reset every frame, so a zero point means no particle hit anything this frame.
			s_last_raycast_hit.point = Vector3.zero;
			for (int i = 0; i < particles.Length; i++)
			{
				// Ray length is the distance the particle travels this frame. For example, a speed
				// of 50 at a deltaTime of 0.02 checks 1 unit ahead.
				if (Physics.Raycast(particles[i].position, particles[i].velocity.normalized, out hitInfo, (particles[i].velocity * Time.deltaTime).magnitude, m_collision_mask))
				{
					if (stop_on_hit)
					{
						particles[i].energy = 0f;
						particles_stopped = true;
					}
					if (explosion_hit)
					{
						explosion_hit.OnExplosion(hitInfo.point + new Vector3(0f, 2f, 0f));
					}
					DecalSet.DecalCast(hitInfo, damage);
					s_last_raycast_hit.point = hitInfo.point;
					if (m_explosion_voluemtric_trans)
					{
						m_explosion_voluemtric_trans.position = hitInfo.point;
					}
					// The weapon type is set only for the duration of the OnDamage message and is
					// cleared straight after.
					Stats.s_weapon_type = eSpecialWeaponType.SW_TAIL_GUNNER;
					hitInfo.collider.gameObject.SendMessage("OnDamage", damage, SendMessageOptions.DontRequireReceiver);
					Stats.s_weapon_type = eSpecialWeaponType.SW_NONE;
				}
			}

			// Writing the array back is what applies the zeroed energies, and it is skipped when
			// no particle was stopped.
			if (particles_stopped)
			{
				m_particle_emitter.particles = particles;
			}
		}
	}
}
