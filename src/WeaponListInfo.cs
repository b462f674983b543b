/*
 * Serializable pairing of a weapons reference with its enemy weapon type.
 */
using UnityEngine;

[System.Serializable]
public class WeaponListInfo {
	public weapons weapon;
	public EnemyWeaponType weapon_type = EnemyWeaponType.EWT_DEFAULT;
}
