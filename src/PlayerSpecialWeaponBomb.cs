/*
 * Fires bombs from the upgrade_info entry for the current level. It skips the base activation, so
 * no ammo or mask bit changes. As a side weapon it fires bomb_weapons twice on secondary fire, and
 * it hides its own object while side planes are destroyed.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using Boo.Lang;

[System.Serializable]
public class PlayerSpecialWeaponBomb : PlayerSpecialWeapon
{
   	public weapons bomb_weapons;
	public GameObject[] special_weapon_gos;
	private weapons m_active_weapon;

    public override void InitWeapon()
    {
		for(int i = 0; i < special_weapon_gos.Length; i++)
			special_weapon_gos[i].SetActiveRecursively(false);
    }

	public override void SidePlanesDestroyed()
	{
		gameObject.SetActive(false);
	}

	public override void  SidePlanesActivated()
	{
		gameObject.SetActive(true);
	}

	public override IEnumerator OnSecondaryFire()
	{
		if(!bomb_weapons)
			yield break;
		if(!side_weapon)
			yield break;
		if(player_controller.s_instance.weapon_upgrade_side_planes == -1)
			yield break;
		yield return new WaitForSeconds(0.2f);
		bomb_weapons.OnCannonFire();
		yield return new WaitForSeconds(0.2f);
		bomb_weapons.OnCannonFire();		
	}
	
	public override void  ActivateWeapon()
	{
		// Out-of-range levels, including -1, fire nothing and keep the previous weapon for reload
		// checks.
		if(upgrade >= 0 && upgrade < upgrade_info.Length)
		{
			upgrade_info[upgrade].SendMessage("OnBombFire", Quaternion.identity);
			m_active_weapon = (weapons)upgrade_info[upgrade].GetComponent(typeof(weapons));
		}
	}

	public override bool IsWeaponReloading()
	{
		return m_active_weapon && m_active_weapon.IsBombReloading();
	}

	public override bool IsActivable()
	{
		// Gated only by level; ammo, exclusivity and active state are not checked.
		return upgrade >= 0;
	}
}
