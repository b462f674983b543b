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
	public static WorldClipper clipper;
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
		WorldLevel.clipper = clipper.AddComponent<WorldClipper>();
		WorldLevel.clipper.renderer_list_check_in = new MyRendererInfo[0];
		WorldLevel.clipper.renderer_list_check_out = new MyRendererInfo[0];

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

	// Job 21: the camera passes a level trigger; its events run: an object is switched on, a
	// message is sent, and the camera flies the event's spline, then scrolls on from its end.
	[Fact]
	public void LevelTriggerRunsItsEventsAndTheCameraFliesTheSpline()
	{
		WorldLevel.Reset();
		GameObject hidden = null, receiver = null;
		WorldLevel.extra = () => {
			GameObject trigger_go = new GameObject("trigger_events");
			trigger_go.layer = 19;
			trigger_go.transform.position = new Vector3(0, 0, 100);
			trigger_go.AddComponent<Trigger>();
			hidden = new GameObject("hidden");
			hidden.SetActive(false);
			trigger_go.AddComponent<EventActivate>().activate_objects = new GameObject[] { hidden };
			receiver = new GameObject("receiver");
			receiver.AddComponent<Trigger>().trigger_message = TriggerMessage.TM_OnRunTrigger;
			receiver.AddComponent<EventActivate>().activate_objects = new GameObject[0];
			EventMessage message = trigger_go.AddComponent<EventMessage>();
			message.send_to_object = receiver;
			message.message_string = "OnTriggerDisable";
			Spline spline = new GameObject("camera_spline").AddComponent<Spline>();
			GameObject p0 = new GameObject("p0"), p1 = new GameObject("p1");
			p0.transform.parent = spline.transform;
			p1.transform.parent = spline.transform;
			p0.transform.position = new Vector3(0, 100, 150);
			p1.transform.position = new Vector3(0, 100, 450);
			EventCameraSpline fly = trigger_go.AddComponent<EventCameraSpline>();
			fly.spline_main_camera = true;
			fly.spline_parent = spline;
		};
		WorldLevel.Load();
		Transform cam = camera_movement.s_camera_transform;

		Assert.True(WorldLevel.RunUntil(() => hidden.activeSelf, 300));
		Assert.False(receiver.GetComponent<Trigger>().RunEvents());	// the message switched it off
		EngineLoop.RunFrames(150);
		Assert.True(camera_movement.s_spline_cam);
		Assert.Equal(100f, cam.position.y, 3);
		Assert.InRange(cam.position.z, 250f, 350f);

		Assert.True(WorldLevel.RunUntil(() => !camera_movement.s_spline_cam, 300));
		float end_z = cam.position.z;
		Assert.InRange(end_z, 440f, 460f);
		EngineLoop.RunFrames(30);
		Assert.InRange(cam.position.z, end_z + 25f, end_z + 35f);
	}

	// The survival object of a level with one attack template and its own enemy pool.
	static GameplaySurvival Survival(params SurvivalAttackInfo[] _attacks)
	{
		GameplaySurvival survival = new GameObject("survival").AddComponent<GameplaySurvival>();
		survival.start_delay = 1;
		survival.attack_list = _attacks;
		return survival;
	}

	static SurvivalAttackInfo Wave(GameplaySurvival _survival, string _name, int _count)
	{
		attack_spline a = WorldLevel.Attack(_name, 0, WorldLevel.Enemy(_name + "_plane"), _count, _survival.transform);
		a.anim_clip = WorldLevel.Clip(2);
		a.survival_next_attack_delay = 1;
		return new SurvivalAttackInfo { attack_template = a };
	}

	// Job 26: survival sends its waves again and again, harder each round; the distance flown
	// grows with the camera; at the game's end the distance and the best score are saved.
	[Fact]
	public void SurvivalKeepsSendingWavesAndSavesDistanceAndBestScore()
	{
		WorldLevel.Reset(eGameMode.GM_SURVIVE);
		SurvivalAttackInfo wave = null;
		WorldLevel.extra = () => { GameplaySurvival s = Survival(); s.attack_list = new SurvivalAttackInfo[] { wave = Wave(s, "wave", 2) }; };
		WorldLevel.Load();
		Assert.Empty(WorldLevel.Flying(WorldLevel.enemy));	// the level's own plane attack is not for survival

		Assert.True(WorldLevel.RunUntil(() => WorldLevel.Flying(wave.attack_template.attacker.GetEnemyInfo()).Length == 1, 60));
		Assert.True(WorldLevel.RunUntil(() => wave.used_cnt == 2, 200));
		Assert.Equal(3, globals.s_difficulty);	// a round is over: one step harder, one attacker more
		Assert.True(WorldLevel.RunUntil(() => WorldLevel.Flying(wave.attack_template.attacker.GetEnemyInfo()).Length == 3, 60));
		WorldLevel.Kill(WorldLevel.Flying(wave.attack_template.attacker.GetEnemyInfo())[0]);
		int score = globals.GetPlayerScore();
		int distance = globals.GetTraveledDistance();
		Assert.True(score > 0);
		Assert.InRange(distance, 120, 160);	// 30 a second for about 4.6 s

		player_controller.s_instance.OnDamage(100000);	// no lives left: game over
		Assert.Equal(score, globals.GetScoreSurvivalMax());
		Assert.Equal(distance, ObscuredPrefs.GetInt("s_max_distance_survival", 0));
		Assert.Equal(distance, ObscuredPrefs.GetInt("s_last_distance_survival", 0));
	}

	// Job 29: the world effects of a level run their frames without faults: the clipper shows
	// what the camera comes to and hides what it has passed, the shadow camera renders into its
	// shadow map, clouds, waves, a wind zone over a tree, a lightmap light and a fading projector.
	[Fact]
	public void WorldEffectsRunTheirFramesWithoutFaults()
	{
		WorldLevel.Reset();
		GameObject house = null, passed = null, tree = null;
		Camera shadow_camera = null;
		Mesh sea = null;
		Projector projector = null;
		WorldLevel.extra = () => {
			house = new GameObject("house");
			passed = new GameObject("passed");
			WorldLevel.clipper.renderer_list_check_in = new MyRendererInfo[] { new MyRendererInfo { m_object = house, m_min_z = 150, m_max_z = 400 } };
			WorldLevel.clipper.renderer_list_check_out = new MyRendererInfo[] { new MyRendererInfo { m_object = passed, m_min_z = 0, m_max_z = 60 } };
			shadow_camera = new GameObject("shadow_camera").AddComponent<Camera>();
			shadow_camera.gameObject.AddComponent<CameraReplacementShader>().replacement_shader = new Shader();
			new GameObject("shadows").AddComponent<DynamicShadowsRenderer>().transform.parent = shadow_camera.transform;
			uv_clouds clouds = new GameObject("clouds").AddComponent<uv_clouds>();
			clouds.camera_cloud = shadow_camera;
			clouds.reflection_objects = clouds.rain_splashes_objects = clouds.rain_falling_objects = new GameObject[0];
			clouds.fog_shaders = new Shader[0];
			sea = new Mesh { vertices = new Vector3[] { Vector3.zero, Vector3.right, Vector3.forward } };
			GameObject waves = new GameObject("sea");
			waves.AddComponent<MeshFilter>().sharedMesh = sea;
			waves.AddComponent<mesh_waves>();
			projector = new GameObject("crater_light").AddComponent<Projector>();
			projector.material = new Material(new Shader());
			ProjectorColor fade = projector.gameObject.AddComponent<ProjectorColor>();
			fade.auto_deactivate = true;
			WindZonesManager wind = new GameObject("wind").AddComponent<WindZonesManager>();
			wind.materials_list = new WindZoneMaterialData[0];
			wind.tree_explosion_curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
			tree = new GameObject("tree");
			tree.layer = 17;
			tree.transform.position = new Vector3(0, 0, 300);
			tree.AddComponent<BoxCollider>();
			tree.AddComponent<MeshRenderer>().sharedMaterial = new Material(new Shader());
			DualLightmapVertexLight light = new GameObject("lamp").AddComponent<DualLightmapVertexLight>();
			light.renderers_list = new Renderer[] { tree.renderer };
		};
		WorldLevel.Load();
		Assert.False(house.activeSelf);
		Assert.True(passed.activeSelf);
		Assert.NotNull(WindZonesManager.s_instance.AddWindZone(7, new Vector3(0, 0, 305), 20, 1));
		projector.gameObject.SendMessage("OnDestroyMy");

		EngineLoop.RunFrames(150);
		Assert.True(house.activeSelf);
		Assert.False(passed.activeSelf);
		Assert.NotNull(shadow_camera.targetTexture);
		Assert.True(Shader.IsKeywordEnabled("LANVORA_CLOUDS_ON"));
		Assert.NotEqual(0f, sea.vertices[1].y);
		Assert.False(projector.gameObject.activeSelf);
		Assert.True(projector.material.color.r < 0.1f);	// faded from white towards black
		Assert.DoesNotMatch(@"at (WorldClipper|WindZonesManager|ObjectWindZoneData|DualLightmapVertexLight|DynamicShadowsRenderer|CameraReplacementShader|uv_clouds|mesh_waves|ProjectorColor)\.", WorldLevel.log.ToString());
	}
}
