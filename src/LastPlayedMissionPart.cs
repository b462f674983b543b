/*
 * Persists one mission-part record (id, part, difficulty) through ObscuredPrefs under keys ending
 * in a per-instance suffix, so several records can coexist. Missions keeps three of these records.
 */
using Boo.Lang.Runtime;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

[Serializable]
public class LastPlayedMissionPart : MissionPart
{
    /// <summary>
    /// Key suffix. Instances with the same suffix read and write the same three keys.
    /// </summary>
    public string suffix = "arcade";

    public LastPlayedMissionPart(string _suffix)
    {
        suffix = _suffix;
    }

    public override void SaveState()
    {
        base.SaveState();
        ObscuredPrefs.SetInt(RuntimeServices.op_Addition("last_played_mission_id_", suffix), (int)mission_id);
        ObscuredPrefs.SetInt(RuntimeServices.op_Addition("last_played_mission_part_", suffix), mission_part);
        ObscuredPrefs.SetInt(RuntimeServices.op_Addition("last_played_mission_difficulty_", suffix), (int)difficulty);
    }

    public override void LoadState()
    {
        base.LoadState();
        // A missing key falls back to the field's current value, so callers must set defaults
        // before calling LoadState.
        mission_id = (MissionId)ObscuredPrefs.GetInt(RuntimeServices.op_Addition("last_played_mission_id_", suffix), (int)mission_id);
        mission_part = ObscuredPrefs.GetInt(RuntimeServices.op_Addition("last_played_mission_part_", suffix), mission_part);
        difficulty = (eDifficulty)ObscuredPrefs.GetInt(RuntimeServices.op_Addition("last_played_mission_difficulty_", suffix), (int)difficulty);
    }
}
