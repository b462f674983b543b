using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The health of an enemy, a turret or any object that can be shot. Damage (OnDamage) takes its
/// health and breaks its falling parts off; at zero it is destroyed once: OnDestroyMy goes to the
/// object and everything under it (the controller scores, explodes and falls; turrets and turret
/// parts go with it), the kill is counted for the weapon in Stats.s_weapon_type, and the attack
/// that spawned it hears of it (SpawnedDestroyed, OnPathDestroy). No damage is taken while
/// invulnerable (OnSetInvulnerable) or in the undestroyable time the attack gave it.
/// </summary>
[Serializable]
public class destroyable : MonoBehaviour
{
	public float health = 10f;
	public bool is_plane;
	public float physic_torque_max = 5f;	// the spin a wreck gets when it turns physical
	public FallingPartRoots falling_part_roots;
	public ExplosionSet explosion_set;	// played on destruction where no ai_controller_spline plays its own
	public float enter_effect_time = 1f;	// seconds an appear effect keeps it undestroyable

	private float m_health;
	private bool m_alive = true;
	private bool m_invulnerable;
	private float m_undestroyable_end_time;
	private attack_spline m_spawner;
	private ai_controller_spline m_ai_controller;
	private EnemyInfo m_enemy_info;

	public virtual void Awake()
	{
		m_health = health;
		m_ai_controller = (ai_controller_spline)GetComponent(typeof(ai_controller_spline));
		m_enemy_info = (EnemyInfo)transform.root.GetComponent(typeof(EnemyInfo));
		InitFallingParts();
	}

	/// <summary>
	/// Run on the enemy prefab before its copies are made, when the controller's explosion set
	/// is known.
	/// </summary>
	public virtual void PrefabInit()
	{
		InitFallingParts();
	}

	private void InitFallingParts()
	{
		if (falling_part_roots)
			falling_part_roots.Init(this, GetExplosionSet());
	}

	private ExplosionSet GetExplosionSet()
	{
		return m_ai_controller && m_ai_controller.explosion_set ? m_ai_controller.explosion_set : explosion_set;
	}

	public virtual void OnSpawn()
	{
		m_alive = true;
		m_health = health;
		m_undestroyable_end_time = 0f;
		m_spawner = null;
	}

	public virtual void SetSpawner(attack_spline _spawner)
	{
		m_spawner = _spawner;
	}

	public virtual void PlayEnterEffect(eAppearEffect _enter_effect)
	{
		m_undestroyable_end_time = Mathf.Max(m_undestroyable_end_time, Time.time + enter_effect_time);
	}

	/// <summary>
	/// The attack's health multiplier, within the bounds of the mission part.
	/// </summary>
	public virtual void SetHealthMultiplyer(float _health_multiplyer)
	{
		m_health = health * DamageManager.GetEnemyHealthMultiplyer(_health_multiplyer);
	}

	public virtual void SetUndestroyableTimeFromAttack(float _undestroyable_time)
	{
		m_undestroyable_end_time = Time.time + _undestroyable_time;
	}

	public virtual void OnSetInvulnerable()
	{
		m_invulnerable = true;
	}

	public virtual void OnSetVulnerable()
	{
		m_invulnerable = false;
	}

	public virtual void OnDamage(float _damage)
	{
		if (!m_alive || m_invulnerable || Time.time < m_undestroyable_end_time)
			return;
		m_health -= _damage;
		if (m_health > 0f)
		{
			if (falling_part_roots)
				falling_part_roots.OnDamageFallingParts(GetSpeedVector(), FallingDamageType.FDT_DAMAGE);
		}
		else
			DestroyMy();
	}

	/// <summary>
	/// Destroyed whatever its health and protection (destroyed_counter2).
	/// </summary>
	public virtual void OnForcedDestroy()
	{
		if (m_alive)
			DestroyMy();
	}

	protected virtual void DestroyMy()
	{
		m_alive = false;
		m_health = 0f;
		if (m_spawner && gameObject.layer != 10)
			Stats.StatsWeaponKill();
		// Every plane_fall_down_freq-th plane that may fall (FFT_AUTO) falls instead of exploding.
		if (m_ai_controller && is_plane && m_ai_controller.GetFallFrequencyType() == eFallFrequencyType.FFT_AUTO && --globals.s_plane_fall_down_cnt <= 0)
		{
			globals.s_plane_fall_down_cnt = globals.s_plane_fall_down_freq;
			m_ai_controller.SetDelayedDestroy();
		}
		if (falling_part_roots)
			falling_part_roots.OnDamageFallingParts(GetSpeedVector(), FallingDamageType.FDT_DESTROY);
		if (!m_ai_controller && explosion_set)
			explosion_set.PlayExplosion(gameObject, null, Stats.s_weapon_type);
		gameObject.BroadcastMessage("OnDestroyMy", SendMessageOptions.DontRequireReceiver);
		if (m_spawner)
		{
			attack_spline spawner = m_spawner;
			m_spawner = null;
			spawner.SpawnedDestroyed(gameObject);
			spawner.OnPathDestroy();
		}
	}

	/// <summary>
	/// The wreck hit the ground: the parts that break on impact come off.
	/// </summary>
	public virtual void OnGroundExplosion()
	{
		if (falling_part_roots)
			falling_part_roots.OnDamageFallingParts(GetSpeedVector(), FallingDamageType.FDT_GROUND_EXPLOSION);
	}

	/// <summary>
	/// More parts break off a falling wreck.
	/// </summary>
	public virtual void OnDestroyFallingParts()
	{
		if (falling_part_roots)
			falling_part_roots.OnDamageFallingParts(GetSpeedVector(), FallingDamageType.FDT_DESTROY);
	}

	/// <summary>
	/// A vehicle thrown by a crash becomes a physics body: it keeps its speed, is kicked up by
	/// the fall-down force and spins by up to physic_torque_max. The kick is given after the
	/// next physics step, once the body takes part.
	/// </summary>
	public virtual IEnumerator MakePhysical()
	{
		Rigidbody rb = rigidbody;
		if (!rb)
			rb = (Rigidbody)gameObject.AddComponent(typeof(Rigidbody));
		rb.isKinematic = false;
		rb.useGravity = true;
		rb.interpolation = RigidbodyInterpolation.Interpolate;
		Vector3 speed = GetSpeedVector();
		yield return new WaitForFixedUpdate();
		if (!rb)
			yield break;
		rb.AddForce(speed + globals.s_plane_fall_down_force_vector, ForceMode.VelocityChange);
		rb.AddRelativeTorque(Random.insideUnitSphere * physic_torque_max, ForceMode.VelocityChange);
	}

	private Vector3 GetSpeedVector()
	{
		if (m_enemy_info && m_enemy_info.m_spline_controller)
			return m_enemy_info.m_spline_controller.GetSpeedVector();
		return rigidbody ? rigidbody.velocity : Vector3.zero;
	}
}
