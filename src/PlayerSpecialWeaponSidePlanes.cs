/*
 * Drives a pair of escort planes as a special weapon, with an optional timed second attack.
 * Upgrade levels come from the upgrade-info components under the left plane's weapon_1 and are
 * copied to that weapon on activation and upgrade. Activation and deactivation show or hide both
 * planes and their extra objects. The second attack can cost one upgrade level and only sets a
 * flag for attack_2_time seconds, which DeactivateWeapon cancels by stopping the coroutine by
 * name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Object = UnityEngine.Object;

[Serializable]
public class PlayerSpecialWeaponSidePlanes : PlayerSpecialWeapon
{
	/// <summary>
	/// The side plane left.
	/// </summary>
	public SidePlane side_plane_left;
	
	/// <summary>
	/// The side plane right.
	/// </summary>
	public SidePlane side_plane_right;
	/// <summary>
	/// special_weapon_gos are enabled on activation, and attack_2_weapon_gos are disabled on
	/// deactivation.
	/// </summary>
	public GameObject[] special_weapon_gos;
	public GameObject[] attack_2_weapon_gos;
	public bool attack_2_enabled;
	public float attack_2_time;
	/// <summary>
	/// True while the Attack2 coroutine is waiting, and it blocks a second start.
	/// </summary>
	private bool m_attack_2_active;
	
	public PlayerSpecialWeaponSidePlanes() => attack_2_time = 7.0f;

    public override void Awake()
    {
        // Upgrades are collected before base.Awake runs, so upgrade_info and max_upgrade are
        // already set by then.
        if (side_plane_left && side_plane_left.weapon_1)
            CollectUgradesFromSideWeapon(side_plane_left.weapon_1);

        base.Awake();
    }

    public override void CollectUgradesFromSideWeapon(PlayerSpecialWeapon _side_weapon)
    {
        PlayerWeaponUpgradeInfo[] infoArray = _side_weapon.gameObject.GetComponentsInChildren<PlayerWeaponUpgradeInfo>();
        var list = new List<PlayerWeaponUpgradeInfo>(infoArray);

        list.Sort(PlayerSpecialWeaponGeneric.PlayerWeaponNameComparer);

        upgrade_info = list.ToArray();

        // An empty list leaves max_upgrade as it was; with 4 infos it becomes 3, so levels run 0
        // to 3.
        if (upgrade_info != null && upgrade_info.Length > 0)
            max_upgrade = upgrade_info.Length - 1;

        _side_weapon.upgrade = upgrade;
    }
	
	public override void InitWeapon()
    {
        m_attack_2_active = false;
    }
	
	public override bool HasAttack2() => attack_2_enabled;

    public override void ActivateWeapon()
    {
        // A negative upgrade level takes the deactivate path instead.
        if (upgrade < 0)
            DeactivateWeapon();
        else
        {
            base.ActivateWeapon();
            
            if (side_plane_left && side_plane_left.weapon_1)
                side_plane_left.weapon_1.upgrade = upgrade;

            if (side_plane_left)
                side_plane_left.ActivateSidePlane(true);

            if (side_plane_right)
                side_plane_right.ActivateSidePlane(true);

            for (int ix = 0; ix < special_weapon_gos.Length; ix++)
                special_weapon_gos[ix].SetActive(true);
        }
    }
	
	public override void ActivateSideWeapon1(bool _activate)
    {
        if (side_plane_left)
            side_plane_left.ActivateWeapon1(_activate);
    }
	
	public override void ActivateSideWeapon2(bool _activate)
    {
        if (side_plane_left)
            side_plane_left.ActivateWeapon2(_activate);
    }
	
	public override void DeactivateSideWeapons()
    {
        if (side_plane_left)
            side_plane_left.DeactivateWeapons();
    }
	
	public override void DeactivateWeapon()
    {
        base.DeactivateWeapon();
        
        if (side_plane_left)
            side_plane_left.ActivateSidePlane(false);

        if (side_plane_right)
            side_plane_right.ActivateSidePlane(false);

        for (int ix = 0; ix < attack_2_weapon_gos.Length; ix++)
            attack_2_weapon_gos[ix].SetActive(false);

        StopCoroutine("Attack2");
        m_attack_2_active = false;
    }

    public override void ActivateAttack2()
    {
        if (!attack_2_enabled)
            return;

        if (m_attack_2_active)
            return;

        // Unless this is a side weapon, attack 2 costs one upgrade level and needs at least 1:
        // upgrade 2 becomes 1, and upgrade 0 is refused.
        if (!side_weapon)
        {
            if (upgrade < 1)
                return;

            upgrade--;
        }
        
        // Started by name so that StopCoroutine("Attack2") in DeactivateWeapon can cancel it
        // before it clears the flag itself.
        StartCoroutine("Attack2");
    }

    public override IEnumerator Attack2()
    {
        m_attack_2_active = true;
        yield return new WaitForSeconds(attack_2_time);

        m_attack_2_active = false;
    }

    public override float GetAttack2Time() => attack_2_time;

    /// <summary>
    /// Mirrors the cost check in ActivateAttack2, which skips that check for side weapons and also
    /// requires attack_2_enabled.
    /// </summary>
    public override bool IsAttack2Activable() => upgrade > 0 && !m_attack_2_active;

    public override bool IsAttack2Active() => m_attack_2_active;
	
	public override bool IsActivable()
    {
        // Activable only when this weapon's bit is clear in the shared static flags, when no
        // exclusive weapon is running or this one is not exclusive, and when the upgrade is not
        // negative.
        return (s_special_weapons_flags & m_weapon_flag) == 0 && ((s_special_weapons_flags & s_exclusive_weapons_flags) == 0 || !exclusive) && upgrade >= 0;
    }

    public override void UpdateWeaponByUpgrade()
    {
        if (side_plane_left && side_plane_left.weapon_1)
        {
            side_plane_left.weapon_1.upgrade = upgrade;
            side_plane_left.weapon_1.UpdateWeaponByUpgrade();
        }
    }

    public override void UpdateSidePlanesPos(Vector3 _side_plane_left_pos, Vector3 _side_plane_right_pos)
    {
        // Only planes whose GameObject is active are moved.
        if (side_plane_left && side_plane_left.gameObject.active)
            side_plane_left.UpdateInternal(_side_plane_left_pos);

        if (side_plane_right && side_plane_right.gameObject.active)
            side_plane_right.UpdateInternal(_side_plane_right_pos);
    }

    public override void SetSidePlanesAnimatedTransform(Transform _animated_transform, bool _left_side)
    {
        if (_left_side)
        {
            if (side_plane_left && side_plane_left.gameObject.active)
                side_plane_left.SetAnimatedTransform(_animated_transform);
        }
        else if (side_plane_right && side_plane_right.gameObject.active)
            side_plane_right.SetAnimatedTransform(_animated_transform);
    }

    public override void SetBulletsSpeedRatio(float _bullets_speed_ratio)
    {
        // Only the left plane receives the ratio, matching the other methods that drive only the
        // left plane's weapons.
        base.SetBulletsSpeedRatio(_bullets_speed_ratio);
        
        if (side_plane_left)
            side_plane_left.SetBulletsSpeedRatio(_bullets_speed_ratio);
    }
}
