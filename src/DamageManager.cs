using UnityEngine;

/// <summary>
/// The damage balance of the mission being started: the part's bounds on the enemies' health
/// multiplier (MissionPartData.enemy_health_min/max). Before Init no bound applies.
/// </summary>
public static class DamageManager
{
	public static float s_enemy_health_mp_min = 0f;
	public static float s_enemy_health_mp_max = float.MaxValue;

	/// <summary>
	/// Called as a game starts from the main menu, with the mission part chosen.
	/// </summary>
	public static void Init()
	{
		MissionPartData data = Missions.GetActiveMissionPartData();
		s_enemy_health_mp_min = data ? data.enemy_health_min : 0f;
		s_enemy_health_mp_max = data ? data.enemy_health_max : float.MaxValue;
	}

	public static float GetEnemyHealthMultiplyer(float _health_multiplyer)
	{
		return Mathf.Clamp(_health_multiplyer, s_enemy_health_mp_min, s_enemy_health_mp_max);
	}
}
