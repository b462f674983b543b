/*
 * Holds game-wide state in static fields, plus helper routines used across scenes. The routines
 * cover level loading and checkpoints, score and survival-distance persistence through PlayerPrefs
 * and ObscuredPrefs, a fixed 100-slot registry of active enemies with per-type counts, and
 * outlined or embossed IMGUI text drawing. Awake copies the inspector-set instance fields into
 * their static twins, resets per-level counters and scores, and derives the mission index from the
 * loaded scene index, so readers of those statics depend on it having run. LoadLevelMy sets a
 * re-entry flag that the next scene's Awake clears through LevelLoaded. GameFinished records the
 * outcome, saves stats and scores, then picks the next scene.
 */
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using VelvoNia;
using UnityEngine;
using Object=UnityEngine.Object;

/// <summary>
/// The instance fields are per-scene defaults edited on the component; Awake publishes them into
/// the matching static fields, which is what the rest of the code reads.
/// </summary>
[Serializable]
public class globals : MonoBehaviour
{
	/// <summary>
	/// Awake replaces this prefab reference with an instance made by explosion.CreatePrefabInstance
	/// and mirrors it into s_explosion_house; the factory explosion below is handled the same way.
	/// </summary>
	public explosion explosion_house;
	public explosion explosion_factory;
	/// <summary>
	/// Awake copies this period into s_plane_fall_down_freq and also seeds the countdown
	/// s_plane_fall_down_cnt with it; the constructor default is 6.
	/// </summary>
	public int plane_fall_down_freq;
	/// <summary>
	/// Becomes the Y component of s_plane_fall_down_force_vector in Awake, so the default 30 gives
	/// (0, 30, 0).
	/// </summary>
	public float plane_fall_down_force;
	public int plane_fall_building_part_cnt;
	/// <summary>
	/// Copied into both s_house_bonus_freq and the countdown s_house_bonus_cnt in Awake, the same
	/// way as the plane fall period.
	/// </summary>
	public int house_bonus_freq;
	public string gizmo_dir;
	public int difficulty;
	public bool tutorial;
	public bool oculus_rift;
	[NonSerialized]
	public static bool s_demo;
	[NonSerialized]
	public static bool s_apple_demo;
	[NonSerialized]
	public static bool s_debug;
	[NonSerialized]
	public static bool s_plane_selection_ingame_allowed;
	[NonSerialized]
	public static bool s_buy_debug;
	[NonSerialized]
	public static bool s_tutorial;
	[NonSerialized]
	public static bool s_android_part_2;
	[NonSerialized]
	public static bool s_all_missions_unlocked;
	[NonSerialized]
	public static bool s_all_weapons_unlocked;
	[NonSerialized]
	public static bool s_max_weapons_upgrade;
	[NonSerialized]
	public static bool s_sony_xperia_detection_enabled;
	[NonSerialized]
	public static bool s_allow_portrait_landscape_change;
	[NonSerialized]
	public static bool s_debug_resolve_triggers_on_start;
	[NonSerialized]
	public static bool s_debug_show_plane_select_always;
	[NonSerialized]
	public static bool s_mip_map_bias_enabled_in_editor;
	[NonSerialized]
	public static bool s_doodle_skin;
	[NonSerialized]
	public static bool s_sony_xperia;
	[NonSerialized]
	public static bool s_lepad_android;
	[NonSerialized]
	public static bool s_use_achievements;
	[NonSerialized]
	public static bool s_use_survival;
	[NonSerialized]
	public static bool s_chinese_version;
	[NonSerialized]
	public static bool s_ads_enabled;
	/// <summary>
	/// Set to 4 in the static constructor.
	/// </summary>
	[NonSerialized]
	public static int s_plane_selection_count;
	[NonSerialized]
	public static bool s_credits_in_mainmenu;
	/// <summary>
	/// 0 selects arcade and 1 selects survival (see IsArcade and IsSurvival); it also indexes
	/// s_game_mode_sufix when PlayerPrefs keys are built.
	/// </summary>
	[NonSerialized]
	public static int s_game_mode;
	[NonSerialized]
	public static int s_last_mission_ix_ver_1_0;
	/// <summary>
	/// Upper clamp for s_mission_ix in Awake; the static constructor picks 10 outside the demo
	/// builds.
	/// </summary>
	[NonSerialized]
	public static int s_last_missions_ix;
	/// <summary>
	/// Fixed scene build indices: main menu 1, game over 2, victory 3, first mission 4; the
	/// last-mission index is recomputed in Awake.
	/// </summary>
	[NonSerialized]
	public static int s_mainmenu_level_ix;
	[NonSerialized]
	public static int s_gameover_level_ix;
	[NonSerialized]
	public static int s_victory_level_ix;
	[NonSerialized]
	public static int s_first_mission_level_ix;
	[NonSerialized]
	public static int s_last_mission_level_ix;
	[NonSerialized]
	public static int s_gameplay_type;
	[NonSerialized]
	public static GameObject s_shadow_camera;
	[NonSerialized]
	public static explosion s_explosion_house;
	[NonSerialized]
	public static explosion s_explosion_factory;
	[NonSerialized]
	public static int s_plane_fall_down_freq;
	[NonSerialized]
	public static Vector3 s_plane_fall_down_force_vector;
	/// <summary>
	/// Countdown seeded from the fall period in Awake each time a scene starts.
	/// </summary>
	[NonSerialized]
	public static int s_plane_fall_down_cnt;
	[NonSerialized]
	public static int s_plane_fall_building_part_cnt;
	[NonSerialized]
	public static int s_house_bonus_freq;
	[NonSerialized]
	public static int s_house_bonus_cnt;
	[NonSerialized]
	public static GUITexture s_gui_boss_health_bar;
	[NonSerialized]
	public static string s_gizmo_dir;
	[NonSerialized]
	public static int s_difficulty;
	/// <summary>
	/// Awake sets this to the difficulty capped at 4, so difficulty 6 adds 4 and difficulty 1 adds
	/// 1.
	/// </summary>
	[NonSerialized]
	public static int s_diff_enemy_bullets_cnt_add;
	[NonSerialized]
	public static int s_diff_enemy_cnt_add;
	[NonSerialized]
	public static bool s_new_high_score_achieved;
	/// <summary>
	/// Score and distance values are held as ObscuredInt and persisted with ObscuredPrefs; the
	/// getters at the bottom convert them to plain int.
	/// </summary>
	[NonSerialized]
	public static ObscuredInt s_score_arcade_mission_last;
	[NonSerialized]
	public static ObscuredInt s_score_arcade_sum;
	[NonSerialized]
	public static ObscuredInt s_score_survival_max;
	[NonSerialized]
	public static ObscuredInt s_score_survival_last;
	[NonSerialized]
	public static ObscuredInt s_player_score;
	[NonSerialized]
	public static ObscuredInt s_mission_score;
	[NonSerialized]
	public static ObscuredInt s_max_distance_survival;
	[NonSerialized]
	public static ObscuredInt s_last_distance_survival;
	[NonSerialized]
	public static ObscuredInt s_traveled_distance;
	[NonSerialized]
	public static int s_mission_ix;
	/// <summary>
	/// Set when a checkpoint scene load is requested and reset by ClearCheckpoint.
	/// </summary>
	[NonSerialized]
	public static bool s_load_check_point;
	[NonSerialized]
	public static bool s_endless_score_visible;
	[NonSerialized]
	public static bool s_endless_score_table_visible;
	[NonSerialized]
	public static globals s_instance;
	/// <summary>
	/// 100 enemy slots; a slot whose m_enemy_go is null is free, and the slot index returned by
	/// AddEnemy is the handle later passed to RemoveEnemy.
	/// </summary>
	ActiveEnemyInfo[] m_enemies;
	/// <summary>
	/// Indexed by game mode and appended to PlayerPrefs keys, giving arcade keys no suffix and
	/// survival keys "_surv".
	/// </summary>
	[NonSerialized]
	public static string[] s_game_mode_sufix = new string[]
	{
		"",
		"_surv"
	};
	/// <summary>
	/// Indexed by difficulty modulo 3, so difficulties raised by IncreaseDifficulty reuse the base
	/// keys: difficulty 4 maps to "_medium".
	/// </summary>
	[NonSerialized]
	public static string[] s_difficulty_suffix = new string[]
	{
		"",
		"_medium",
		"_hard"
	};
	[NonSerialized]
	public static GameModeSaveData s_game_mode_save_data;
	/// <summary>
	/// Nine counters: the slot of each enemy's own type, plus slot 4 for every non-player-side
	/// enemy, slot 7 for every player-side one and slot 8 for all of them; AddEnemy and RemoveEnemy
	/// keep them in step with m_enemies.
	/// </summary>
	int[] m_enemies_count;
	[NonSerialized]
	static bool s_inside_loading_level;
	[NonSerialized]
	public static GameFinishedReason s_game_finished_reason;

    /// <summary>
    /// Defaults for the inspector fields; Unity's deserialization replaces them with the values
    /// saved on the component, and the nine-entry enemy counter array is created here.
    /// </summary>
    public globals() {
        plane_fall_down_freq = 6;
        plane_fall_down_force = 30;
        plane_fall_building_part_cnt = 100;
        house_bonus_freq = 5;
        gizmo_dir = string.Empty;
        m_enemies_count = new int[9];
    }

    /// <summary>
    /// Runs once before the class is first used. s_demo, s_apple_demo and s_debug have no
    /// initializer, so they are still false when read here, and every flag derived from them takes
    /// its false branch. For example, s_last_missions_ix becomes 10, s_last_mission_ix_ver_1_0
    /// becomes 7, s_ads_enabled is false and s_credits_in_mainmenu is true.
    /// </summary>
    static globals() {
        s_plane_selection_ingame_allowed = s_debug && true;
        s_buy_debug = true;
        s_all_missions_unlocked = (1 == 0) ? s_apple_demo : true;
        s_all_weapons_unlocked = true;
        s_max_weapons_upgrade = (0 == 0) && s_apple_demo;
        s_sony_xperia_detection_enabled = true;
        s_allow_portrait_landscape_change = true;
        s_debug_resolve_triggers_on_start = true;
        s_debug_show_plane_select_always = s_debug && true;
        s_sony_xperia = s_debug && false;
        s_use_achievements = true;
        s_use_survival = true;
        s_ads_enabled = s_demo;
        s_plane_selection_count = 4;
        s_credits_in_mainmenu = (1 == 0) || (!s_apple_demo);
        s_game_mode = 0;
        s_last_mission_ix_ver_1_0 = s_demo ? 1 : 7;
        // PlatformUtils.IsAndroid is only consulted on the s_demo branch.
        s_last_missions_ix = (s_demo ? (PlatformUtils.IsAndroid() ? 2 : 1) : (s_apple_demo ? 3 : 10));
        s_mainmenu_level_ix = 1;
        s_gameover_level_ix = 2;
        s_victory_level_ix = 3;
        s_first_mission_level_ix = 4;
        // Awake overwrites this with Application.levelCount - 2 once a scene is loaded.
        s_last_mission_level_ix = 1;
        s_gameplay_type = 0;
        s_plane_fall_down_freq = 6;
        s_plane_fall_down_force_vector = new Vector3(0, 30, 0);
        s_plane_fall_building_part_cnt = 100;
        s_house_bonus_freq = 5;
        s_gizmo_dir = string.Empty;
        s_diff_enemy_bullets_cnt_add = 1;
        s_game_mode_sufix = new string[] { string.Empty, "_surv" };
        s_difficulty_suffix = new string[] { string.Empty, "_medium", "_hard" };
        s_game_mode_save_data = new GameModeSaveData();
        s_game_finished_reason = GameFinishedReason.GFR_NONE;
    }

    public virtual void Awake() {
		s_instance = this;
		// Clears the loading guard so LoadLevelMy accepts requests again in the newly loaded
		// scene.
		LevelLoaded();
		// The second-to-last built scene is treated as the last mission scene: with 20 scenes in
		// the build this is 18.
		s_last_mission_level_ix = Application.levelCount - 2;
		explosion_house = explosion.CreatePrefabInstance(explosion_house);
		s_explosion_house = explosion_house;
		explosion_factory = explosion.CreatePrefabInstance(explosion_factory);
		s_explosion_factory = explosion_factory;
		s_plane_fall_down_freq = plane_fall_down_freq;
		// Countdowns start at a full period each scene.
		s_plane_fall_down_cnt = plane_fall_down_freq;
		s_plane_fall_building_part_cnt = plane_fall_building_part_cnt;
		s_plane_fall_down_force_vector = new Vector3(0, plane_fall_down_force, 0);
		s_house_bonus_freq = house_bonus_freq;
		s_house_bonus_cnt = house_bonus_freq;
		s_gizmo_dir = gizmo_dir;
		// Slots are allocated afresh on every Awake, so indices handed out in a previous scene no
		// longer refer to anything here.
		m_enemies = new ActiveEnemyInfo[100];
		for (int i = 0; i <= 99; i++)
		{
			m_enemies[i] = new ActiveEnemyInfo();
		}
		for (int i = 0; i <= 8; i++)
		{
			m_enemies_count[i] = 0;
		}
		s_diff_enemy_bullets_cnt_add = Mathf.Min(s_difficulty, 4);
		s_game_mode_save_data.score_high = 0;
		s_game_mode_save_data.kill_percentage_high = 0;
		s_mission_score = 0;
		s_player_score = 0;
		// Each mission spans two consecutive scenes from index 4: scenes 4 and 5 give mission 0,
		// scenes 6 and 7 give mission 1. Lower scenes truncate to 0 or go negative and clamp to 0,
		// for example (2 - 4) / 2 = -1 becomes 0.
		s_mission_ix = Mathf.Clamp(((Application.loadedLevel - 4) / 2), 0, s_last_missions_ix);
		// Loads the stored survival score and distance so GameFinished compares new results
		// against the saved maxima.
		LoadSurvivalScore();
		LoadSurvivalDistance();
		s_gameplay_type = 0;
		if (Missions.IsMainMenuLoaded())
		{
			Analytics.SetMissionInfo("MainMenu");
		}
		else
		{
			Stats.ResetLevelStats();
			if ((Achievements.s_event_playing))
			{
				// While an event is playing, an analytics label is set only for these two mission
				// cases; otherwise no mission label is sent.
				if ((Missions.s_mission_id == MissionId.BERLIN_2 && Missions.s_mission_part == 1 && s_difficulty == (int)eDifficulty.EASY || Missions.s_mission_id == MissionId.SURVIVAL_JAPAN_1))
				{
					Analytics.SetMissionInfo("Event_" + Achievements.s_event_playing.GetIdentifier());
				}
			}
			else
			{
				eDifficulty difficulty = (eDifficulty)s_difficulty;
				// Label is the one-based part index, mission id, part and difficulty joined by
				// underscores, e.g. a part index of 2 for BERLIN_2 part 1 on EASY gives
				// "3_BERLIN_2_1_EASY".
				Analytics.SetMissionInfo((Missions.GetMissionPartIx(Missions.s_mission_id, Missions.s_mission_part, (int)difficulty) + 1) + "_" + Missions.s_mission_id + "_" + Missions.s_mission_part + "_" + difficulty);
			}
		}
	}

    public virtual IEnumerator Start() {
		float target_fps = 60F;
		// Achievement preparation needs both the feature flag and a live Achievements instance;
		// the in-game checking coroutine also requires being outside the main menu and the
		// tutorial.
		if (s_use_achievements)
		{
			if (Achievements.s_instance)
			{
				Achievements.s_instance.PrepareAchievementsForCurrentMission();
				if ((!Missions.IsMainMenuLoaded() && !s_tutorial))
				{
					StartCoroutine(Achievements.s_instance.CheckAchievementsInGame());
				}
			}
		}
		Shader.SetGlobalFloat("_LanvoraWindZoneIntensityGlobal", 0F);
		// Frame rate is forced to 60 only while the main menu GUI has not been initialized.
		if (!gui_main_menu.s_initialized)
		{
			Application.targetFrameRate = (int)target_fps;
		}
		// Waits five frames before the handheld activity indicator is stopped.
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		Handheld.StopActivityIndicator();
	}

    /// <summary>
    /// Requests made while a load is already pending are ignored until the next scene's Awake calls
    /// LevelLoaded. With a loading screen, an odd index is rounded down to the even one before it:
    /// 7 becomes 6, and 6 stays 6.
    /// </summary>
    public static void LoadLevelMy(int _level_ix, bool _has_loading_screen) {
		if (s_inside_loading_level)
		{
			return;
		}
		s_inside_loading_level = true;
		if (_has_loading_screen)
		{
			_level_ix -= _level_ix % 2;
		}
		print("LoadLevelMy " + _level_ix);
		Application.LoadLevel(_level_ix);
	}

    public static void LevelLoaded() {
		s_inside_loading_level = false;
	}

    /// <summary>
    /// With no saved checkpoint (-1), the current scene is reloaded through the loading-screen
    /// path. Otherwise s_load_check_point is raised and the saved scene is loaded.
    /// </summary>
    public static void LoadCheckpointAndLevel() {
		if (s_inside_loading_level)
		{
			return;
		}
		int checkpoint_level_ix = LoadCheckpointLevelIndex((eGameMode)s_game_mode);
		if (checkpoint_level_ix == (-1))
		{
			LoadLevelMy(Application.loadedLevel, true);
		}
		else
		{
			s_load_check_point = true;
			LoadLevelMy(checkpoint_level_ix, true);
		}
	}

    /// <summary>
    /// Removes the saved checkpoint key, "level_ix" for arcade or "level_ix_surv" for survival;
    /// survival also notifies GameplaySurvival.
    /// </summary>
    public static void ClearCheckpoint(eGameMode _game_mode) {
		PlayerPrefs.DeleteKey("level_ix" + s_game_mode_sufix[(int)_game_mode]);
		if (_game_mode == eGameMode.GM_SURVIVE)
		{
			GameplaySurvival.OnClearCheckPoint();
		}
		s_load_check_point = false;
	}

    public static int LoadLastPlayedGameMode() {
		// Defaults to 0 (arcade) when nothing was saved.
		return PlayerPrefs.GetInt("last_played_game_mode", 0);
	}

    public static void SaveLastPlayedGameMode() {
		PlayerPrefs.SetInt("last_played_game_mode", s_game_mode);
	}

    /// <summary>
    /// Returns -1 when no checkpoint key exists; otherwise the stored index is clamped into the
    /// mission scene range, so a stored 2 becomes 4.
    /// </summary>
    public static int LoadCheckpointLevelIndex(eGameMode _game_mode) {
		return ((!PlayerPrefs.HasKey("level_ix" + s_game_mode_sufix[(int)_game_mode])) ? (-1) : Mathf.Clamp(PlayerPrefs.GetInt("level_ix" + s_game_mode_sufix[(int)_game_mode]), s_first_mission_level_ix, (Application.levelCount - 2)));
	}

    /// <summary>
    /// Adding 3 keeps difficulty modulo 3, and therefore the score keys, unchanged; it raises only
    /// the tier that GetDifficultyText shows as "+n".
    /// </summary>
    public static void IncreaseDifficulty() {
		s_difficulty += 3;
	}

    /// <summary>
    /// Takes the first free slot in index order and bumps the type, side and total counters. When
    /// all 100 slots are taken it returns -1 and leaves the counts untouched.
    /// </summary>
    public virtual int AddEnemy(GameObject enemy, eActiveEnemyType _enemy_type) {
		for (int i = 0; i <= 99; i++)
		{
			if (m_enemies[i].m_enemy_go == null)
			{
				m_enemies[i].m_enemy_go = enemy;
				m_enemies[i].m_enemy_type = _enemy_type;
				m_enemies_count[(int)_enemy_type]++;
				if (m_enemies[i].IsPlayerSide())
				{
					m_enemies_count[7]++;
				}
				else
				{
					m_enemies_count[4]++;
				}
				m_enemies_count[8]++;
				return i;
			}
		}
		return -1;
	}

    /// <summary>
    /// An index of -1, as AddEnemy returns when full, is ignored; otherwise the slot is freed and
    /// the same three counters AddEnemy raised are lowered using the type stored in the slot.
    /// </summary>
    public virtual void RemoveEnemy(int index) {
		if ((m_enemies_count != null))
		{
			if (index != (-1))
			{
				m_enemies[index].m_enemy_go = null;
				m_enemies_count[(int)m_enemies[index].m_enemy_type]--;
				if (m_enemies[index].IsPlayerSide())
				{
					m_enemies_count[7]--;
				}
				else
				{
					m_enemies_count[4]--;
				}
				m_enemies_count[8]--;
			}
		}
	}

    /// <summary>
    /// The player type returns the player transform directly. The ALL and exact-type cases pick a
    /// random n in [0, count) and return the nth live matching slot in index order; with a count of
    /// 0, Random.Range(0, 0) yields 0, nothing matches and null is returned.
    /// </summary>
    public virtual Transform GetRandomEnemyTransform(eActiveEnemyType _enemy_type, Transform _sender_trans) {
		if (_enemy_type == (eActiveEnemyType.AET_PLAYER))
		{
			return player_controller.s_player_transform;
		}
		if ((m_enemies_count != null))
		{
			int chosen_enemy_ix = UnityEngine.Random.Range(0, m_enemies_count[(int)_enemy_type]);
			int enemy_type_counter = 0;
			int i;
			if ((_enemy_type == (eActiveEnemyType.AET_ENEMY_ALL)))
			{
				for (i = 0; i <= 99; i++)
				{
					if ((m_enemies[i].m_enemy_go != null) && !m_enemies[i].IsPlayerSide())
					{
						if (enemy_type_counter == chosen_enemy_ix)
						{
							return m_enemies[i].m_enemy_go.transform;
						}
						else
						{
							enemy_type_counter++;
						}
					}
				}
			}
			else if (_enemy_type == (eActiveEnemyType.AET_PLAYER_ALL))
			{
				for (i = 0; i <= 99; i++)
				{
					if ((m_enemies[i].m_enemy_go != null) && m_enemies[i].IsPlayerSide())
					{
						if (enemy_type_counter == chosen_enemy_ix)
						{
							return m_enemies[i].m_enemy_go.transform;
						}
						else
						{
							enemy_type_counter++;
						}
					}
				}
			}
			else
			{
				// Ground types with a sender pick by distance instead of at random. Only enemies
				// within squared distance 100000 (about 316 units) count. A candidate with a
				// spline controller that is not following a turret is kept when it is the nearest
				// seen so far, so slot order matters: if a qualifying tank at 50 is scanned before
				// a turret follower at 30, the tank is returned, but if the follower is scanned
				// first, the follower is returned.
				if ((_sender_trans) && (_enemy_type == (eActiveEnemyType.AET_ENEMY_GROUND) || _enemy_type == (eActiveEnemyType.AET_PLAYER_GROUND)))
				{
					Transform nonTailTank = null, tmp = null;
					float minDistanceSqr = 100000;
					for (i = 0; i <= 99; i++)
					{
						if (m_enemies[i].m_enemy_go != null && m_enemies[i].m_enemy_type == _enemy_type)
						{
							float distSqr = (m_enemies[i].m_enemy_go.transform.position - _sender_trans.position).sqrMagnitude;
							if (distSqr < minDistanceSqr)
							{
								minDistanceSqr = distSqr;
								tmp = m_enemies[i].m_enemy_go.transform;
								ai_controller_spline controller = (ai_controller_spline)(m_enemies[i].m_enemy_go.GetComponent(typeof(ai_controller_spline)) as ai_controller_spline);
								if (controller && !controller.GetFollowingTurret()) nonTailTank = tmp;
							}
							// Stops once as many matching slots have been visited as the counter
							// for this type records.
							if (++enemy_type_counter == m_enemies_count[(int)_enemy_type]) break;
						}
					}

					if (nonTailTank)
						tmp = nonTailTank;

					return tmp;
				}

				for (i = 0; i <= 99; i++)
				{
					if (m_enemies[i].m_enemy_go != null && m_enemies[i].m_enemy_type == _enemy_type)
					{
						if (enemy_type_counter == chosen_enemy_ix)
						{
							return m_enemies[i].m_enemy_go.transform;
						}
						else
						{
							enemy_type_counter++;
						}
					}
				}
			}
		}
		return null;
	}

    /// <summary>
    /// Returns how many targets were written into _enemies_list. Positions are projected from the
    /// camera onto the player plane by raycasting, and only hits strictly closer than _range to the
    /// sender count. _sender_transform is read before any check, so it must not be null.
    /// </summary>
    public virtual int GetEnemiesInRange(eActiveEnemyType _enemy_type, Transform _sender_transform, Transform[] _enemies_list, float _range) {
		float range_sqr = _range * _range;
		Vector3 sender_pos = _sender_transform.position;
		int enemies_in_range = 0;
		if ((m_enemies_count != null))
		{
			int enemy_type_counter = 0;
			Ray ray = new Ray();
			Vector3 dir;
			float distance;
			Vector3 hit_point;
			int i;
			// Fills the list until it is full. The visit counter includes out-of-range enemies, so
			// the scan ends after the last live non-player-side enemy has been seen.
			if ((_enemy_type == (eActiveEnemyType.AET_ENEMY_ALL)))
			{
				for (i = 0; i <= 99; i++)
				{
					if ((m_enemies[i].m_enemy_go != null) && !m_enemies[i].IsPlayerSide())
					{
						ray.origin = camera_movement.s_camera_pos;
						dir = m_enemies[i].m_enemy_go.transform.position - ray.origin;
						dir.Normalize();
						ray.direction = dir;
						if (player_controller.s_player_plane.Raycast(ray, out distance))
						{
							hit_point = ray.GetPoint(distance);
							if (!((hit_point - sender_pos).sqrMagnitude >= range_sqr))
							{
								_enemies_list[enemies_in_range] = m_enemies[i].m_enemy_go.transform;
								enemies_in_range++;
								if (enemies_in_range >= _enemies_list.Length)
								{
									break;
								}
							}
						}
						enemy_type_counter++;
						if (enemy_type_counter == m_enemies_count[(int)_enemy_type])
						{
							break;
						}
					}
				}
			}
			else if (_enemy_type == (eActiveEnemyType.AET_PLAYER))
			{
				// For the player, the sender is projected onto the plane and compared with the
				// player position; if within range the player becomes the single entry. Other
				// enemy types fall through and return 0.
				ray.origin = camera_movement.s_camera_pos;
				dir = sender_pos - ray.origin;
				dir.Normalize();
				ray.direction = dir;
				if (player_controller.s_player_plane.Raycast(ray, out distance))
				{
					if (!((ray.GetPoint(distance) - player_controller.s_player_pos).sqrMagnitude >= range_sqr))
					{
						_enemies_list[0] = player_controller.s_player_transform;
						enemies_in_range = 1;
					}
				}
			}
		}
		return enemies_in_range;
	}

    public static void ShadowTextSmall(Rect _rect, String _text, Color _color) {
		ShadowTextSmall(_rect, _text, _color, eTextAlign.TA_CENTER, true);
	}

    public static void ShadowTextSmall(Rect _rect, String _text, Color _color, eTextAlign _align) {
		ShadowTextSmall(_rect, _text, _color, _align, true);
	}

    public static void ShadowTextSmall(Rect _rect, String _text, Color _color, eTextAlign _align, bool _localized) {
		ShadowTextSmall(_rect, _text, _color, _align, true, 1F);
	}

    /// <summary>
    /// For the Chinese version, localized text is translated and nudged: down 4 pixels in
    /// landscape, and left by 12 (landscape) or 16 (portrait) when centred text has an odd length.
    /// A scale other than 1 swaps GUI.matrix for one that scales about the rect centre and restores
    /// it at the end.
    /// </summary>
    public static void ShadowTextSmall(Rect _rect, String _text, Color _color, eTextAlign _align, bool _localized, float _scale) {
		if (s_chinese_version)
		{
			if (_localized)
			{
				_text = TextsLibrary.LocalizeText(_text);
				if (PlatformUtils.IsLandscape())
					_rect.y += 4;
				if (_align == eTextAlign.TA_CENTER && _text.Length%2 != 0)
					if (PlatformUtils.IsLandscape()) _rect.x -= 12;
					else _rect.x -= 16;
			}
		}
		Matrix4x4 m = new Matrix4x4();
		if (_scale != 1)
		{
			m = GUI.matrix;
			Vector3 pos = Vector3.zero;
			// The offset is (centre) * (1 - scale), so the centre stays fixed: x 100, width 200,
			// scale 0.5 gives offset 100, and centre 200 maps to 200 * 0.5 + 100 = 200.
			pos = new Vector3(_rect.x * (1 - _scale) + _rect.width * (1 - _scale) * .5F, _rect.y * (1 - _scale) + _rect.height * (1 - _scale) * .5F, 0F);
			GUI.matrix = Matrix4x4.TRS(pos, Quaternion.identity, new Vector3(_scale, _scale, _scale));
		}

		// The style name is chosen by alignment, with "_666" appended unless the Chinese version
		// draws localized text; e.g. left-aligned text normally uses "text_small_left_666". The
		// string converts to a GUIStyle by looking the name up in the current GUI skin.
		GUIStyle my_style = new GUIStyle((_align == eTextAlign.TA_LEFT ? "text_small_left" : (_align == eTextAlign.TA_RIGHT ? "text_small_right" : "text_small")) + ((s_chinese_version && _localized != false) ? String.Empty : "_666"));
		Color prev_color = GUI.contentColor;
		// Draws a half-transparent drop shadow offset by 2 pixels, then a black one-pixel outline
		// in the four diagonal directions, then the text in _color; the caller's content colour is
		// restored afterwards.
		GUI.contentColor = new Color(0F, 0F, 0F, 0.5F);
		GUI.Label(new Rect(_rect.xMin + 2, _rect.yMin + 2, _rect.width, _rect.height), _text, my_style);
		GUI.contentColor = new Color(0F, 0F, 0F, 1F);
		GUI.Label(new Rect(_rect.xMin + 1, _rect.yMin + 1, _rect.width, _rect.height), _text, my_style);
		GUI.Label(new Rect(_rect.xMin - 1, _rect.yMin - 1, _rect.width, _rect.height), _text, my_style);
		GUI.Label(new Rect(_rect.xMin + 1, _rect.yMin - 1, _rect.width, _rect.height), _text, my_style);
		GUI.Label(new Rect(_rect.xMin - 1, _rect.yMin + 1, _rect.width, _rect.height), _text, my_style);
		GUI.contentColor = _color;
		GUI.Label(_rect, _text, my_style);
		GUI.contentColor = prev_color;
		if (_scale != 1) GUI.matrix = m;
	}

    public static void ShadowTextSmall2(Rect _rect, String _text, Color _color) {
		ShadowTextSmall2(_rect, _text, _color, eTextAlign.TA_LEFT);
	}

    /// <summary>
    /// Only the right-aligned style uses the "_666" variant; the Chinese version localizes every
    /// string here without any position nudge.
    /// </summary>
    public static void ShadowTextSmall2(Rect _rect, String _text, Color _color, eTextAlign _align) {
		if (s_chinese_version)
		{
			_text = TextsLibrary.LocalizeText(_text);
		}
		GUIStyle my_style = new GUIStyle((_align == eTextAlign.TA_LEFT ? "text_small_2_left" : (_align == eTextAlign.TA_CENTER ? "text_small_2" : "text_small_2_right_666")));
		Color prev_color = GUI.contentColor;
		GUI.contentColor = new Color(0F, 0F, 0F, 0.9F);
		GUI.Label(new Rect(_rect.xMin + 1, _rect.yMin + 1, _rect.width, _rect.height), _text, my_style);
		GUI.Label(new Rect(_rect.xMin - 1, _rect.yMin - 1, _rect.width, _rect.height), _text, my_style);
		GUI.Label(new Rect(_rect.xMin + 1, _rect.yMin - 1, _rect.width, _rect.height), _text, my_style);
		GUI.Label(new Rect(_rect.xMin - 1, _rect.yMin + 1, _rect.width, _rect.height), _text, my_style);
		GUI.contentColor = _color;
		GUI.Label(_rect, _text, my_style);
		GUI.contentColor = prev_color;
	}

    public static void ShadowText2(Rect _rect, String _text, Color _color) {
		ShadowText2(_rect, _text, _color, eTextAlign.TA_LEFT);
	}

    public static void ShadowText2(Rect _rect, String _text, Color _color, eTextAlign _align) {
		if (s_chinese_version)
		{
			_text = TextsLibrary.LocalizeText(_text);
		}
		GUIStyle my_style = new GUIStyle((_align == eTextAlign.TA_LEFT ? "text_2_left" : (_align == eTextAlign.TA_CENTER ? "text_2" : "text_2_right_666")));
		Color prev_color = GUI.contentColor;
		GUI.contentColor = new Color(0F, 0F, 0F, 0.9F);
		GUI.Label(new Rect(_rect.xMin + 1, _rect.yMin + 1, _rect.width, _rect.height), _text, my_style);
		GUI.Label(new Rect(_rect.xMin - 1, _rect.yMin - 1, _rect.width, _rect.height), _text, my_style);
		GUI.Label(new Rect(_rect.xMin + 1, _rect.yMin - 1, _rect.width, _rect.height), _text, my_style);
		GUI.Label(new Rect(_rect.xMin - 1, _rect.yMin + 1, _rect.width, _rect.height), _text, my_style);
		GUI.contentColor = _color;
		GUI.Label(_rect, _text, my_style);
		GUI.contentColor = prev_color;
	}

    public static void ShadowText(Rect _rect, String _text, Color _color) {
		ShadowText(_rect, _text, _color, true);
	}

    /// <summary>
    /// Same outline scheme in grey (0.3), with the style "text_666" when the text is not localized
    /// and the skin's "Label" otherwise.
    /// </summary>
    public static void ShadowText(Rect _rect, String _text, Color _color, bool _localized) {
		if (s_chinese_version)
		{
			if (_localized)
			{
				_text = TextsLibrary.LocalizeText(_text);
				if (_text.Length%2 != 0)
					_rect.x -= 16;
			}
		}
		GUIStyle my_style = new GUIStyle((!_localized ? "text_666" : "Label"));
		Color prev_color = GUI.contentColor;
		GUI.contentColor = new Color(0.3F, 0.3F, 0.3F, 1);
		GUI.Label(new Rect(_rect.xMin + 2, _rect.yMin + 2, _rect.width, _rect.height), _text, my_style);
		GUI.contentColor = new Color(0.3F, 0.3F, 0.3F, 1);
		GUI.Label(new Rect(_rect.xMin + 1, _rect.yMin + 1, _rect.width, _rect.height), _text, my_style);
		GUI.Label(new Rect(_rect.xMin - 1, _rect.yMin - 1, _rect.width, _rect.height), _text, my_style);
		GUI.Label(new Rect(_rect.xMin + 1, _rect.yMin - 1, _rect.width, _rect.height), _text, my_style);
		GUI.Label(new Rect(_rect.xMin - 1, _rect.yMin + 1, _rect.width, _rect.height), _text, my_style);
		GUI.contentColor = _color;
		GUI.Label(_rect, _text, my_style);
		GUI.contentColor = prev_color;
	}

    /// <summary>
    /// Draws two warm-tinted glow rings, 2 and then 1 pixels out, before the text. Each colour is
    /// multiplied by _color.a, giving alphas of 0.3a³ and 0.6a³: at a = 0.5 these are 0.0375 and
    /// 0.075, so the glow fades faster than the text.
    /// </summary>
    public static void EmbosedTextSmall(Rect _rect, String _text, Color _color, bool _localized) {
		if (s_chinese_version)
		{
			if (_localized)
			{
				_text = TextsLibrary.LocalizeText(_text);
				if (_text.Length%2 != 0)
					_rect.x -= 16;
			}
		}
		GUIStyle my_style = new GUIStyle("text_small");
		Color prev_color = GUI.contentColor;
		GUI.contentColor = new Color(1F, 0.8F, 0.6F, 0.3F * _color.a * _color.a) * _color.a;
		GUI.Label(new Rect(_rect.xMin + 2, _rect.yMin + 2, _rect.width, _rect.height), _text, my_style);
		GUI.Label(new Rect(_rect.xMin - 2, _rect.yMin - 2, _rect.width, _rect.height), _text, my_style);
		GUI.Label(new Rect(_rect.xMin + 2, _rect.yMin - 2, _rect.width, _rect.height), _text, my_style);
		GUI.Label(new Rect(_rect.xMin - 2, _rect.yMin + 2, _rect.width, _rect.height), _text, my_style);
		GUI.contentColor = new Color(1F, 0.8F, 0.6F, 0.6F * _color.a * _color.a) * _color.a;
		GUI.Label(new Rect(_rect.xMin + 1, _rect.yMin + 1, _rect.width, _rect.height), _text, my_style);
		GUI.Label(new Rect(_rect.xMin - 1, _rect.yMin - 1, _rect.width, _rect.height), _text, my_style);
		GUI.Label(new Rect(_rect.xMin + 1, _rect.yMin - 1, _rect.width, _rect.height), _text, my_style);
		GUI.Label(new Rect(_rect.xMin - 1, _rect.yMin + 1, _rect.width, _rect.height), _text, my_style);
		GUI.contentColor = _color;
		GUI.Label(_rect, _text, my_style);
		GUI.contentColor = prev_color;
	}

    /// <summary>
    /// Identical to EmbosedTextSmall except that it draws with the skin's "Label" style.
    /// </summary>
    public static void EmbosedText(Rect _rect, String _text, Color _color, bool _localized) {
		if (s_chinese_version)
		{
			if (_localized)
			{
				_text = TextsLibrary.LocalizeText(_text);
				if (_text.Length%2 != 0)
					_rect.x -= 16;
			}
		}
		GUIStyle my_style = new GUIStyle("Label");
		Color prev_color = GUI.contentColor;
		GUI.contentColor = new Color(1F, 0.8F, 0.6F, 0.3F * _color.a * _color.a) * _color.a;
		GUI.Label(new Rect(_rect.xMin + 2, _rect.yMin + 2, _rect.width, _rect.height), _text, my_style);
		GUI.Label(new Rect(_rect.xMin - 2, _rect.yMin - 2, _rect.width, _rect.height), _text, my_style);
		GUI.Label(new Rect(_rect.xMin + 2, _rect.yMin - 2, _rect.width, _rect.height), _text, my_style);
		GUI.Label(new Rect(_rect.xMin - 2, _rect.yMin + 2, _rect.width, _rect.height), _text, my_style);
		GUI.contentColor = new Color(1F, 0.8F, 0.6F, 0.6F * _color.a * _color.a) * _color.a;
		GUI.Label(new Rect(_rect.xMin + 1, _rect.yMin + 1, _rect.width, _rect.height), _text, my_style);
		GUI.Label(new Rect(_rect.xMin - 1, _rect.yMin - 1, _rect.width, _rect.height), _text, my_style);
		GUI.Label(new Rect(_rect.xMin + 1, _rect.yMin - 1, _rect.width, _rect.height), _text, my_style);
		GUI.Label(new Rect(_rect.xMin - 1, _rect.yMin + 1, _rect.width, _rect.height), _text, my_style);
		GUI.contentColor = _color;
		GUI.Label(_rect, _text, my_style);
		GUI.contentColor = prev_color;
	}

    public static void SaveMissionScore() {
		// The key is "mission_score" plus the current game mode suffix.
		PlayerPrefs.SetInt("mission_score" + GetGMSufix(), s_mission_score);
	}

    public static string GetScoreID(int _mission_ix) {
		return GetScoreID(_mission_ix, s_game_mode, s_difficulty);
	}

    /// <summary>
    /// The game mode is clamped to 0..1, the difficulty is reduced modulo 3, and the mission index
    /// is appended: survival, difficulty 4, mission 2 gives "mission_score_high_surv_medium2".
    /// </summary>
    public static string GetScoreID(int _mission_ix, int _game_mode, int _difficulty) {
		return "mission_score_high" + s_game_mode_sufix[Mathf.Clamp(_game_mode, 0, 1)] + s_difficulty_suffix[_difficulty%3] + _mission_ix;
	}

    public static string GetKillPercentageID(int _mission_ix) {
		return GetKillPercentageID(_mission_ix, s_game_mode, s_difficulty);
	}

    public static string GetKillPercentageID(int _mission_ix, int _game_mode, int _difficulty) {
		return "mission_kill_percentage_high" + s_game_mode_sufix[Mathf.Clamp(_game_mode, 0, 1)] + s_difficulty_suffix[_difficulty%3] + _mission_ix;
	}

    public static string GetTotalScoreID() {
		return GetTotalScoreID(s_game_mode, s_difficulty);
	}

    /// <summary>
    /// An out-of-range game mode is logged, then clamped like the other IDs. The Game Center suffix
    /// is appended, so arcade difficulty 0 on a non-demo iPhone gives "missions_total_aa".
    /// </summary>
    public static string GetTotalScoreID(int _game_mode, int _difficulty) {
		if (((_game_mode < 0) || (_game_mode > 1)))
			print("GetTotalScoreID - wrong _game_mode = " + _game_mode);
		return "missions_total" + s_game_mode_sufix[Mathf.Clamp(_game_mode, 0, 1)] + s_difficulty_suffix[_difficulty%3] + GetGameCenterSufix();
	}

    public static string GetGameCenterSufix() {
		// Empty on every platform except iPhone.
		return !PlatformUtils.IsIPhone() ? String.Empty : (s_demo ? "_aalite" : "_aa");
	}

    /// <summary>
    /// The current static values act as defaults when nothing is stored yet.
    /// </summary>
    public static void LoadSurvivalScore() {
		s_score_survival_last = ObscuredPrefs.GetInt("s_score_survival_last", s_score_survival_last);
		s_score_survival_max = ObscuredPrefs.GetInt("s_score_survival_max", s_score_survival_max);
	}

    public static void SaveSurvivalScore() {
		ObscuredPrefs.SetInt("s_score_survival_last", s_score_survival_last);
		ObscuredPrefs.SetInt("s_score_survival_max", s_score_survival_max);
	}

    /// <summary>
    /// Before anything is overwritten, the previous maximum is kept under
    /// "s_last_max_distance_survival". The last distance is stored under two keys, and
    /// LoadSurvivalDistance reads the "_for_info" one. The maximum rises only when strictly beaten:
    /// old max 500 and a run of 700 leave last_max 500 and max 700.
    /// </summary>
    public static void SaveSurvivalDistance(int distance_last) {
		int distance_max = ObscuredPrefs.GetInt("s_max_distance_survival", 0);
		Debug.Log("Getting s_max_distance_survival " + distance_max);
		ObscuredPrefs.SetInt("s_last_max_distance_survival", distance_max);
		Debug.Log("Setting s_last_max_distance_survival " + distance_max);
		ObscuredPrefs.SetInt("s_last_distance_survival", distance_last);
		Debug.Log("Setting s_last_distance_survival " + distance_last);
		ObscuredPrefs.SetInt("s_last_distance_survival_for_info", distance_last);
		if ((distance_max < distance_last))
		{
			ObscuredPrefs.SetInt("s_max_distance_survival", distance_last);
			Debug.Log("Setting s_max_distance_survival " + distance_last);
		}
	}

    /// <summary>
    /// Negative stored values floor at 0, and the loaded maximum is never below the loaded last
    /// distance.
    /// </summary>
    public static void LoadSurvivalDistance() {
		s_last_distance_survival = Mathf.Max(0, ObscuredPrefs.GetInt("s_last_distance_survival_for_info", 0));
		s_max_distance_survival = Mathf.Max(s_last_distance_survival, ObscuredPrefs.GetInt("s_max_distance_survival", 0));
	}

    public static String GetGMSufix() {
		// Unlike the ID builders above, this indexes with s_game_mode unclamped, so it needs the
		// mode to be 0 or 1.
		return s_game_mode_sufix[s_game_mode];
	}

    public static bool IsArcade() {
		return s_game_mode == 0;
	}

    public static bool IsSurvival() {
		return s_game_mode == 1;
	}

    public static String GetDifficultyText() {
		// The base name comes from difficulty modulo 3, and the tier from difficulty / 3 is
		// appended when non-zero: difficulty 4 gives the second name plus "+1", and difficulty 2
		// gives the third name alone.
		return gui_main_menu.s_difficulty_texts[s_difficulty%3] + (s_difficulty / 3 == 0 ? String.Empty : ("+" + (s_difficulty / 3)));
	}

    public static String GetMissionName() {
		return Missions.GetMissionName(s_mission_ix);
	}

    public static eDifficulty GetDifficultyModulo() {
		return (eDifficulty)(s_difficulty % 3);
	}

    /// <summary>
    /// The flag ends up true only on a detected device that is currently in landscape.
    /// </summary>
    public static void CheckSonyXperiaPlay() {
		s_sony_xperia = false;
		if (IsSonyXperiaPlay())
			s_sony_xperia = PlatformUtils.IsLandscape();
	}

    public static bool IsSonyXperiaPlay() {
		// Requires Android, the detection flag, secondary touch input, and a device model
		// containing one of the listed substrings.
		return (Application.platform == RuntimePlatform.Android && s_sony_xperia_detection_enabled && AndroidInput.secondaryTouchEnabled && (SystemInfo.deviceModel.IndexOf("R800a") != (-1) || SystemInfo.deviceModel.IndexOf("R800at") != (-1) || SystemInfo.deviceModel.IndexOf("R800i") != (-1) || SystemInfo.deviceModel.IndexOf("R800x") != (-1) || SystemInfo.deviceModel.IndexOf("Z1i") != (-1)));
	}

    /// <summary>
    /// Resets the static state of each listed subsystem; _level_reload is passed on only to
    /// RenderSettingsMy.
    /// </summary>
    public static void ClearAllStaticData(bool _level_reload) {
		BulletSet.ClearStaticData();
		ExplosionSetList.ClearStaticData();
		WeaponSetList.ClearStaticData();
		EnemyManager.ClearStaticData();
		BulletsManager.ClearStaticData();
		PlayerSpecialWeapon.ClearStaticData();
		explosion.ClearStaticData();
		AnimationSceneRoot.ClearStaticData();
		DecalSet.ClearStaticData();
		GameplaySurvival.ClearStaticData();
		CoronaParticler.ClearStaticData();
		RenderSettingsMy.ClearStaticData(_level_reload);
		gui_shop.ClearStaticData();
		TailGunnerController.ClearStaticData();
		ParticleManager.ClearStaticData();
		BonusManager.ClearStaticData();
		GuiAchievements.ClearStaticData();
		GuiShop.ClearStaticData();
		GuiMainMenu.ClearStaticData();
		GuiMessageBox.ClearStaticData();
		GuiHud.ClearStaticData();
		SocialEx.ClearStaticData();
		WindZonesManager.ClearStaticData();
		GuiEvents.ClearStaticData();
	}

    public static void WorldPause(bool _pause) {
		WorldPause(_pause, false);
	}

    /// <summary>
    /// Pausing first resets touch and input state so held input does not persist, then pauses sound
    /// and the world and puts the camera back at its previous position. Resuming restarts the world
    /// before its sound and hides the cursor.
    /// </summary>
    public static void WorldPause(bool _pause, bool _use_ngui) {
		if (_pause)
		{
			PlatformUtils.TouchInternalReset();
			InputMy.ClearState();
			player_controller.PauseMusicAndSounds();
			player_controller.WorldPause(true, _use_ngui);
			camera_movement.s_camera_transform.position = camera_movement.s_prev_cam_pos;
		}
		else
		{
			player_controller.WorldPause(false, _use_ngui);
			player_controller.PlayMusicAndSounds(false);
			GUIMy.HideCursor();
		}
	}

    public static void GameFinished(GameFinishedReason _reason) {
		s_new_high_score_achieved = false;
		GuiVictory.s_played_event = null;
		// Finishing the tutorial skips the stats, inventory and score saving below and always
		// returns to the main menu.
		if (s_tutorial)
		{
			s_tutorial = false;
			s_game_finished_reason = GameFinishedReason.GFR_TUTORIAL;
			Time.timeScale = 1F;
			Analytics.OnMissionCompleted();
			Missions.LoadMainMenu();
		}
		else
		{
			s_game_finished_reason = _reason;
			if (_reason == GameFinishedReason.GFR_ARCADE_VICTORY)
			{
				Analytics.PostMissionEvent("Bombs_Count", Stats.GetLevelStats().bombs_count);

				if ((Achievements.s_event_playing == null))
					Analytics.OnMissionCompleted();
			}
			else
			{
				// On any non-victory result, a running event is handed to
				// GuiVictory.s_played_event and cleared, which also keeps the event-chaining
				// branch below from running.
				if ((Achievements.s_event_playing))
					GuiVictory.s_played_event = Achievements.s_event_playing;
				Achievements.s_event_playing = null;
				Analytics.OnMissionFailed(s_game_finished_reason.ToString());
			}
			// Stats and inventory are saved for every non-tutorial result before the scores are
			// handled.
			Stats.SaveGlobalStats();
			player_controller.s_instance.SaveInventoryState();
			if (IsSurvival())
			{
				s_score_survival_last = s_player_score;
				// A strictly higher score is required, so equalling the best does not set
				// s_new_high_score_achieved.
				if (GetScoreSurvivalLast() > GetScoreSurvivalMax())
				{
					s_score_survival_max = s_score_survival_last;
					s_new_high_score_achieved = true;
				}
				int distance_last = (int)s_traveled_distance;
				SaveSurvivalDistance(distance_last);
				SaveSurvivalScore();
			}
			else
			{
				s_score_arcade_mission_last = s_player_score;
				if (_reason == GameFinishedReason.GFR_ARCADE_VICTORY)
					Missions.SaveMissionPartScore(s_player_score);
			}
			// Time.timeScale persists across scene loads, so it is reset before any of the loads
			// below.
			Time.timeScale = 1F;
			if ((_reason == GameFinishedReason.GFR_ARCADE_VICTORY && (Achievements.s_event_playing)))
			{
				// An event victory moves straight on to the next mission part, or returns to the
				// main menu when there is none.
				MissionPartData next_mission_part_data = Missions.GetNextMissionPart(new MissionPart(Missions.s_mission_id, Missions.s_mission_part, s_difficulty));
				if ((next_mission_part_data))
				{
					next_mission_part_data.mission_part.PrepareForLoading();
					Missions.LoadPreparedMission();
				}
				else Missions.LoadMainMenu();
			}
			else
			{
				// Reports the coins gained since PlayerInventory.s_game_start_coins was recorded,
				// then returns to the main menu.
				Analytics.OnGetMissionCoins(PlayerInventory.GetCoins() - PlayerInventory.s_game_start_coins);
				Missions.LoadMainMenu();
			}
		}
	}

    public static void OnGameStartedFromMainMenu() {
		PlayerInventory.OnGameStarted();
		DamageManager.Init();
	}

    public static int GetScoreArcadeMissionLast() {
		// These getters return the ObscuredInt statics as plain ints.
		return s_score_arcade_mission_last;
	}

    public static int GetScoreArcadeSum() {
		return s_score_arcade_sum;
	}

    public static int GetScoreSurvivalMax() {
		return s_score_survival_max;
	}

    public static int GetScoreSurvivalLast() {
		return s_score_survival_last;
	}

    public static int GetPlayerScore() {
		return s_player_score;
	}

    public static int GetMissionScore() {
		return s_mission_score;
	}

    public static int GetMaxDistanceSurvival() {
		return s_max_distance_survival;
	}

    public static int GetLastDistanceSurvival() {
		return s_last_distance_survival;
	}

    public static int GetTraveledDistance() {
		return s_traveled_distance;
	}

    /// <summary>
    /// Leaves s_mission_score and the stored survival values untouched.
    /// </summary>
    public static void ClearScoreAndDistance() {
		s_player_score = 0;
		s_traveled_distance = 0;
	}
}
