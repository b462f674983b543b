/*
 * Applies its damage to the player instance on every particle collision, whatever object was
 * struck.
 */
using System;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class particle_damage_FlameThrower : MonoBehaviour
{
	public float damage;

	public virtual void OnParticleCollision(GameObject other)
	{
		player_controller.s_instance.OnDamage(this.damage);
	}

	public virtual void Main()
	{
	}
}
