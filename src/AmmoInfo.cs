/*
 * Tracks ammo for one special weapon and stores it in ObscuredPrefs under a key made of the
 * save-state prefix, weapon type and "_ammo".
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class AmmoInfo
{
	public eSpecialWeaponType weapon_type = eSpecialWeaponType.SW_NONE;
	public int ammo;
	public int max_ammo = 10;
	
	public virtual void SaveState()
	{
		ObscuredPrefs.SetInt(PlayerPlaneModel.s_save_state_name + weapon_type + "_ammo", ammo);
	}
	
	public virtual void LoadState()
	{
		// A missing key keeps the current ammo.
		ammo = ObscuredPrefs.GetInt(PlayerPlaneModel.s_save_state_name + weapon_type + "_ammo", ammo);
	}
	
	public virtual void ClearSavedState()
	{
		ObscuredPrefs.DeleteKey(PlayerPlaneModel.s_save_state_name + weapon_type + "_ammo");
	}
}
