using System;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

// A mission level as the game joins it: the camera with the level's triggers, the player, an
// attack trigger whose attackers come from an EnemyInfo pool, the bonus manager and its pickups.
static class WorldLevel
{
	public static camera_movement cam;
	public static EnemyInfo enemy;
	public static attack_spline attack;
	public static BonusManager bonus_manager;
	public static StringWriter log;
	public static Action extra;

	public static void Reset(eGameMode _game_mode = eGameMode.GM_ARCADE)
	{
		EngineLoop.Reset(Path.Combine(Path.GetTempPath(), "world_" + Guid.NewGuid().ToString("N") + ".prefs"));
		globals.ClearAllStaticData(false);
		globals.LevelLoaded();
		globals.s_game_mode = (int)_game_mode;
		globals.s_difficulty = 0;
		globals.s_traveled_distance = 0;
		gui_main_menu.s_initialized = false;
		extra = null;
		log = new StringWriter();
		Console.SetOut(log);
		Application.levelTable.Clear();
		Application.levelTable.Add(("boot", () => { }));
		Application.levelTable.Add(("AA2_Menu_China", () => { }));
		Application.levelTable.Add(("game_over", () => { }));
		Application.levelTable.Add(("AirAttack_2_x_Empty_Scene", () => { }));
		Application.levelTable.Add(("berlin_2_Loading", () => { }));
		Application.levelTable.Add(("berlin_2", Mission));
	}

	// Loads the mission (the first mission's level) and runs its first frame.
	public static void Load()
	{
		Application.LoadLevel(5);
		EngineLoop.RunFrame();
	}

	static void Mission()
	{
		new GameObject("globals").AddComponent<globals>();
		GameObject clipper = new GameObject("world_clipper");
		clipper.tag = "Cell";
		WorldClipper world_clipper = clipper.AddComponent<WorldClipper>();
		world_clipper.renderer_list_check_in = new MyRendererInfo[0];
		world_clipper.renderer_list_check_out = new MyRendererInfo[0];

		GameObject cam_go = new GameObject("Main Camera");
		cam_go.tag = "MainCamera";
		cam_go.AddComponent<Camera>();
		cam = cam_go.AddComponent<camera_movement>();
		cam.speed = 30;
		cam.camera_normal = new CameraInfo { pos = new Vector3(0, 130, 0), rotation_x = 45, fov = 40 };
		cam.camera_mac = new CameraInfo { use_default = true };
		cam.camera_widescreen = new CameraInfo { pos = new Vector3(0, 150, -20), rotation_x = 45, fov = 40 };
		cam_go.AddComponent<SplineControllerEx>();

		GameObject player_go = new GameObject("player");
		player_go.transform.position = new Vector3(0, 30, 60);
		player_controller player = player_go.AddComponent<player_controller>();
		GameObject model = new GameObject("plane_model");
		model.transform.parent = player_go.transform;
		player.plane_models_list = new PlayerPlaneModel[] { model.AddComponent<PlayerPlaneModel>() };

		bonus_manager = new GameObject("bonus_manager").AddComponent<BonusManager>();
		bonus_manager.transform.position = new Vector3(0, 0, 3000);
		new GameObject("bonus_particler").AddComponent<BonusParticler>();

		enemy = Enemy("enemy_plane");
		attack = Attack("attack_1", 200, enemy, 3, null);
		if (extra != null)
			extra();
	}

	// An enemy kept for its pool: the root holds EnemyInfo, its child flies its path and can be
	// destroyed.
	public static EnemyInfo Enemy(string _name)
	{
		GameObject root = new GameObject(_name);
		GameObject child = new GameObject(_name + "_child");
		child.transform.parent = root.transform;
		child.AddComponent<Animation>();
		child.AddComponent<SplineControllerEx>();
		ai_controller_spline ai = child.AddComponent<ai_controller_spline>();
		ai.lights_list = new GameObject[0];
		ai.on_destroy_deactivate_list = new GameObject[0];
		ai.falling_parts = new FallingPart[0];
		ai.airscrew_list = new Transform[0];
		child.AddComponent<destroyable>().is_plane = true;
		EnemyInfo info = root.AddComponent<EnemyInfo>();
		info.enemy_cnt = 4;
		info.child_obj = child;
		return info;
	}

	// An attack whose first child marks where its attackers start; on layer 19 beyond the world
	// clipper it is one of the camera's triggers.
	public static attack_spline Attack(string _name, float _z, EnemyInfo _enemy, int _count, Transform _parent)
	{
		GameObject go = new GameObject(_name);
		go.transform.parent = _parent;
		if (!_parent)
			go.layer = 19;
		go.transform.position = new Vector3(0, 30, _z);
		GameObject start = new GameObject(_name + "_start");
		start.transform.parent = go.transform;
		start.transform.localPosition = new Vector3(0, 0, 250);
		attack_spline a = go.AddComponent<attack_spline>();
		a.attacker = _enemy.child_obj.GetComponent<SplineControllerEx>();
		a.attacker_count = _count;
		a.spawn_delay = 0.5f;
		a.anim_clip = Clip(4);
		return a;
	}

	public static AnimationClip Clip(float _length)
	{
		AnimationClip clip = new AnimationClip();
		clip.SetCurve("", typeof(Transform), "localPosition.z", new AnimationCurve(new Keyframe(0, 0), new Keyframe(_length, -100)));
		return clip;
	}

	// The pooled copies of an enemy that are out (active).
	public static SplineControllerEx[] Flying(EnemyInfo _enemy)
	{
		return Array.FindAll(UnityEngine.Object.FindObjectsOfType<SplineControllerEx>(), c => c.name == _enemy.child_obj.name);
	}

	public static int ActiveEnemies()
	{
		return EnemyManager.s_instance ? EnemyManager.s_instance.GetActiveEnemyCnt() : 0;
	}

	// Runs frames until the condition holds (at most _max frames); false if it never did.
	public static bool RunUntil(Func<bool> _condition, int _max = 1000)
	{
		for (int i = 0; i < _max; i++)
		{
			if (_condition())
				return true;
			EngineLoop.RunFrame();
		}
		return _condition();
	}

	public static void Kill(SplineControllerEx _enemy)
	{
		_enemy.gameObject.SendMessage("OnDamage", 1000f);
	}
}

public class WorldTests
{
	// Job 18: the camera passes an attack trigger; its attackers come out of the pool one after
	// another, fly their path and go back to the pool when it is over.
	[Fact]
	public void CameraPassingAttackTriggerSpawnsAttackersThatFlyTheirPath()
	{
		WorldLevel.Reset();
		WorldLevel.Load();
		Assert.Equal(0, WorldLevel.ActiveEnemies());

		Assert.True(WorldLevel.RunUntil(() => WorldLevel.ActiveEnemies() == 1));
		EngineLoop.RunFrames(40);
		SplineControllerEx[] flying = WorldLevel.Flying(WorldLevel.enemy);
		Assert.Equal(3, flying.Length);
		foreach (SplineControllerEx c in flying)
		{
			Assert.True(c.animation["anim_1"].time > 0);
			Assert.Equal(450f, c.transform.position.z, 3);
		}

		Assert.True(WorldLevel.RunUntil(() => WorldLevel.ActiveEnemies() == 0, 300));
		Assert.Empty(WorldLevel.Flying(WorldLevel.enemy));
	}

	// Job 19: a destroyed enemy is counted, scores and goes back to its pool.
	[Fact]
	public void DestroyedEnemyIsCountedAndReturnsToItsPool()
	{
		WorldLevel.Reset();
		WorldLevel.Load();
		Assert.True(WorldLevel.RunUntil(() => WorldLevel.ActiveEnemies() == 3));
		SplineControllerEx victim = WorldLevel.Flying(WorldLevel.enemy)[0];

		WorldLevel.Kill(victim);
		EngineLoop.RunFrames(2);
		Assert.False(victim.gameObject.activeInHierarchy);
		Assert.Equal(2, WorldLevel.ActiveEnemies());
		Assert.Equal(1, (int)Stats.GetLevelStats().stats_killed[(int)eEnemyType.NONE]);
		Assert.True(globals.GetPlayerScore() > 0);
	}

	// Job 20: the last attacker of a wave drops the attack's bonus; the player flies into it and
	// collects it.
	[Fact]
	public void LastAttackerOfAWaveDropsABonusThePlayerCollects()
	{
		WorldLevel.Reset();
		WorldLevel.extra = () => {
			WorldLevel.attack.bonus_type = eBonusType.BONUS_COIN_100;
			WorldLevel.bonus_manager.coins_cnt = 1000;
		};
		WorldLevel.Load();
		int coins = PlayerInventory.GetCoins();
		Assert.True(WorldLevel.RunUntil(() => WorldLevel.ActiveEnemies() == 3));
		foreach (SplineControllerEx c in WorldLevel.Flying(WorldLevel.enemy))
		{
			Assert.False(BonusParticler.s_instance.IsBonusTypeSpawned(eBonusType.BONUS_COIN_100));
			WorldLevel.Kill(c);
		}
		Assert.True(BonusParticler.s_instance.IsBonusTypeSpawned(eBonusType.BONUS_COIN_100));
		Assert.Equal(900, BonusManager.s_instance.coins_cnt);

		Assert.True(WorldLevel.RunUntil(() => !BonusParticler.s_instance.IsBonusTypeSpawned(eBonusType.BONUS_COIN_100), 300));
		Assert.Equal(coins + 100, PlayerInventory.GetCoins());
	}
}
