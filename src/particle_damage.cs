/*
 * Damages the player when emitter particles come within the player's hit radius, testing squared
 * distance against the player's static position and radius each LateUpdate.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class particle_damage : MonoBehaviour
{
	public GameObject particle_explosion;

	public explosion explosion_hit;

	public float damage;

	private ParticleEmitter m_particle_emitter;

	public virtual void Awake()
	{
		explosion_hit = explosion.CreatePrefabInstance(explosion_hit);
		m_particle_emitter = particleEmitter;
		// The world-collider component is removed; hits are found by the distance test in
		// LateUpdate.
		UnityEngine.Object.Destroy(gameObject.GetComponent("WorldParticleCollider"));
	}

	public virtual void LateUpdate()
	{
		// A zero frame time, as when paused, skips the test.
		if (Time.deltaTime == 0)
		{
			return;
		}
		bool hit = false;
		Particle[] particles = m_particle_emitter.particles;
		// Once the emitter has no particles left, the object deactivates itself.
		if (Extensions.get_length(particles) == 0)
		{
			gameObject.active = false;
			return;
		}
		for (int i = 0; i < Extensions.get_length(particles); i++)
		{
			if ((player_controller.s_player_pos - particles[i].position).sqrMagnitude < player_controller.s_player_hit_radius_sq)
			{
				// Damage and the explosion apply once per frame however many particles hit. Every
				// hitting particle gets zero energy, and the array is written back only when
				// something hit.
				if (!hit)
				{
					hit = true;
					player_controller.s_instance.OnDamage(this.damage);
					if (explosion_hit)
					{
						explosion_hit.OnExplosion(player_controller.s_player_pos);
					}
				}
				particles[i].energy = 0;
			}
		}
		if (hit)
		{
			m_particle_emitter.particles = particles;
		}
	}

	public virtual void Main()
	{
	}
}
