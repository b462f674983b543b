using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An explosion that damages what stands in its sphere: a bomb's blast, a wreck's crash. The
/// sphere grows to radius over expand_time and each object in it takes damage once.
/// </summary>
[Serializable]
public class ExplosionVolumetric : MonoBehaviour
{
	/// <summary>
	/// The layers a blast reaches: those the player's weapons hit (9 and 12, as in
	/// WeaponLaser.collision_mask) and El_Volumetrics_only. A falling part landing on one of them
	/// explodes.
	/// </summary>
	[NonSerialized]
	public static int s_explosion_mask = (1 << 9) | (1 << 12) | (1 << (int)eLayer.El_Volumetrics_only);

	public float radius = 15f;
	public float damage = 10f;
	public float expand_time = 0.3f;
	public eSpecialWeaponType weapon_type = eSpecialWeaponType.SW_NONE;	// the weapon its kills count for
	public explosion explosion_effect;

	public virtual void Awake()
	{
		explosion_effect = explosion.CreatePrefabInstance(explosion_effect);
	}

	/// <summary>
	/// _receiver, the object hit, takes the damage even outside the mask.
	/// </summary>
	public virtual IEnumerator DoExplosionVolumetric(Vector3 _pos, GameObject _receiver)
	{
		if (explosion_effect)
			explosion_effect.OnExplosion(_pos);
		List<GameObject> damaged = new List<GameObject>();
		if (_receiver)
			Damage(_receiver, damaged);
		float time = 0f;
		while (true)
		{
			float r = expand_time > 0f ? radius * Mathf.Min(1f, time / expand_time) : radius;
			Collider[] colliders = Physics.OverlapSphere(_pos, r, s_explosion_mask);
			for (int i = 0; i < colliders.Length; i++)
				Damage(colliders[i].gameObject, damaged);
			if (time >= expand_time)
				yield break;
			yield return null;
			time += Time.deltaTime;
		}
	}

	/// <summary>
	/// A crash: the blast, and a scorch mark where the wreck, moving along _move_dir, meets
	/// _other.
	/// </summary>
	public virtual IEnumerator DoExplosionVolumetricWithDecal(Vector3 _pos, GameObject _other, Vector3 _move_dir)
	{
		RaycastHit hit;
		Vector3 dir = _move_dir.sqrMagnitude > 0.0001f ? _move_dir.normalized : -Vector3.up;
		if (_other && Physics.Raycast(_pos - dir * radius, dir, out hit, radius * 2f, 1 << (_other.layer & 31)))
			DecalSet.DecalCast(hit, damage);
		yield return StartCoroutine(DoExplosionVolumetric(_pos, _other));
	}

	private void Damage(GameObject _go, List<GameObject> _damaged)
	{
		if (!_go || _damaged.Contains(_go))
			return;
		_damaged.Add(_go);
		Stats.s_weapon_type = weapon_type;
		_go.SendMessage("OnDamage", damage, SendMessageOptions.DontRequireReceiver);
		Stats.s_weapon_type = eSpecialWeaponType.SW_NONE;
	}
}
