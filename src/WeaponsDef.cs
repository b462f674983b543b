/*
 * Defines the weapon set kinds and a component holding six cannon mount transforms: front and
 * back, each with left, middle and right. WeaponSet.InitWeapons broadcasts an instance of this
 * component to its weapons.
 */
using System;
using UnityEngine;

[Serializable]
public enum eWeaponSetType
{
	WST_DEFAULT,
	WST_BIG_PLANE,
	WST_TANK,
	WST_HELICOPTER,
	WST_MAX
}

[Serializable]
public class WeaponsDef : MonoBehaviour
{
	public eWeaponSetType weapon_set_type = eWeaponSetType.WST_DEFAULT;

	public Transform cannon_left;

	public Transform cannon_mid;

	public Transform cannon_right;

	public Transform cannon_back_left;

	public Transform cannon_back_mid;

	public Transform cannon_back_right;

	public virtual void Main()
	{
	}
}
