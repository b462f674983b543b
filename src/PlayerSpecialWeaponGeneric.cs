/*
 * Runs a special weapon that shows the child upgrade matching the current level together with a
 * set of weapon objects. It can also swap those objects for a second attack set for a fixed time.
 * ActivateWeapon turns everything on. When attack_time is nonzero, ActivateWeaponTimed holds the
 * weapon for that long and then calls DeactivateWeapon, which hides every object and stops any
 * running second attack. m_attack_2_active is shared by ActivateAttack2, Attack2 and
 * DeactivateWeapon so that only one second attack runs at a time. Pickups whose type equals
 * bonus_type raise the level up to max_upgrade.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PlayerSpecialWeaponGeneric : PlayerSpecialWeapon
{
	public eBonusType bonus_type;

	public GameObject[] special_weapon_gos;

	public GameObject[] attack_2_weapon_gos;

	public bool attack_2_enabled;

	public float attack_2_time;

	private bool m_attack_2_active;

	public PlayerSpecialWeaponGeneric()
	{
		// No pickup raises the level until bonus_type is set, and the second attack lasts 7
		// seconds by default.
		bonus_type = eBonusType.BONUS_NONE;
		attack_2_time = 7f;
	}

	public static int PlayerWeaponNameComparer(PlayerWeaponUpgradeInfo trA, PlayerWeaponUpgradeInfo trB)
	{
		// Uses string CompareTo on GameObject names, which is not numeric, so "Upgrade10" sorts
		// before "Upgrade2".
		return trA.gameObject.name.CompareTo(trB.gameObject.name);
	}

	public override void Awake()
	{
		PlayerWeaponUpgradeInfo[] componentsInChildren = GetComponentsInChildren<PlayerWeaponUpgradeInfo>();
		List<PlayerWeaponUpgradeInfo> list = new List<PlayerWeaponUpgradeInfo>(componentsInChildren);
		// Sorting before base.Awake makes each array index follow name order; children named U0,
		// U1 and U2 become upgrade_info[0] to upgrade_info[2].
		list.Sort(PlayerWeaponNameComparer);
		upgrade_info = list.ToArray();
		base.Awake();
		if (upgrade_info != null && upgrade_info.get_length() != 0)
		{
			// Three upgrade children give a level cap of 2; with m_common_upgrade_info set, a
			// larger existing max_upgrade is kept.
			max_upgrade = m_common_upgrade_info ? Mathf.Max(max_upgrade, upgrade_info.get_length() - 1) : (upgrade_info.get_length() - 1);
		}
	}

	public override void InitWeapon()
	{
		for (int i = 0; i < upgrade_info.get_length(); i++)
		{
			upgrade_info[i].InitUpgrade();
		}
		m_attack_2_active = false;
	}

	public override bool HasAttack2()
	{
		return attack_2_enabled;
	}

	public override void ActivateWeapon()
	{
		base.ActivateWeapon();
		// Every upgrade is switched off first, so only the one from GetUpgradeInfo stays active.
		for (int i = 0; i < upgrade_info.get_length(); i++)
		{
			upgrade_info[i].DeactivateUpgrade();
		}
		PlayerWeaponUpgradeInfo upgradeInfo = GetUpgradeInfo();
		if (upgradeInfo)
		{
			upgradeInfo.ActivateUpgrade();
		}
		for (int j = 0; j < special_weapon_gos.get_length(); j++)
		{
			if (special_weapon_gos[j])
			{
				special_weapon_gos[j].SetActive(true);
			}
		}
		// With attack_time at zero, the weapon stays on until DeactivateWeapon is called from
		// elsewhere.
		if (attack_time != 0)
		{
			StartCoroutine_Auto(ActivateWeaponTimed());
		}
	}

	public override System.Collections.IEnumerator ActivateWeaponTimed()
	{
		// Without cannons, the main weapon is replaced by side weapon 2 for the duration and
		// restored afterward.
		if (!cannons_enabled)
		{
			player_controller.s_instance.GetActivePlaneModel().DeactivateMainWeapon();
			player_controller.s_instance.GetActivePlaneModel().ActivateSideWeapon2(true);
		}
		yield return new WaitForSeconds(attack_time);
		DeactivateWeapon();
		if (!cannons_enabled)
		{
			player_controller.s_instance.GetActivePlaneModel().ActivateMainWeapon();
		}
		player_controller.s_instance.UpdateSpecialWeaponTextures();
	}

	public override void DeactivateWeapon()
	{
		base.DeactivateWeapon();
		for (int i = 0; i < upgrade_info.get_length(); i++)
		{
			if (upgrade_info[i])
			{
				upgrade_info[i].DeactivateUpgrade();
			}
		}
		for (int j = 0; j < special_weapon_gos.get_length(); j++)
		{
			if (special_weapon_gos[j])
			{
				special_weapon_gos[j].SetActive(false);
			}
		}
		for (int k = 0; k < attack_2_weapon_gos.get_length(); k++)
		{
			if (attack_2_weapon_gos[k])
			{
				attack_2_weapon_gos[k].SetActive(false);
			}
		}
		// Stopping Attack2 mid-wait skips its own reset, so the flag is cleared here.
		StopCoroutine("Attack2");
		m_attack_2_active = false;
	}

	public override void ActivateAttack2()
	{
		if (attack_2_enabled && !m_attack_2_active)
		{
			// A non-side weapon pays one upgrade level; at level 0 nothing starts, and at level 2
			// it drops to 1 before the attack begins.
			if (!side_weapon)
			{
				if (upgrade < 1)
				{
					return;
				}
				upgrade--;
			}
			// Started by name so that DeactivateWeapon can stop it with StopCoroutine("Attack2").
			StartCoroutine("Attack2");
		}
	}

	public override System.Collections.IEnumerator Attack2()
	{
		m_attack_2_active = true;
		for (int i = 0; i < special_weapon_gos.get_length(); i++)
		{
			special_weapon_gos[i].SetActive(false);
		}
		for (int j = 0; j < attack_2_weapon_gos.get_length(); j++)
		{
			attack_2_weapon_gos[j].SetActive(true);
		}
		yield return new WaitForSeconds(attack_2_time);
		// The normal set is restored only if the weapon is still on; otherwise both sets stay
		// hidden.
		if (IsWeaponActive())
		{
			for (int k = 0; k < attack_2_weapon_gos.get_length(); k++)
			{
				attack_2_weapon_gos[k].SetActive(false);
			}
			for (int l = 0; l < special_weapon_gos.get_length(); l++)
			{
				special_weapon_gos[l].SetActive(true);
			}
		}
		m_attack_2_active = false;
	}

	public override float GetAttack2Time()
	{
		return attack_2_time;
	}

	public override bool IsAttack2Activable()
	{
		// Needs at least one upgrade level and no second attack already running.
		return upgrade > 0 && !m_attack_2_active;
	}

	public override bool IsAttack2Active()
	{
		return m_attack_2_active;
	}

	public override void UpgradeWeapon(eBonusType _bonus_type)
	{
		if (_bonus_type == bonus_type && upgrade < max_upgrade)
		{
			upgrade++;
			// While the tail-gunner flag is set, the level still rises but the visible upgrade is
			// not swapped.
			if ((s_special_weapons_flags & SW_FLAG_TAIL_GUNNER) == 0)
			{
				UpdateWeaponByUpgrade();
			}
		}
	}

	public override void UpdateWeaponByUpgrade()
	{
		for (int i = 0; i < upgrade_info.get_length(); i++)
		{
			upgrade_info[i].DeactivateUpgrade();
		}
		PlayerWeaponUpgradeInfo upgradeInfo = GetUpgradeInfo();
		if (upgradeInfo)
		{
			upgradeInfo.ActivateUpgrade();
		}
	}

	public override void SetBulletsSpeedRatio(float _bullets_speed_ratio)
	{
		base.SetBulletsSpeedRatio(_bullets_speed_ratio);
		for (int i = 0; i < special_weapon_gos.get_length(); i++)
		{
			// DontRequireReceiver lets children without an OnSetBulletsSpeedRatio handler ignore
			// the message.
			special_weapon_gos[i].BroadcastMessage("OnSetBulletsSpeedRatio", _bullets_speed_ratio, SendMessageOptions.DontRequireReceiver);
		}
	}
}
