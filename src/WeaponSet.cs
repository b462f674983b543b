/*
 * Holds a list of weapons. InitWeapons reparents each assigned weapon under the given transform
 * and broadcasts OnInitPrefabCannons with the WeaponsDef to that weapon and its children, skipping
 * empty entries.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponSet : MonoBehaviour
{
	public WeaponListInfo[] weapons_list;

	public virtual void InitWeapons(WeaponsDef _weapons_def, Transform _parent_trans)
	{
		if (weapons_list == null)
		{
			return;
		}
		for (int i = 0; i < weapons_list.Length; i++)
		{
			if (weapons_list[i].weapon)
			{
				weapons_list[i].weapon.transform.parent = _parent_trans;
				weapons_list[i].weapon.BroadcastMessage("OnInitPrefabCannons", _weapons_def, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public virtual void Main()
	{
	}

	public WeaponSet()
	{
	}
}
