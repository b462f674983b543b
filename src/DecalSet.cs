using System;
using UnityEngine;

/// <summary>
/// The level's hit marks, one DecalInfo per layer and type.
/// </summary>
[Serializable]
public class DecalSet : MonoBehaviour
{
	[NonSerialized]
	public static DecalSet s_instance;

	public DecalInfo[] decals;

	public static void ClearStaticData()
	{
		s_instance = null;
	}

	public virtual void Awake()
	{
		s_instance = this;
		if (decals == null)
			return;
		for (int i = 0; i < decals.Length; i++)
			decals[i].hit_explosion = explosion.CreatePrefabInstance(decals[i].hit_explosion);
	}

	public virtual DecalInfo GetDecalInfo(int _layer, eDecalType _decal_type)
	{
		if (decals == null)
			return null;
		for (int i = 0; i < decals.Length; i++)
			if (decals[i] != null && decals[i].layer == _layer && decals[i].decal_type == _decal_type)
				return decals[i];
		return null;
	}

	/// <summary>
	/// A hit of _damage at _hit: the hit layer's effect plays along the surface normal and a mark
	/// is left.
	/// </summary>
	public static void DecalCast(RaycastHit _hit, float _damage)
	{
		if (!s_instance || !_hit.collider)
			return;
		DecalInfo info = s_instance.GetDecalInfo(_hit.collider.gameObject.layer, eDecalType.DECAL_NORMAL);
		if (info == null || _damage < info.min_damage)
			return;
		if (info.hit_explosion)
			info.hit_explosion.OnExplosion(_hit.point, Quaternion.LookRotation(_hit.normal));
		info.PlaceDecal(_hit.point, _hit.normal);
	}
}
