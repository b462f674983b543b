/*
 * On each particle collision, plays the optional hit explosion at the struck object's position and
 * sends it OnDamage; objects without a receiver are ignored.
 */
using System;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class particle_damage_player : MonoBehaviour
{
	public GameObject particle_explosion;

	public explosion explosion_hit;

	public float damage;

	public virtual void OnParticleCollision(GameObject other)
	{
		if (explosion_hit)
		{
			explosion_hit.OnExplosion(other.transform.position);
		}
		other.SendMessage("OnDamage", this.damage, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void Main()
	{
	}
}
