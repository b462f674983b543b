/*
 * On each particle collision, sends OnDamage with its damage to the struck object, with the
 * freezer weapon type set in Stats only during that call.
 */
using System;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class particle_damage_SwFreezer : MonoBehaviour
{
	public float damage;

	public virtual void OnParticleCollision(GameObject other)
	{
		Stats.s_weapon_type = eSpecialWeaponType.SW_FREEZER;
		other.SendMessage("OnDamage", this.damage, SendMessageOptions.DontRequireReceiver);
		Stats.s_weapon_type = eSpecialWeaponType.SW_NONE;
	}

	public virtual void Main()
	{
	}
}
