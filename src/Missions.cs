/*
 * Central static registry for missions. In Awake the first instance survives scene loads, gathers
 * active MissionPartData components, sorts them by GameObject name and loads their saved state.
 * That sorted order drives unlocking: a part is unlocked when its index is at or below the unlock
 * marker's index. Start then requests game data, and ApplyGameData either uploads the local tuning
 * values or overwrites them with server values. Static fields hold the selected mission and part
 * and three persisted LastPlayedMissionPart records, which the load and save helpers read and
 * write.
 */
using Boo.Lang.Runtime;
using CodeStage.AntiCheat.ObscuredTypes;
using VelvoNia.Helpers;
using VelvoNia.Objects;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

using Array = System.Array;
using UnityRuntimeServices = UnityScript.Lang.UnityRuntimeServices;

[Serializable]
public class Missions : MonoBehaviour
{
    /// <summary>
    /// Inspector switch. When set, ApplyGameData uploads local values instead of applying server
    /// values.
    /// </summary>
    public bool UploadData;

    [NonSerialized]
    public static int s_demo_last_mission_ix = 7;

    [NonSerialized]
    public static MissionId s_mission_id = MissionId.BERLIN_2;

    [NonSerialized]
    public static int s_mission_part=1;

    /// <summary>
    /// Unlock marker stored under the "unlocked2" suffix, for example in the key
    /// "last_played_mission_id_unlocked2".
    /// </summary>
    [NonSerialized]
    public static LastPlayedMissionPart s_unlocked_arcade = new LastPlayedMissionPart("unlocked2");

    /// <summary>
    /// Last-played record for each mode, under the suffixes "arcade" and "survival".
    /// SaveLastPlayedMissionPart writes both.
    /// </summary>
    [NonSerialized]
    public static LastPlayedMissionPart s_last_played_arcade = new LastPlayedMissionPart("arcade");

    [NonSerialized]
    public static LastPlayedMissionPart s_last_played_survival = new LastPlayedMissionPart("survival");

    /// <summary>
    /// Active MissionPartData components in name order, set in Awake. The field is null until then,
    /// and the lookup helpers check for that.
    /// </summary>
    [NonSerialized]
    public static MissionPartData[] s_mission_part_list;

    [NonSerialized]
    public static int s_survival_mission_energy_cost=2;

    /// <summary>
    /// Entry order matters: an entry's index picks its scene build index in LoadMissionByID and its
    /// rank in GetMissionOrder. The survival entry reuses the japan_1 loading screen.
    /// </summary>
    [NonSerialized]
    public static MissionInfo[] s_mission_info_list = new MissionInfo[] { new MissionInfo("Berlin 2", "Rain", "berlin_2", "berlin_2", MissionId.BERLIN_2, "AirAttack_2_Berlin_2-3"), new MissionInfo("Berlin 4", "City", "berlin_4", "berlin_4", MissionId.BERLIN_4, "AirAttack_2_Berlin_4-4_b17_mission"), new MissionInfo("Berlin 3", "Night", "berlin_3", "berlin_3", MissionId.BERLIN_3, "AirAttack_2_Berlin_3-3"), new MissionInfo("Berlin 1", "Ufo", "berlin_1", "berlin_1", MissionId.BERLIN_1, "AirAttack_2_Berlin_1-3"), new MissionInfo("Alps 1", "Tower", "alps_1", "alps_1", MissionId.ALPS_1, "AirAttack_2_Alps_1-2"), new MissionInfo("Alps 2", "Crater", "alps_2", "alps_2", MissionId.ALPS_2, "AirAttack_2_Alps_2-2"), new MissionInfo("Normandy 1", "D-Day", "normandy_1", "normandy_1", MissionId.NORMANDY_1, "AirAttack_2_Normandy_1_3"), new MissionInfo("Normandy 2", "Lighthouse", "normandy_2", "normandy_2", MissionId.NORMANDY_2, "AirAttack_2_Normandy_2_3"), new MissionInfo("Japan 1", "Robots", "japan_1", "japan_1", MissionId.JAPAN_1, "AirAttack_2_Japan_1_3"), new MissionInfo("Japan S", "Survival Test", "japan_s1", "japan_1", MissionId.SURVIVAL_JAPAN_1, "AirAttack_2_Japan_survival") };

    [NonSerialized]
    public static bool s_played_first_mission;

    [NonSerialized]
    public static bool s_played_tutorial;

    [NonSerialized]
    public static Missions s_instance;

    public virtual void Awake()
    {
        // A second Missions object destroys its GameObject, so only the first instance and its
        // part list stay in use.
        if (s_instance)
        {
            UnityEngine.Object.Destroy(((Component)this).gameObject);
        }
        else
        {
            s_instance = this;
            UnityEngine.Object.DontDestroyOnLoad(((Component)this).gameObject);
            // Passing false leaves out inactive children, so disabled parts take no place in the
            // order.
            s_mission_part_list = ((Component)this).gameObject.GetComponentsInChildren<MissionPartData>(false);
            if (s_mission_part_list != null)
            {
                List<MissionPartData> val = new List<MissionPartData>(s_mission_part_list);
                val.Sort(MissionsOrderComparer);
                s_mission_part_list = val.ToArray();
                val = null;
                for (int i = 0; i < Extensions.get_length(s_mission_part_list); i++)
                {
                    s_mission_part_list[i].LoadState();
                }
                // LoadState must run first so that the sum uses the stored scores.
                CalcArcadeScoreSum();
            }
        }
    }

    public virtual IEnumerator Start()
    {
        // Start finishes at once through the empty enumerator, while the coroutine started here
        // keeps running.
        UpdateFromGameData(false);
        return UnityRuntimeServices.EmptyEnumerator;
    }

    public virtual void UpdateFromGameData(bool _force_reload_from_server)
    {
        // Passes ApplyGameData as the callback of the game-data version check, with the force flag
        // passed through unchanged.
        StartCoroutine(GameDataWrapper.CheckVersionAndUpdateCR(_force_reload_from_server, ApplyGameData));
    }

    public static int MissionsOrderComparer(MissionPartData trA, MissionPartData trB)
    {
        // Culture-sensitive comparison of GameObject names, so "Part_10" sorts before "Part_2".
        // Numbered names sort numerically only when the numbers have equal width.
        return ((UnityEngine.Object)((Component)trA).gameObject).name.CompareTo(((UnityEngine.Object)((Component)trB).gameObject).name);
    }

    public static MissionInfo GetMissionInfo(MissionId _mission_id)
    {
        // Linear scan that returns the first match, or null for an unknown id.
        for (int i = 0; i < Extensions.get_length(s_mission_info_list); i++)
        {
            if (s_mission_info_list[i].mission_id == _mission_id)
            {
                return s_mission_info_list[i];
            }
        }
        return null;
    }

    public static string GetMissionName(int _mission_ix)
    {
        // Index 0 gives "Berlin 2 - Rain". An index outside the table throws.
        return RuntimeServices.op_Addition(RuntimeServices.op_Addition(s_mission_info_list[_mission_ix].mission_name, " - "), s_mission_info_list[_mission_ix].mission_name_2);
    }

    public static MissionId GetMissionID(int _mission_ix)
    {
        return s_mission_info_list[_mission_ix].mission_id;
    }

    public static void LoadPreparedMission()
    {
        // Loads the scene for the mission chosen earlier, always with a loading screen.
        LoadMissionByID(s_mission_id);
    }

    public static void LoadMissionByID(MissionId _mission_id)
    {
        LoadMissionByID(_mission_id, true);
    }

    public static void LoadMissionByID(MissionId _mission_id, bool _has_loading_screen)
    {
        for (int i = 0; i < Extensions.get_length(s_mission_info_list); i++)
        {
            if (s_mission_info_list[i].mission_id == _mission_id)
            {
                // Each mission owns two consecutive build indices. If the first mission level were
                // 5, entry 3 would load index 11 with a loading screen or 12 without one. An
                // unknown id loads nothing.
                int level_ix = i * 2 + globals.s_first_mission_level_ix;
                globals.LoadLevelMy(level_ix + ((!_has_loading_screen) ? 1 : 0), _has_loading_screen);
                break;
            }
        }
    }

    public static int GetMissionOrder(MissionId _mission_id, int _mission_part)
    {
        for (int i = 0; i < Extensions.get_length(s_mission_info_list); i++)
        {
            if (s_mission_info_list[i].mission_id == _mission_id)
            {
                // Ten slots per mission: entry 2, part 3 gives 23, so orders stay distinct only
                // while parts stay below 10. An unknown id gives 0.
                return i * 10 + _mission_part;
            }
        }
        return 0;
    }

    public static void LoadMission(MissionId _mission_id, int _mission_part, eDifficulty _difficulty, eGameMode _game_mode)
    {
        // The plane choice goes to plain PlayerPrefs, not ObscuredPrefs.
        PlayerPrefs.SetInt("last_selected_plane", player_controller.s_plane_model_ix);
        gui_airplane.Deactivate();
        // All selection state is set before LoadMissionByID starts the scene load.
        globals.s_game_mode = (int)_game_mode;
        s_mission_part = _mission_part;
        globals.s_difficulty = (int)_difficulty;
        s_mission_id = _mission_id;
        LoadMissionByID(_mission_id);
    }

    public static void LoadMainMenu()
    {
        LoadMainMenu(true);
    }

    public static void LoadMainMenu(bool _with_empty_scene)
    {
        if (_with_empty_scene)
        {
            // PlatformUtils.RennetixVersion selects the alternate menu scene. This branch goes
            // through GuiEmptyScene first.
            GuiEmptyScene.LoadEmptySceneThenLevel((!PlatformUtils.RennetixVersion) ? "AA2_Menu2_V01" : "AA2_Menu_China");
        }
        else
        {
            Application.LoadLevel((!PlatformUtils.RennetixVersion) ? "AA2_Menu2_V01" : "AA2_Menu_China");
        }
    }

    public static bool IsMainMenuLoaded()
    {
        // Case-insensitive substring test on the current scene name, so any scene whose name
        // contains "menu" counts as the main menu.
        return Application.loadedLevelName.ToLower().IndexOf("menu") != -1;
    }

    public static void SaveLastPlayedMissionPart()
    {
        // Only the record for the current mode is updated, but both records are saved.
        if (globals.IsArcade())
        {
            s_last_played_arcade.SetMissionPart(s_mission_id, s_mission_part, globals.GetDifficultyModulo());
        }
        else
        {
            s_last_played_survival.SetMissionPart(s_mission_id, s_mission_part, globals.GetDifficultyModulo());
        }
        s_last_played_arcade.SaveState();
        s_last_played_survival.SaveState();
    }

    public static void LoadLastPlayedMissionPart()
    {
        s_last_played_arcade.LoadState();
        // Survival and unlock records get defaults before LoadState, because LoadState falls back
        // to the current field values when a key is absent. The arcade record falls back to
        // whatever it holds at this point.
        s_last_played_survival.mission_id = MissionId.SURVIVAL_JAPAN_1;
        s_last_played_survival.mission_part = 1;
        s_last_played_survival.difficulty = eDifficulty.EASY;
        s_last_played_survival.LoadState();
        s_unlocked_arcade.mission_id = MissionId.BERLIN_2;
        s_unlocked_arcade.mission_part = 1;
        s_unlocked_arcade.difficulty = eDifficulty.EASY;
        s_unlocked_arcade.LoadState();
    }

    public static int GetUnlockedMissionPartIx()
    {
        return GetMissionPartIx(s_unlocked_arcade.mission_id, s_unlocked_arcade.mission_part, (int)s_unlocked_arcade.difficulty);
    }

    public static bool IsMissionPartUnlocked(MissionId _mission_id, int _mission_part, int _difficulty)
    {
        // A part is unlocked when its sorted index is at or below the marker's. A part missing
        // from the list gets -1 and so counts as unlocked. If the marker itself is missing, its -1
        // makes every listed part locked.
        return (GetUnlockedMissionPartIx() < GetMissionPartIx(_mission_id, _mission_part, _difficulty)) ? false : true;
    }

    public static int GetMissionPartIx(MissionId _mission_id, int _mission_part, int _difficulty)
    {
        // Returns the position in the name-sorted list, or -1 if the list is null or has no match.
        if (s_mission_part_list != null)
        {
            for (int v = 0; v < Extensions.get_length(s_mission_part_list); v++ )
            {
                if (s_mission_part_list[v].mission_part.IsEqualTo(_mission_id, _mission_part, _difficulty))
                {
                    return v;
                }
            }
        }
        return -1;
    }

    public static MissionPartData GetMissionPartData(MissionId _mission_id, int _mission_part, int _difficulty)
    {
        if (s_mission_part_list != null)
        {
            for (int v = 0; v < Extensions.get_length(s_mission_part_list); v++)
            {
                if (s_mission_part_list[v].mission_part.IsEqualTo(_mission_id, _mission_part, _difficulty))
                {
                    return s_mission_part_list[v];
                }
            }
        }
        return null;
    }

    public static MissionPartData GetActiveMissionPartData()
    {
        return GetMissionPartData(s_mission_id, s_mission_part, globals.s_difficulty);
    }

    public static MissionPartData GetNextMissionPart(MissionPart _mission_part)
    {
        if (s_mission_part_list != null)
        {
            for (int i = 0; i < Extensions.get_length(s_mission_part_list) - 2; i++)
            {
                if (s_mission_part_list[i].mission_part.IsEqualTo(_mission_part))
                {
                    return s_mission_part_list[i + 1];
                }
            }
        }
        return null;
    }

    public static void SaveMissionPartScore(int _new_score)
    {
        MissionPartData activeMissionPartData = GetActiveMissionPartData();
        // The Unity object test rejects a null or destroyed component. Only a strictly higher
        // score is saved, so an equal score leaves the high-score flag unset.
        if (activeMissionPartData && _new_score > activeMissionPartData.GetScore())
        {
            activeMissionPartData.SetScore(_new_score);
            activeMissionPartData.SaveState();
            CalcArcadeScoreSum();
            globals.s_new_high_score_achieved = true;
        }
    }

    public static void CalcArcadeScoreSum()
    {
        if (s_mission_part_list != null)
        {
            // Sums every listed part's score into globals.s_score_arcade_sum. A null list leaves
            // the previous total in place.
            int score_sum = 0;
            for (int v = 0; v < Extensions.get_length(s_mission_part_list); v++)
            {
                score_sum += s_mission_part_list[v].GetScore();
            }
            globals.s_score_arcade_sum = score_sum;
        }
    }

    public static void LoadTutorialMission(bool _with_loading_screen)
    {
        // Fixed tutorial setup: plane index 1, mode 0, difficulty 0 and BERLIN_4 part 3. The
        // tutorial flag is raised before loading.
        player_controller.s_plane_model_ix = 1;
        globals.s_game_mode = 0;
        globals.s_difficulty = 0;
        s_mission_part = 3;
        s_mission_id = MissionId.BERLIN_4;
        globals.s_tutorial = true;
        LoadMissionByID(s_mission_id, _with_loading_screen);
    }

    public static void UnlockAllMissionsDebug()
    {
        if (s_mission_part_list != null)
        {
            if (Extensions.get_length(s_mission_part_list) != 0)
            {
                // Moving the marker to the last sorted part makes every part compare as unlocked.
                // A null or empty list changes nothing.
                MissionPartData missionPartData = s_mission_part_list[Extensions.get_length(s_mission_part_list) - 1];
                s_unlocked_arcade.SetMissionPart(missionPartData.mission_part);
                s_unlocked_arcade.SaveState();
            }
        }
    }

    public static int GetSurvivalEnergyCost()
    {
        return s_survival_mission_energy_cost;
    }

    internal void ApplyGameData(bool _updated)
    {
        int ix = 0;
        GameDataItem item = null;
        // Upload path: each part becomes an item in the "Missions" group, and its 1-based Order
        // follows the sorted index, so index 0 gets Order 1. The inventory and player controller
        // then upload their own data.
        if (UploadData)
        {
            ix = 0;
            while (ix < Extensions.get_length(s_mission_part_list))
            {
                item = new GameDataItem();
                item.Order = ix + 1;
                s_mission_part_list[ix].Serialize(item);
                GameDataWrapper.SaveItem("Missions", item);
                ix++;
            }
            if (PlayerInventory.s_instance != null)
            {
                PlayerInventory.s_instance.UploadGameData();
            }
            if (player_controller.s_instance != null)
            {
                player_controller.s_instance.UploadGameData();
            }
        }
        else
        {
            ix = 0;
            while (ix < Extensions.get_length(s_mission_part_list))
            {
                // Download path: items are looked up by GetIdentifier. A missing item is logged,
                // and that part keeps its current values.
                item = GameDataWrapper.GetItem(s_mission_part_list[ix].mission_part.GetIdentifier());
                if (RuntimeServices.EqualityOperator(item, null))
                {
                    VelvoNia.Helpers.Logger.LogInfo(RuntimeServices.op_Addition(s_mission_part_list[ix].mission_part.GetIdentifier(), " ... item is null"));
                }
                else
                {
                    s_mission_part_list[ix].Deserialize(item);
                }
                ix++;
            }
            if (PlayerInventory.s_instance != null)
            {
                PlayerInventory.s_instance.UpdateFromGameData();
            }
            if (player_controller.s_instance != null)
            {
                player_controller.s_instance.UpdateFromGameData();
            }
            // The current cost is passed in with the key, and the result replaces it.
            s_survival_mission_energy_cost = GameDataWrapper.DeserializeKey("s_survival_mission_energy_cost", s_survival_mission_energy_cost);
        }
    }
}
