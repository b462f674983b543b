/*
 * Value object naming one mission part by mission id, part number and difficulty, with setters,
 * field-by-field equality and a string identifier. PrepareForLoading publishes it to the global
 * mission state, moves the unlock marker forward if needed and flushes prefs. SaveState and
 * LoadState are empty here, so only subclasses persist anything.
 */
using Boo.Lang.Runtime;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

[Serializable]
public class MissionPart
{
    public MissionId mission_id = MissionId.BERLIN_2;

    public int mission_part=1;

    public eDifficulty difficulty;

    public MissionPart()
    {
    }

    public MissionPart(MissionId _mission_id, int _mission_part, int _difficulty)
    {
        mission_id = _mission_id;
        mission_part = _mission_part;
        difficulty = (eDifficulty)_difficulty;
    }

    public virtual void SetMissionPart(MissionId _mission_id, int _mission_part, eDifficulty _difficulty)
    {
        mission_id = _mission_id;
        mission_part = _mission_part;
        difficulty = _difficulty;
    }

    public virtual void SetMissionPart(MissionPart _mission_part)
    {
        SetMissionPart(_mission_part.mission_id, _mission_part.mission_part, _mission_part.difficulty);
    }

    /// <summary>
    /// All three fields must match, and each later check runs only while the earlier ones matched.
    /// </summary>
    public virtual bool IsEqualTo(MissionId _mission_id, int _mission_part, int _difficulty)
    {
        bool equal = mission_id == _mission_id;
        if (equal)
        {
            equal = (mission_part == _mission_part);
        }
        if (equal)
        {
            equal = ((int)difficulty == _difficulty);
        }
        return equal;
    }

    public virtual bool IsEqualTo(MissionPart _mission_part)
    {
        return IsEqualTo(_mission_part.mission_id, _mission_part.mission_part, (int)_mission_part.difficulty);
    }

    public virtual void PrepareForLoading()
    {
        Missions.s_mission_id = mission_id;
        Missions.s_mission_part = mission_part;
        globals.s_difficulty = (int)difficulty;
        // If this part sorts after the unlock marker, the marker moves forward to it and is saved
        // at once.
        if (!Missions.IsMissionPartUnlocked(mission_id, mission_part, (int)difficulty))
        {
            Missions.s_unlocked_arcade.SetMissionPart(mission_id, mission_part, difficulty);
            Missions.s_unlocked_arcade.SaveState();
        }
        Missions.SaveLastPlayedMissionPart();
        // Flushes all the prefs written above to storage.
        ObscuredPrefs.Save();
    }

    public virtual void SaveState()
    {
    }

    public virtual void LoadState()
    {
    }

    /// <summary>
    /// Joins the enum names and part number with underscores: BERLIN_2, 1, EASY gives
    /// "BERLIN_2_1_EASY". This string is the game-data key.
    /// </summary>
    public virtual string GetIdentifier()
    {
        return RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(((Enum)mission_id).ToString(), "_"), mission_part.ToString()), "_"), ((Enum)difficulty).ToString());
    }
}
