/*
 * Provides the shared behaviour of a plane's special weapons. Each weapon turns its type into one
 * bit of a long, and static masks shared by all instances track which weapons are active,
 * exclusive, make the player invulnerable or give super damage. Awake must run first to set that
 * bit and find the common upgrade info; after that, ActivateWeapon and DeactivateWeapon set and
 * clear the bit, and IsActivable reads the masks to refuse a second exclusive weapon. The upgrade
 * level or inventory ammo picks the PlayerWeaponUpgradeInfo in use, entry prices are spread
 * between price_min and price_max, and the level is persisted through ObscuredPrefs.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using VelvoNia.Helpers;
using VelvoNia.Objects;

[System.Serializable]
public class PlayerSpecialWeapon : MonoBehaviour
{

	public eSpecialWeaponType weapon_type = eSpecialWeaponType.SW_TIMEWARP;
	public eWeaponSlotType slot_type = eWeaponSlotType.WST_ACTIVE;
	public eWeaponSlotInput input_type = eWeaponSlotInput.WSI_NONE;
	public UISprite gui_sprite;
	/// <summary>
	/// Index into upgrade_info for the current level. At -1, IsActivable and CanUpgrade return
	/// false and GetUpgradeInfo falls back to the common info.
	/// </summary>
	public int upgrade = -1;
	public int max_upgrade = 5;
	/// <summary>
	/// Unless SW_NONE, this is the inventory ammo type the weapon spends: one unit per
	/// ActivateWeapon, and IsActivable requires more than zero.
	/// </summary>
	public eSpecialWeaponType ammo = eSpecialWeaponType.SW_NONE;
	public bool super_damage;
	public bool player_invulnerable;
	public bool exclusive = true;
	public bool toggle;
	public float attack_time;
	public string input_name;
	public string game_state_name;
	public bool cannons_enabled = true;
	public string gui_name;
	public string gui_description;
	public PlayerWeaponUpgradeInfo[] upgrade_info;
	public int price_min;
	public int price_max;
	/// <summary>
	/// This weapon's bit in the static masks, set in Awake. It stays 0 for SW_NONE, so activation
	/// and deactivation leave the masks unchanged.
	/// </summary>
	[System.NonSerialized] public long m_weapon_flag;
	public bool side_weapon;
	protected PlayerWeaponUpgradeInfo m_common_upgrade_info;
	private UISprite m_ui_sprite;
	[System.NonSerialized] public static long SW_FLAG_TIMEWARP = 0x1L;
	[System.NonSerialized] public static long SW_FLAG_SHIELD = 0x8L;
	[System.NonSerialized] public static long SW_FLAG_TAIL_GUNNER = 0x1000000L;
	/// <summary>
	/// Bits of the weapons currently active. The invulnerable and super-damage masks below follow
	/// it through ActivateWeapon and DeactivateWeapon, while the exclusive mask gets each exclusive
	/// weapon's bit in Awake whether or not it is active.
	/// </summary>
	[System.NonSerialized] public static long s_special_weapons_flags;
	[System.NonSerialized] public static long s_exclusive_weapons_flags;
	[System.NonSerialized] public static long s_player_invulnerable_flags;
	[System.NonSerialized] public static long s_super_damage_flags;
	/// <summary>
	/// While true, activation spends no ammo, and GetUpgradeInfo shows the last entry for a plane
	/// that is not purchased.
	/// </summary>
	[System.NonSerialized] public static bool s_main_menu_preview;

	/// <summary>
	/// Resets only the shared masks. Instances keep m_weapon_flag, so exclusive bits return only
	/// when Awake runs again.
	/// </summary>
	public static void ClearStaticData()
	{
		s_special_weapons_flags = 0;
		s_exclusive_weapons_flags = 0;
		s_player_invulnerable_flags = 0;
		s_super_damage_flags = 0;
		s_main_menu_preview = false;
	}

	public virtual void Awake()
	{
		if(weapon_type != eSpecialWeaponType.SW_NONE)
		{
			// The enum's integer value picks the bit: for example, 3 gives 0x8. Masking with 63
			// keeps the shift inside a long, so 67 lands on the same bit as 3.
			m_weapon_flag = (long)(1L << ((int)weapon_type & 63));
			if(exclusive)
				s_exclusive_weapons_flags = s_exclusive_weapons_flags | m_weapon_flag;
		}

		m_common_upgrade_info = (PlayerWeaponUpgradeInfo)gameObject.GetComponent(typeof(PlayerWeaponUpgradeInfo));

		// Does nothing until both prices are positive; Deserialize calls it again with loaded
		// prices.
		RecalcUpgradePricesFromMinMax();
	}

	public virtual void  InitWeapon()
	{
	}

	public virtual void  SaveState()
	{
		if(weapon_type != eSpecialWeaponType.SW_NONE)
			ObscuredPrefs.SetInt(PlayerPlaneModel.s_save_state_name + (System.Enum)weapon_type + "_upgrade", upgrade);
	}

	public virtual void  LoadState()
	{
		if(weapon_type != eSpecialWeaponType.SW_NONE)
			upgrade = Mathf.Min(max_upgrade, ObscuredPrefs.GetInt(PlayerPlaneModel.s_save_state_name + (System.Enum)weapon_type + "_upgrade", upgrade));
	}

	public virtual void  ClearSavedState()
	{
		if(weapon_type != eSpecialWeaponType.SW_NONE)
			ObscuredPrefs.DeleteKey(PlayerPlaneModel.s_save_state_name + (System.Enum)weapon_type + "_upgrade");
	}

	public virtual void  ActivateWeapon()
	{
		// Side weapons return before spending ammo or setting a bit, so IsWeaponActive stays false
		// for them.
		if(side_weapon)
			return;

		if (input_type != eWeaponSlotInput.WSI_NONE)
		{
			PlatformUtils.LockFingerId();
			PlatformUtils.ClearDoubleTapTimer();
		}

		// Spends one unit per activation, except in the main menu preview.
		if(!s_main_menu_preview && UsingAmmo())
			AddAmmo(-1);

		s_special_weapons_flags = s_special_weapons_flags | m_weapon_flag;
		if(player_invulnerable)
			s_player_invulnerable_flags = s_player_invulnerable_flags | m_weapon_flag;
		if(super_damage)
			s_super_damage_flags = s_super_damage_flags | m_weapon_flag;

		player_controller.s_instance.UpdateSpecialWeaponTextures();
	}

	public virtual void  DeactivateWeapon()
	{
		if(side_weapon)
			return;
		// Clearing with the inverted bit leaves other active weapons untouched.
		s_special_weapons_flags = s_special_weapons_flags & ~m_weapon_flag;
		if(player_invulnerable)
			s_player_invulnerable_flags = s_player_invulnerable_flags & ~m_weapon_flag;
		if(super_damage)
			s_super_damage_flags = s_super_damage_flags & ~m_weapon_flag;
	}

	public virtual void  ActivateWeapon(bool _activate)
	{
		if(_activate)
			ActivateWeapon();
		else
			DeactivateWeapon();
	}

	public virtual void  SidePlanesDestroyed()
	{
	}

	public virtual void  SidePlanesActivated()
	{
	}

	public virtual IEnumerator OnSecondaryFire()
	{
		yield return null;
	}

	// Timed activation, second attack, lightning and shield runs: the weapons that have them
	// override these.
	public virtual IEnumerator ActivateWeaponTimed()
	{
		yield break;
	}

	public virtual IEnumerator Attack2()
	{
		yield break;
	}

	public virtual IEnumerator ActivateLightning()
	{
		yield break;
	}

	public virtual IEnumerator ActivateShield()
	{
		yield break;
	}

	// Side plane control, which PlayerPlaneModel passes to its first side_planes entry; only
	// PlayerSpecialWeaponSidePlanes acts on it.
	public virtual void  CollectUgradesFromSideWeapon(PlayerSpecialWeapon _side_weapon)
	{
	}

	public virtual void  ActivateSideWeapon1(bool _activate)
	{
	}

	public virtual void  ActivateSideWeapon2(bool _activate)
	{
	}

	public virtual void  DeactivateSideWeapons()
	{
	}

	public virtual void  UpdateSidePlanesPos(Vector3 _side_plane_left_pos, Vector3 _side_plane_right_pos)
	{
	}

	public virtual void  SetSidePlanesAnimatedTransform(Transform _animated_transform, bool _left_side)
	{
	}

	public virtual bool HasAttack2()
	{
		return false;
	}

	public virtual void  ActivateAttack2()
	{
	}

	public virtual bool IsAttack2Activable()
	{
		return false;
	}

	public virtual float GetAttack2Time()
	{					
		return 0;
	}

	public virtual bool IsAttack2Active()
	{			
		return false;
	}

	public virtual bool IsWeaponActive()
	{
		return (s_special_weapons_flags & m_weapon_flag) != 0;
	}

	public virtual bool IsActivable()
	{
		// Needs this weapon inactive, plus no exclusive weapon active unless this one is not
		// exclusive, plus upgrade of at least 0 and, for ammo weapons, ammo above 0. Example: an
		// exclusive weapon with upgrade 2 and 0 ammo is refused.
		return !IsWeaponActive() && ((s_special_weapons_flags & s_exclusive_weapons_flags) == 0 || !exclusive) &&
			(UsingAmmo() && GetAmmo() > 0 && upgrade >= 0 || !UsingAmmo() && upgrade >= 0);
	}

	public virtual void  UpdateGui()
	{
	}

	public virtual void  HideGui()
	{
	}

	public virtual void  UpgradeWeapon(eBonusType _bonus_type)
	{
	}

	public virtual void  DowngradeWeaponOnDeath()
	{
	}

	public virtual bool CanUpgrade()
	{
		// False at -1 and at the cap: with max_upgrade 5, upgrade 5 gives false and 4 gives true.
		bool result = upgrade != -1;
		if (result) {
			result = (upgrade < max_upgrade);
		}
		return result;
	}

	public virtual void  UpdateWeaponByUpgrade()
	{
	}

	public virtual void  SetSideWeapon(bool _is_side_weapon)
	{
		side_weapon = _is_side_weapon;
	}

	public virtual PlayerWeaponUpgradeInfo GetNextUpgradeInfo()
	{
		// If the next index is past the end, it returns the current info: upgrade 4 with five
		// entries asks for index 5 and gets GetUpgradeInfo instead.
		return ((upgrade + 1 < 0 || upgrade + 1 >= Extensions.get_length(upgrade_info)) ? GetUpgradeInfo() : upgrade_info[upgrade + 1]);
	}

	public virtual PlayerWeaponUpgradeInfo GetUpgradeInfo()
	{
		// In preview of an unpurchased plane, it shows the top entry. Otherwise it uses upgrade as
		// the index, or the common info when upgrade is -1 or past the end.
		return (s_main_menu_preview && !player_controller.s_instance.GetActivePlaneModel().IsPurchased() && upgrade_info != null && Extensions.get_length(upgrade_info) != 0 ? upgrade_info[Extensions.get_length(upgrade_info) - 1] : ((upgrade < 0 || upgrade >= Extensions.get_length(upgrade_info)) ? m_common_upgrade_info : upgrade_info[upgrade]));
	}

	public virtual bool IsWeaponReloading()
	{
		return false;
	}

	public virtual UISprite GetUISprite()
	{
		// Looks the sprite up once and caches it for later calls.
		if(!m_ui_sprite)
			m_ui_sprite = (UISprite)GetComponent(typeof(UISprite));
		return m_ui_sprite;
	}

	public virtual void SetBulletsSpeedRatio(float _bullets_speed_ratio)
	{
		if(GetUpgradeInfo())
			GetUpgradeInfo().SetBulletsSpeedRatio(_bullets_speed_ratio);
	}

	public virtual bool UsingAmmo()
	{
		return ammo != eSpecialWeaponType.SW_NONE;
	}

	public virtual int GetAmmo()
	{
		// With no PlayerInventory instance, ammo reads as 0, so ammo weapons are never activable;
		// writes below are dropped.
		return (PlayerInventory.s_instance ? PlayerInventory.s_instance.GetAmmo(ammo) : 0);
	}

	public virtual int GetMaxAmmo()
	{
		return (PlayerInventory.s_instance ? PlayerInventory.s_instance.GetMaxAmmo(ammo) : 0);
	}

	public virtual void  AddAmmo(int _add_ammo)
	{
		if(PlayerInventory.s_instance)
			PlayerInventory.s_instance.AddAmmo(ammo, _add_ammo);
	}

	public virtual void SetAmmo(int _ammo)
	{
		if(PlayerInventory.s_instance)
			PlayerInventory.s_instance.SetAmmo(ammo, _ammo);
	}

	public virtual int GetUpgradeOrAmmo()
	{
		// Gives the UI one counter: ammo for ammo weapons, the level for the rest.
		return (UsingAmmo() ? GetAmmo() : upgrade);
	}

	public virtual int GetMaxUpgradeOrAmmo()
	{
		return (UsingAmmo() ? GetMaxAmmo() : max_upgrade);
	}

	public virtual void  AddAmmoOrUpgrade(int _add_upgrade_or_ammo)
	{
		if(UsingAmmo())
			AddAmmo(_add_upgrade_or_ammo);
		else
			upgrade = Mathf.Clamp(upgrade + _add_upgrade_or_ammo, 0, max_upgrade);
	}

	public virtual GameDataItem Serialize()
	{
		try
		{
			GameDataItem data = new GameDataItem();
			// Only the two price fields are written, under the weapon type's name.
			data.Key = weapon_type.ToString();
			data.Values = new System.Collections.Generic.Dictionary<string, object>();
			((System.Collections.Generic.Dictionary<string, object>)data.Values)["price_min"] = price_min;
			((System.Collections.Generic.Dictionary<string, object>)data.Values)["price_max"] = price_max;
			return data;
		}
		catch (System.Exception ex)
		{
			Logger.LogException(ex);
			// Any failure is logged and yields null instead of a partial item.
			return null;
		}
	}

	public virtual void  Deserialize(GameDataItem _game_data_item)
	{
		try
		{
			// A missing key or wrong type throws and is logged. In that case price_min may already
			// be replaced, and prices are not recalculated.
			price_min = RuntimeServices.UnboxInt32(((System.Collections.Generic.Dictionary<string, object>)_game_data_item.Values)[ "price_min" ]);
			price_max = RuntimeServices.UnboxInt32(((System.Collections.Generic.Dictionary<string, object>)_game_data_item.Values)[ "price_max" ]);
			RecalcUpgradePricesFromMinMax();
		}
		catch (System.Exception ex)
		{
			Logger.LogException(ex);
		}
	}

	public virtual void  RecalcUpgradePricesFromMinMax()
	{
		// Both bounds must be positive, otherwise every existing price is kept.
		if(price_min <= 0 || price_max <= 0)
			return;
		if(m_common_upgrade_info)
			m_common_upgrade_info.SetPrice(price_min);
		int _price;
		for(int i = 0; i < upgrade_info.Length; i++)
		{
			if(Extensions.get_length(upgrade_info) > 1)
				_price = (int)Mathf.Lerp((float)price_min, (float)price_max, 1.0f * i / (Extensions.get_length(upgrade_info) - 1));
			else
				_price = price_min;
			// Integer division rounds down to hundreds, so 1050 becomes 1000 and 3025 becomes
			// 3000.
			_price = _price / 100 * 100;
			upgrade_info[i].SetPrice(_price);
		}
	}

	public static bool IsPlayerInvulnerable()
	{
		// True while any active weapon with player_invulnerable holds its bit.
		return s_player_invulnerable_flags != 0;
	}

	public static bool IsSuperDamage()
	{
		return s_super_damage_flags != 0;
	}

    public virtual void Main()
    {
    }
}
