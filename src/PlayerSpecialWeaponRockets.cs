/*
 * Fires one rocket spread. It spends one upgrade level (never below 0), sets the weapon flag,
 * enables the rockets object while starting SpreadCannonFire, and then disables the object and
 * clears the flag within the same call.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerSpecialWeaponRockets : PlayerSpecialWeapon
{
	public weapons special_weapon_rockets;

	public override void ActivateWeapon()
	{
		if (special_weapon_rockets)
		{
			PlatformUtils.LockFingerId();
			PlatformUtils.ClearDoubleTapTimer();
			upgrade = Mathf.Max(0, upgrade - 1);
			s_special_weapons_flags |= m_weapon_flag;
			special_weapon_rockets.gameObject.active = true;
			StartCoroutine_Auto(special_weapon_rockets.SpreadCannonFire());
			special_weapon_rockets.gameObject.active = false;
			s_special_weapons_flags &= ~m_weapon_flag;
			player_controller.s_instance.UpdateSpecialWeaponTextures();
		}
	}
}
