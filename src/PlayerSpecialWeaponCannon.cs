/*
 * Treats child objects as upgrade levels. Awake collects each child's weapons and
 * PlayerWeaponUpgradeInfo in hierarchy order, and only the child at index upgrade shoots while the
 * weapon's mask bit is set.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class PlayerSpecialWeaponCannon : PlayerSpecialWeapon
{
	public weapons[] weapons_list;

	public override void Awake()
	{
		// The base Awake runs first, so it sets the bit and prices against upgrade_info as
		// serialized, before the array is rebuilt below.
		base.Awake();

		weapons_list = new weapons[transform.childCount];
		upgrade_info = new PlayerWeaponUpgradeInfo[transform.childCount];
		
		int _i = 0;
		foreach(Transform child in transform)
		{	
			weapons_list[_i] = (weapons)child.gameObject.GetComponent(typeof(weapons));
			upgrade_info[_i] = (PlayerWeaponUpgradeInfo)child.gameObject.GetComponent(typeof(PlayerWeaponUpgradeInfo));
			_i++;
		}

		
		// One level per child: four children give levels 0 to 3.
		max_upgrade = weapons_list.Length - 1;
	}
	
	public override void InitWeapon() 
	{
	}
	
	public override void SidePlanesDestroyed() 
	{
		// Side-plane loss and return only switch the first level's weapon.
		if(weapons_list.Length > 0)
			weapons_list[0].EnableShooting(false);
	}

	public override void  SidePlanesActivated()
	{
		if(weapons_list.Length > 0)
			weapons_list[0].EnableShooting(true);
	}

	public override void ActivateWeapon() 
	{
		base.ActivateWeapon();
		// Requires upgrade from 0 to max_upgrade, because it indexes weapons_list directly.
		weapons_list[upgrade].EnableShooting(true);
	}

	public override void DeactivateWeapon() 
	{
		base.DeactivateWeapon();
		weapons_list[upgrade].EnableShooting(false);
	}

	public override void UpgradeWeapon(eBonusType _bonus_type)
	{
		if(_bonus_type == eBonusType.BONUS_WEAPON && upgrade < max_upgrade)
		{
			upgrade++;
			UpdateWeaponByUpgrade();
		}
	}
	
	public override void DowngradeWeaponOnDeath()
	{
		upgrade = Mathf.Max(0, upgrade - 1);
	}

	public override void UpdateWeaponByUpgrade()
	{
		for(int _i = 0; _i < weapons_list.Length; _i++)
			weapons_list[_i].EnableShooting(false);
		// Re-enables the new level only while active, so a pickup on an idle cannon changes level
		// without shooting.
		if(upgrade != -1 && upgrade <= max_upgrade && (PlayerSpecialWeapon.s_special_weapons_flags & m_weapon_flag) != 0)
			weapons_list[upgrade].EnableShooting(true);
	}
}
