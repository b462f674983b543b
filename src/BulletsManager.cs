using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// A pool of one bullet prefab. Emitted bullets join one list shared by every pool, which
/// UpdateInternalAll moves each frame (bullets have no Update of their own); a bullet leaves it
/// through DeactivateBullet with the index it was given, and its copy goes back to the pool.
/// </summary>
[Serializable]
public class BulletsManager : MonoBehaviour
{
	public bullet bullet_prefab;
	public int bullets_cnt = 20;

	private bullet[] m_bullets;
	private int m_next_ix;

	private const int MAX_ACTIVE_BULLETS = 512;
	[NonSerialized]
	private static bullet[] s_active_bullets = new bullet[MAX_ACTIVE_BULLETS];
	[NonSerialized]
	private static int s_active_bullets_cnt;

	public static void ClearStaticData()
	{
		for (int i = 0; i < MAX_ACTIVE_BULLETS; i++)
			s_active_bullets[i] = null;
		s_active_bullets_cnt = 0;
	}

	public virtual void Awake()
	{
		CreateBullets(bullets_cnt);
	}

	/// <summary>
	/// Grows the pool to _cnt copies, all inactive.
	/// </summary>
	public virtual void CreateBullets(int _cnt)
	{
		if (!bullet_prefab)
			return;
		int old_cnt = m_bullets == null ? 0 : m_bullets.Length;
		if (_cnt <= old_cnt)
			return;
		Array.Resize(ref m_bullets, _cnt);
		for (int i = old_cnt; i < _cnt; i++)
		{
			m_bullets[i] = (bullet)Object.Instantiate(bullet_prefab, Vector3.zero, Quaternion.identity);
			m_bullets[i].gameObject.SetActive(false);
		}
		bullets_cnt = _cnt;
	}

	public virtual bullet EmitBullet(Transform _sender_trans, Vector3 _pos, Quaternion _rot)
	{
		return EmitBullet(_sender_trans, _pos, _rot, 1f);
	}

	/// <summary>
	/// Fires the next free copy, its speed the prefab's times _speed_ratio. Returns null when the
	/// pool or the shared list is full.
	/// </summary>
	public virtual bullet EmitBullet(Transform _sender_trans, Vector3 _pos, Quaternion _rot, float _speed_ratio)
	{
		if (!_sender_trans || m_bullets == null)
			return null;
		for (int i = 0; i < m_bullets.Length; i++)
		{
			bullet b = m_bullets[m_next_ix];
			m_next_ix = (m_next_ix + 1) % m_bullets.Length;
			if (!b || b.gameObject.activeSelf)
				continue;
			// A copy switched off from outside may still hold its slot in the list.
			int ix = Array.IndexOf(s_active_bullets, b, 0, s_active_bullets_cnt);
			if (ix == -1)
			{
				if (s_active_bullets_cnt >= MAX_ACTIVE_BULLETS)
					return null;
				ix = s_active_bullets_cnt++;
				s_active_bullets[ix] = b;
			}
			b.speed = bullet_prefab.speed * _speed_ratio;
			b.EmitBullet(_sender_trans, _pos, _rot, ix);
			return b;
		}
		return null;
	}

	/// <summary>
	/// Takes slot _bullet_ix out of the list; the last entry moves into it.
	/// </summary>
	public static void DeactivateBullet(int _bullet_ix)
	{
		if (_bullet_ix < 0 || _bullet_ix >= s_active_bullets_cnt)
			return;
		int last = --s_active_bullets_cnt;
		if (_bullet_ix != last)
		{
			s_active_bullets[_bullet_ix] = s_active_bullets[last];
			if (s_active_bullets[_bullet_ix])
				s_active_bullets[_bullet_ix].SetBulletIx(_bullet_ix);
		}
		s_active_bullets[last] = null;
	}

	/// <summary>
	/// Moves every flying bullet one frame. A bullet that leaves the list during its update is
	/// replaced in its slot by the last one, which then moves in the same pass.
	/// </summary>
	public static void UpdateInternalAll()
	{
		int i = 0;
		while (i < s_active_bullets_cnt)
		{
			bullet b = s_active_bullets[i];
			if (!b)
			{
				DeactivateBullet(i);
				continue;
			}
			if (b.gameObject.activeInHierarchy)
				b.UpdateInternal();
			if (s_active_bullets[i] == b)
				i++;
		}
	}
}
