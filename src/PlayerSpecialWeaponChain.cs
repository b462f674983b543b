/*
 * Shows every special_weapon_gos object while the weapon is active or side planes exist. It hides
 * them at init, on deactivation and when side planes are destroyed.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class PlayerSpecialWeaponChain : PlayerSpecialWeapon
{
	public GameObject[] special_weapon_gos;
	
	public override void InitWeapon() 
	{
		for(int i = 0; i < special_weapon_gos.Length; i++)
			special_weapon_gos[i].SetActive(false);
	}

	public override void SidePlanesDestroyed()
	{
		for(int i = 0; i < special_weapon_gos.Length; i++)
			special_weapon_gos[i].SetActive(false);
	}

	public override void SidePlanesActivated()
	{
		for(int i = 0; i < special_weapon_gos.Length; i++)
			special_weapon_gos[i].SetActive(true);
	}

	public override void ActivateWeapon() 
	{
		// The base runs first. A side weapon returns from it without ammo or mask changes but
		// still shows the objects.
		base.ActivateWeapon();
		for(int i = 0; i < special_weapon_gos.Length; i++)
			special_weapon_gos[i].SetActive(true);
	}

	public override void DeactivateWeapon() 
	{
		base.DeactivateWeapon();
		for(int i = 0; i < special_weapon_gos.Length; i++)
			special_weapon_gos[i].SetActive(false);
	}
}
