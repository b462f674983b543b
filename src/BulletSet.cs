using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shared bullet pools: one BulletsManager per bullet prefab, made on first demand, so every
/// weapon firing the same bullet draws from one pool.
/// </summary>
public static class BulletSet
{
	[NonSerialized]
	private static Dictionary<bullet, BulletsManager> s_managers = new Dictionary<bullet, BulletsManager>();

	public static void ClearStaticData()
	{
		s_managers.Clear();
	}

	/// <summary>
	/// The pool of _bullet_prefab, holding at least _bullets_cnt copies.
	/// </summary>
	public static BulletsManager GetBulletsManager(bullet _bullet_prefab, int _bullets_cnt)
	{
		if (!_bullet_prefab)
			return null;
		BulletsManager mng;
		if (!s_managers.TryGetValue(_bullet_prefab, out mng) || !mng)
		{
			GameObject go = new GameObject("bullets_" + _bullet_prefab.name);
			mng = (BulletsManager)go.AddComponent(typeof(BulletsManager));
			mng.bullet_prefab = _bullet_prefab;
			s_managers[_bullet_prefab] = mng;
		}
		mng.CreateBullets(_bullets_cnt);
		return mng;
	}
}
