using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Kill and spawn counters. The level stats count the mission being played (globals.Awake starts
/// them afresh in each mission); the global stats are the totals kept in the prefs, to which
/// SaveGlobalStats adds a mission once.
/// </summary>
[Serializable]
public class Stats
{
	/// <summary>
	/// The special weapon dealing the damage now: weapons set it around their OnDamage calls and
	/// put SW_NONE (the guns) back after.
	/// </summary>
	[NonSerialized]
	public static eSpecialWeaponType s_weapon_type = eSpecialWeaponType.SW_NONE;

	[NonSerialized]
	private static Stats s_level_stats = new Stats();
	[NonSerialized]
	private static Stats s_global_stats = new Stats();

	private const int ENEMY_TYPES_CNT = 16;
	private const int WEAPON_TYPES_CNT = 65;	// the guns (SW_NONE) at 0, then each weapon's bit

	public ObscuredInt[] stats_killed = new ObscuredInt[ENEMY_TYPES_CNT];
	public int[] stats_spawned = new int[ENEMY_TYPES_CNT];
	public ObscuredInt[] weapon_kills = new ObscuredInt[WEAPON_TYPES_CNT];
	public int bombs_count;
	public int updates_rockets;
	public int updates_bombs;
	public int updates_turret;
	public int updates_lifes;
	public int updates_wingman1;

	private bool m_enemies_precalculated;
	private bool m_saved;

	public static Stats GetLevelStats()
	{
		return s_level_stats;
	}

	/// <summary>
	/// The totals as saved in the prefs.
	/// </summary>
	public static Stats GetGlobalStats()
	{
		for (int i = 0; i < ENEMY_TYPES_CNT; i++)
			s_global_stats.stats_killed[i] = ObscuredPrefs.GetInt("stats_killed_" + i, 0);
		for (int i = 0; i < WEAPON_TYPES_CNT; i++)
			s_global_stats.weapon_kills[i] = ObscuredPrefs.GetInt("stats_weapon_kills_" + i, 0);
		return s_global_stats;
	}

	public static void ResetLevelStats()
	{
		s_level_stats = new Stats();
	}

	/// <summary>
	/// Adds this mission's kills to the saved totals, once per mission.
	/// </summary>
	public static void SaveGlobalStats()
	{
		if (s_level_stats.m_saved)
			return;
		s_level_stats.m_saved = true;
		for (int i = 0; i < ENEMY_TYPES_CNT; i++)
			ObscuredPrefs.SetInt("stats_killed_" + i, ObscuredPrefs.GetInt("stats_killed_" + i, 0) + s_level_stats.stats_killed[i]);
		for (int i = 0; i < WEAPON_TYPES_CNT; i++)
			ObscuredPrefs.SetInt("stats_weapon_kills_" + i, ObscuredPrefs.GetInt("stats_weapon_kills_" + i, 0) + s_level_stats.weapon_kills[i]);
		PlayerPrefs.Save();
	}

	public static void StatsEnemyKilled(eEnemyType _enemy_type)
	{
		s_level_stats.stats_killed[(int)_enemy_type]++;
	}

	/// <summary>
	/// Counts an enemy that came into play; where the mission counted its enemies beforehand
	/// (StatsRecalcEnemies) they are already in.
	/// </summary>
	public static void StatsEnemySpawned(eEnemyType _enemy_type)
	{
		if (!s_level_stats.m_enemies_precalculated)
			s_level_stats.StatsEnemySpawnedInternal(_enemy_type);
	}

	/// <summary>
	/// A kill by the weapon in s_weapon_type.
	/// </summary>
	public static void StatsWeaponKill()
	{
		s_level_stats.weapon_kills[WeaponIx(s_weapon_type)]++;
	}

	public static void StatsBombFired()
	{
		s_level_stats.bombs_count++;
	}

	private static int WeaponIx(eSpecialWeaponType _weapon_type)
	{
		return _weapon_type == eSpecialWeaponType.SW_NONE ? 0 : ((int)_weapon_type & 63) + 1;
	}

	public virtual void StatsEnemySpawnedInternal(eEnemyType _enemy_type)
	{
		stats_spawned[(int)_enemy_type]++;
	}

	/// <summary>
	/// The mission's enemies are all counted: spawns during play add no more.
	/// </summary>
	public virtual void StatsRecalcEnemies()
	{
		m_enemies_precalculated = true;
	}

	/// <summary>
	/// Killed enemies per hundred counted, 0..100. A whole formation killed is counted as well
	/// (eEnemyType.FORMATION) but is no enemy of its own, so it is left out here.
	/// </summary>
	public virtual int GetKillPercentage()
	{
		int killed = 0;
		int spawned = 0;
		for (int i = 0; i < ENEMY_TYPES_CNT; i++)
		{
			if (i == (int)eEnemyType.FORMATION)
				continue;
			killed += stats_killed[i];
			spawned += stats_spawned[i];
		}
		return spawned == 0 ? 0 : Mathf.Clamp(killed * 100 / spawned, 0, 100);
	}
}
