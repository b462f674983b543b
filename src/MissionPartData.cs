/*
 * Per-part component holding tuning values, the player's best score and a three-star reward flag.
 * Tuning values go to and from the game-data service through Serialize and Deserialize, keyed by
 * MissionPart.GetIdentifier. Score and reward flag live in ObscuredPrefs under keys built from
 * GetMissionPartId. Missions finds these components under its GameObject, loads their state in
 * Awake and updates scores after play.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Boo.Lang.Runtime;
using VelvoNia.Helpers;
using VelvoNia.Objects;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MissionPartData : MonoBehaviour
{
    public MissionPart mission_part;

    public float enemy_health_min=1f;

    public float enemy_health_max=10f;

    public float enemy_attack_power_mp=1f;

    public PlayerPlaneType recommended_plane = PlayerPlaneType.PPT_CORSAIR;

    public int energy_cost=3;

    public int experience_gain=1;

    public int experience_gain_repeated;

    public BonusManagerInfo spawn_bonus;

    /// <summary>
    /// Best score. SetScore overwrites it unconditionally, so Missions.SaveMissionPartScore
    /// compares before setting.
    /// </summary>
    private int m_score;

    private bool m_reward_3_stars_claimed;

    public virtual void SaveState()
    {
        ObscuredPrefs.SetInt(RuntimeServices.op_Addition("score_mission_", GetMissionPartId()), m_score);
        // The bool is stored as 1 or 0, and ObscuredPrefs.Save then flushes both values at once.
        ObscuredPrefs.SetInt(RuntimeServices.op_Addition("m_reward_3_stars_claimed_", GetMissionPartId()), (!m_reward_3_stars_claimed) ? 0 : 1);
        ObscuredPrefs.Save();
    }

    public virtual void LoadState()
    {
        m_score = ObscuredPrefs.GetInt(RuntimeServices.op_Addition("score_mission_", GetMissionPartId()), m_score);
        // Only a stored 1 counts as claimed; a missing key reads as 0, which gives false.
        m_reward_3_stars_claimed = (ObscuredPrefs.GetInt(RuntimeServices.op_Addition("m_reward_3_stars_claimed_", GetMissionPartId()), 0) == 1) ? true : false;
    }

    public virtual void SetScore(int _score)
    {
        m_score = _score;
    }

    public virtual int GetScore()
    {
        return m_score;
    }

    public virtual string GetMissionPartId()
    {
        // This differs from GetIdentifier: BERLIN_2, 1, EASY gives "BERLIN_2_p1_dEASY", and the
        // prefs key becomes "score_mission_BERLIN_2_p1_dEASY".
        return RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(((Enum)mission_part.mission_id).ToString(), "_p"), mission_part.mission_part.ToString()), "_d"), ((Enum)mission_part.difficulty).ToString());
    }

    public virtual void Serialize(GameDataItem _game_data_item)
    {
        // Values is cast to Dictionary<string, object>, and the cast throws if it is another type.
        // The plane is stored by its enum name.
        _game_data_item.Key = mission_part.GetIdentifier();
        ((Dictionary<string, object>)_game_data_item.Values)["enemy_health_min"] = enemy_health_min;
        ((Dictionary<string, object>)_game_data_item.Values)["enemy_health_max"] = enemy_health_max;
        ((Dictionary<string, object>)_game_data_item.Values)["enemy_attack_power_mp"] = enemy_attack_power_mp;
        ((Dictionary<string, object>)_game_data_item.Values)["recommended_plane"] = ((Enum)recommended_plane).ToString();
        ((Dictionary<string, object>)_game_data_item.Values)["energy_cost"] = energy_cost;
        ((Dictionary<string, object>)_game_data_item.Values)["experience_gain"] = experience_gain;
        ((Dictionary<string, object>)_game_data_item.Values)["experience_gain_repeated"] = experience_gain_repeated;
        ((Dictionary<string, object>)_game_data_item.Values)["spawn_bonus"] = spawn_bonus.Serialize();
    }

    public virtual void Deserialize(GameDataItem _game_data_item)
    {
        // The first four keys are required. A missing key makes the Dictionary indexer throw
        // KeyNotFoundException out of this method.
        enemy_health_min = RuntimeServices.UnboxSingle(((Dictionary<string, object>)_game_data_item.Values)["enemy_health_min"]);
        enemy_health_max = RuntimeServices.UnboxSingle(((Dictionary<string, object>)_game_data_item.Values)["enemy_health_max"]);
        enemy_attack_power_mp = RuntimeServices.UnboxSingle(((Dictionary<string, object>)_game_data_item.Values)["enemy_attack_power_mp"]);
        recommended_plane = LanvoraJSON.parseEnum<PlayerPlaneType>((string)RuntimeServices.Coerce(((Dictionary<string, object>)_game_data_item.Values)["recommended_plane"], typeof(string)));
        // The remaining keys are optional. If one is missing or has the wrong type, that field and
        // the fields after it keep their current values.
        try
        {
            energy_cost = RuntimeServices.UnboxInt32(((Dictionary<string, object>)_game_data_item.Values)["energy_cost"]);
            experience_gain = RuntimeServices.UnboxInt32(((Dictionary<string, object>)_game_data_item.Values)["experience_gain"]);
            experience_gain_repeated = RuntimeServices.UnboxInt32(((Dictionary<string, object>)_game_data_item.Values)["experience_gain_repeated"]);
            spawn_bonus = BonusManagerInfo.Deserialize((string)RuntimeServices.Coerce(((Dictionary<string, object>)_game_data_item.Values)["spawn_bonus"], typeof(string)));
        }
        catch (Exception)
        {
        }
    }

    public virtual bool GetReward3StarsClaimed()
    {
        return m_reward_3_stars_claimed;
    }

    public virtual void ClaimReward3Stars()
    {
        m_reward_3_stars_claimed = true;
        // The flag is persisted before the single gem is granted.
        SaveState();
        PlayerInventory.AddGems(1);
    }
}
