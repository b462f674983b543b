/*
 * Maps eWeaponSetType values to three WeaponSet objects assigned in the scene, through a static
 * instance. If no instance exists, GetWeaponSet first finds the object named 1_weapons and builds
 * the table from its WeaponSetList. ClearStaticData drops the instance, so the next lookup
 * searches again.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponSetList : MonoBehaviour
{
	[NonSerialized]
	public static WeaponSetList s_instance;

	public WeaponSet weapon_set_default;

	public WeaponSet weapon_set_big_plane;

	public WeaponSet weapon_set_tank;

	private WeaponSet[] m_weapon_set_list;

	public static void ClearStaticData()
	{
		s_instance = null;
	}

	public virtual void InitWeaponSetList()
	{
		s_instance = this;
		m_weapon_set_list = new WeaponSet[3];
		m_weapon_set_list[0] = weapon_set_default;
		m_weapon_set_list[1] = weapon_set_big_plane;
		m_weapon_set_list[2] = weapon_set_tank;
	}

	public static WeaponSet GetWeaponSet(eWeaponSetType _weapon_set_type)
	{
		// The lookup and table build happen only on first use or after ClearStaticData.
		if (!s_instance)
		{
			GameObject gameObject = GameObject.Find("1_weapons");
			if (gameObject)
			{
				s_instance = (WeaponSetList)gameObject.GetComponent(typeof(WeaponSetList));
				s_instance.InitWeaponSetList();
			}
			else
			{
				MonoBehaviour.print("FATAL ERROR, missing object 1_weapons");
				return null;
			}
		}
		// The table holds three sets, so WST_HELICOPTER and WST_MAX return null.
		if ((int)_weapon_set_type >= s_instance.m_weapon_set_list.Length)
		{
			return null;
		}
		return s_instance.m_weapon_set_list[(int)_weapon_set_type];
	}

	public virtual void Main()
	{
	}
}
