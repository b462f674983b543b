using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A gun: while shooting it fires a bullet from each cannon every fire_interval seconds (or, with
/// spread_cnt above 1, a salvo sweeping spread_angle), drawing the bullets from the shared pool of
/// its bullet prefab (BulletSet). Enemy attacks tune it with SetWeaponAttackParams; the player's
/// weapons switch it with EnableShooting.
/// </summary>
[Serializable]
public class weapons : MonoBehaviour
{
	public bullet bullet_prefab;
	public int bullets_cnt = 20;
	public Transform[] cannons;			// fire points; none means this object
	public float fire_interval = 0.5f;	// seconds between shots
	public bool shooting;
	public int spread_cnt;				// shots of one salvo
	public float spread_angle = 60f;	// degrees the salvo sweeps about the up axis
	public float spread_rot_time;		// seconds the sweep takes
	public float bomb_reload_time = 1f;
	public AudioSource sound_fire;

	private BulletsManager m_bullets_mng;
	private float m_fire_interval = -1f;
	private float m_fire_timer;
	private float m_start_delay;
	private float m_chain_delay_ratio;
	private float m_shoot_time_left;
	private float m_rotation;
	private float m_bullets_speed_ratio = 1f;
	private float m_bomb_ready_time;
	private bool m_spreading;

	public virtual void OnEnable()
	{
		m_start_delay = 0f;
		m_shoot_time_left = 0f;
		InitWeapon();
	}

	/// <summary>
	/// Starts the shot cycle again; a chain child keeps its share of the interval.
	/// </summary>
	public virtual void InitWeapon()
	{
		if (m_fire_interval < 0f)
			m_fire_interval = fire_interval;
		m_fire_timer = m_fire_interval * m_chain_delay_ratio;
		m_spreading = false;
	}

	public virtual void EnableShooting(bool _enable)
	{
		shooting = _enable;
	}

	/// <summary>
	/// Its carrier was destroyed (destroyable tells the whole object): a wreck does not shoot.
	/// </summary>
	public virtual void OnDestroyMy()
	{
		EnableShooting(false);
	}

	public virtual void OnEnableShooting()
	{
		EnableShooting(true);
	}

	public virtual void OnDisableShooting()
	{
		EnableShooting(false);
	}

	/// <summary>
	/// Seconds before the first shot.
	/// </summary>
	public virtual void SetShootDelay(float _shoot_delay)
	{
		m_start_delay = _shoot_delay;
	}

	/// <summary>
	/// Chain children fire one after another: child i of n waits i/n of the interval.
	/// </summary>
	public virtual void SetShootDelayForChain(float _delay_ratio)
	{
		m_chain_delay_ratio = _delay_ratio;
		InitWeapon();
	}

	public virtual void SetWeaponAttackParams(WeaponAttackParams _wap)
	{
		m_fire_interval = _wap.shoots_firerate != 0f ? _wap.shoots_firerate : fire_interval;
		// The wave shares the rotation spread out by each attacker's place in it.
		m_rotation = _wap.shoots_rotation + (_wap.shoots_delta - 0.5f) * _wap.shoots_rotation_spread;
		m_start_delay = _wap.shoots_delay;
		m_shoot_time_left = _wap.shoots_time;
		InitWeapon();
		EnableShooting(true);
	}

	public virtual void OnSetBulletsSpeedRatio(float _bullets_speed_ratio)
	{
		m_bullets_speed_ratio = _bullets_speed_ratio;
	}

	public virtual float GetBulletSpeed()
	{
		return bullet_prefab ? bullet_prefab.speed * m_bullets_speed_ratio : 0f;
	}

	/// <summary>
	/// A weapon set's cannons, named as WeaponsDef's fields, are moved to the plane's own points.
	/// </summary>
	public virtual void OnInitPrefabCannons(WeaponsDef _weapons_def)
	{
		if (!_weapons_def || cannons == null)
			return;
		for (int i = 0; i < cannons.Length; i++)
		{
			if (!cannons[i])
				continue;
			Transform t = null;
			switch (cannons[i].name)
			{
				case "cannon_left": t = _weapons_def.cannon_left; break;
				case "cannon_mid": t = _weapons_def.cannon_mid; break;
				case "cannon_right": t = _weapons_def.cannon_right; break;
				case "cannon_back_left": t = _weapons_def.cannon_back_left; break;
				case "cannon_back_mid": t = _weapons_def.cannon_back_mid; break;
				case "cannon_back_right": t = _weapons_def.cannon_back_right; break;
			}
			if (t)
				cannons[i] = t;
		}
	}

	public virtual bool IsBombReloading()
	{
		return Time.time < m_bomb_ready_time;
	}

	/// <summary>
	/// Drops a bomb along _rot unless the last one is still reloading.
	/// </summary>
	public virtual void OnBombFire(Quaternion _rot)
	{
		if (IsBombReloading())
			return;
		m_bomb_ready_time = Time.time + bomb_reload_time;
		Stats.StatsBombFired();
		FireCannons(_rot, true);
	}

	/// <summary>
	/// One round from every cannon, now.
	/// </summary>
	public virtual void OnCannonFire()
	{
		FireCannons(Quaternion.identity, false);
	}

	public virtual void Update()
	{
		if (Time.deltaTime == 0f)
			return;
		if (m_start_delay > 0f)
		{
			m_start_delay -= Time.deltaTime;
			return;
		}
		if (!shooting)
			return;
		if (m_shoot_time_left > 0f)
		{
			m_shoot_time_left -= Time.deltaTime;
			if (m_shoot_time_left <= 0f)
			{
				EnableShooting(false);
				return;
			}
		}
		m_fire_timer -= Time.deltaTime;
		if (m_fire_timer > 0f)
			return;
		m_fire_timer = Mathf.Max(0f, m_fire_timer + m_fire_interval);
		if (spread_cnt > 1)
		{
			if (!m_spreading)
				StartCoroutine(SpreadCannonFire());
		}
		else
			OnCannonFire();
	}

	/// <summary>
	/// A salvo of spread_cnt rounds sweeping spread_angle from one side to the other over
	/// spread_rot_time. It runs on without this object, as the rockets weapon starts it while
	/// the gun is only briefly active.
	/// </summary>
	public virtual IEnumerator SpreadCannonFire()
	{
		m_spreading = true;
		int cnt = Mathf.Max(1, spread_cnt);
		for (int i = 0; i < cnt; i++)
		{
			float angle = cnt == 1 ? 0f : spread_angle * (i / (cnt - 1f) - 0.5f);
			FireCannons(Quaternion.Euler(0f, angle, 0f), false);
			if (i + 1 < cnt && spread_rot_time > 0f)
				yield return new WaitForSeconds(spread_rot_time / (cnt - 1));
		}
		m_spreading = false;
	}

	protected virtual void FireCannons(Quaternion _rot, bool _absolute)
	{
		if (!m_bullets_mng)
			m_bullets_mng = BulletSet.GetBulletsManager(bullet_prefab, bullets_cnt);
		if (!m_bullets_mng)
			return;
		int cnt = cannons == null ? 0 : cannons.Length;
		for (int i = 0; i < Mathf.Max(1, cnt); i++)
		{
			Transform cannon = cnt == 0 ? transform : cannons[i];
			if (!cannon)
				continue;
			Quaternion rot = _absolute ? _rot : cannon.rotation * Quaternion.Euler(0f, m_rotation, 0f) * _rot;
			m_bullets_mng.EmitBullet(cannon, cannon.position, rot, m_bullets_speed_ratio);
		}
		if (sound_fire && AudioListener.volume > 0f)
		{
			sound_fire.Stop();
			sound_fire.Play();
		}
	}
}
