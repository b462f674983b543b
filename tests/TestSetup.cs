using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;
using Parse;
using UnityEngine;
using VelvoNia;
using VelvoNia.Objects;
using Xunit;

// The game and the engine stand-in keep static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What every test starts from, as the Player starts the game, and the Player's ways to drive it.
static class Game
{
	// A free port of this machine that the analytics requests go to.
	public static int AnalyticsPort;

	// ConnectionChecker pings this machine and Analytics posts to it, never to the fixed hosts
	// the code names.
	[ModuleInitializer]
	internal static void PointNetworkHere()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		AnalyticsPort = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Environment.SetEnvironmentVariable("PING_ADDRESSES", "127.0.0.1");
		Environment.SetEnvironmentVariable("ANALYTICS_COLLECT_URL", "http://127.0.0.1:" + AnalyticsPort + "/collect");
	}

	static string s_prefs;

	// A clean engine with its own prefs file (the last test's is deleted), the Player's screen and
	// level table, the game's statics back to a first run (its purse, energy and rank as first
	// given, the day's reward taken) and an empty server.
	public static void Reset()
	{
		string old_prefs = s_prefs;
		s_prefs = Path.Combine(Path.GetTempPath(), "test_" + Guid.NewGuid().ToString("N") + ".prefs");
		EngineLoop.Reset(s_prefs);
		if (old_prefs != null)
			File.Delete(old_prefs);
		Screen.width = 480;
		Screen.height = 800;
		Levels.Fill();
		globals.ClearAllStaticData(false);
		globals.LevelLoaded();
		globals.s_tutorial = false;
		globals.s_game_mode = 0;
		globals.s_difficulty = 0;
		globals.s_game_finished_reason = GameFinishedReason.GFR_NONE;
		globals.s_new_high_score_achieved = false;
		gui_main_menu.s_initialized = false;
		GuiMainMenu.s_first_time = true;
		Missions.s_played_tutorial = Missions.s_played_first_mission = false;
		Missions.s_last_played_arcade.SetMissionPart(MissionId.BERLIN_2, 1, eDifficulty.EASY);
		Achievements.s_event_playing = null;
		GuiVictory.s_played_event = null;
		BillingSystem.s_billing_item = null;
		player_controller.s_plane_model_ix = 0;
		GuiSettings.s_music_volume = 1f;
		GuiSettings.s_tilt_sensitivity = 0.35f;
		player_controller.SetControllsSensitivity(0.35f);
		PlayerInventory.s_revive_price_start = 5;
		PlayerInventory.s_xp_progress_calc_mp = 20f;
		player_controller.SetControllsType((int)eControllsType.UT_TOUCH);
		PlayerInventory.AddCoins(2000 - PlayerInventory.GetCoins());
		PlayerInventory.AddGems(20 - PlayerInventory.GetGems());
		PlayerInventory.AddEventPoints(-PlayerInventory.GetEventPoints());
		PlayerInventory.AddMaxEnergy(20 - PlayerInventory.GetMaxEnergy());
		PlayerInventory.AddEnergy(PlayerInventory.GetMaxEnergy());
		PlayerInventory.AddXPDirectly(1f - PlayerInventory.GetXP());
		PlayerInventory.UpdateScoreMP();
		ObscuredPrefs.DeleteAll();
		PlayerPrefs.DeleteAll();
		ObscuredPrefs.SetInt("daily_reward_last_played_day_of_year", DateTime.Now.DayOfYear);

		// The start's package check (gui_loading_main_menu.Awake) has asked for the package name, as
		// in every run of the Player: the checks after it find none and ask to quit.
		try { PlatformUtils.GetPackageName(); } catch (Exception) { }

		ParseServer.Reset();
		GameDataWrapper.LoadingFinished = false;
		GameDataWrapper.Items = null;
		foreach (var field in typeof(SavingManager).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static))
			(field.GetValue(null) as System.Collections.IList)?.Clear();
		TalkingDataGA.s_events.Clear();
	}

	// The menu level, and the level of a mission (its loading screen is the one before it), as
	// the game loads them.
	public static int Menu { get { return globals.s_mainmenu_level_ix; } }

	public static int Mission(MissionId _id = MissionId.BERLIN_2)
	{
		return globals.s_first_mission_level_ix + 2 * Array.FindIndex(Missions.s_mission_info_list, m => m.mission_id == _id) + 1;
	}

	// The level at _ix of the table holds the test's own objects beside its own.
	public static void AddToLevel(int _ix, Action _extra)
	{
		var level = Application.levelTable[_ix];
		Application.levelTable[_ix] = (level.name, () => { level.create(); _extra(); });
	}

	// Loads a level of the table and runs its first frames.
	public static void Load(int level)
	{
		Application.LoadLevel(level);
		Frames(3);
	}

	// Frames run on after a quit request too: the tests go on behind the package check.
	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
			EngineLoop.RunFrame();
	}

	// Runs frames until the condition holds, at most _max of them; false if it never did.
	public static bool RunUntil(Func<bool> _condition, int _max)
	{
		for (int i = 0; i < _max && !_condition(); i++)
			EngineLoop.RunFrame();
		return _condition();
	}

	public static GameObject Find(string name)
	{
		return GameObject.Find(name);
	}

	public static T Get<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	// The active objects of a type.
	public static T[] All<T>() where T : UnityEngine.Object
	{
		return (T[])UnityEngine.Object.FindObjectsOfType(typeof(T));
	}

	// An NGUI click on the named active object, then a frame, as the Player's "click".
	public static bool Click(string name)
	{
		bool delivered = UICamera.Click(GameObject.Find(name));
		Frames(1);
		return delivered;
	}

	// The key held for a frame, as the Player's "key".
	public static void Key(KeyCode key)
	{
		Input.SetKey(key, true);
		Frames(1);
		Input.SetKey(key, false);
	}

	// A mission started from the menu: the map's first part (or survival), Next through its pages,
	// the loading screen tapped, and the plane selection at the level's start tapped away.
	public static void StartMission(string _map = "Arcade", string _part = "Mission_01", bool _tap_to_start = true)
	{
		Load(Menu);
		Click(_map);
		if (_part != null)
			Click(_part);
		Click("Next");
		Click("Next");
		Click("Next");
		Frames(2);
		Click("TapToStart");
		Frames(15);
		if (!_tap_to_start)
			return;
		Key(KeyCode.Return);
		Frames(1);
	}

	// The first mission's wave of fighters, which the camera passes some six seconds in, and its
	// wave of bombers, which follow the camera some fifteen seconds in.
	public static attack_spline Wave { get { return Get<attack_spline>("Attack_Fighters"); } }
	public static attack_spline Bombers { get { return Get<attack_spline>("Attack_Bomber"); } }

	// The wave's fighters out of their pool, from the left.
	public static ai_controller_spline[] Fighters()
	{
		return Attackers(Wave);
	}

	// An attack's attackers out of their pool, from the left.
	public static ai_controller_spline[] Attackers(attack_spline _attack)
	{
		ai_controller_spline[] attackers = Array.FindAll(All<ai_controller_spline>(), a => a.name == _attack.attacker.name);
		Array.Sort(attackers, (a, b) => a.transform.position.x.CompareTo(b.transform.position.x));
		return attackers;
	}

	// The mission (the attack set up by _wave first; the fighters by default) with the player's
	// guns quiet, run until the attack's attackers are all out.
	public static ai_controller_spline[] WaveOut(Action<attack_spline> _wave = null, string _attack = "Attack_Fighters")
	{
		if (_wave != null)
			AddToLevel(Mission(), () => _wave(Get<attack_spline>(_attack)));
		StartMission();
		player_controller.s_instance.GetActivePlaneModel().DeactivateAllWeapons();
		attack_spline attack = Get<attack_spline>(_attack);
		Assert.True(RunUntil(() => Attackers(attack).Length == attack.attacker_count, 900));
		return Attackers(attack);
	}
}
