using System;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

// What the world tests add to the shared test mission (MissionLevel): the camera's path
// controller, the explosion list, the bonus manager and its pickups, and an attack trigger whose
// attackers come from an EnemyInfo pool.
static class WorldLevel
{
	public static EnemyInfo enemy;
	public static attack_spline attack;
	public static BonusManager bonus_manager;
	public static StringWriter log;

	// The shared mission in the given mode, with this file's additions and the test's own (_extra),
	// loaded and its first frame run.
	public static void Load(eGameMode _game_mode = eGameMode.GM_ARCADE, Action _extra = null)
	{
		MissionLevel.Reset();
		globals.s_game_mode = (int)_game_mode;
		Wrap(MissionLevel.Mission, _extra);
		MissionLevel.Load();
	}

	// The level at _ix gets this file's additions after its own objects.
	public static void Wrap(int _ix, Action _extra)
	{
		log = new StringWriter();
		Console.SetOut(log);
		var level = Application.levelTable[_ix];
		Application.levelTable[_ix] = (level.name, () => {
			level.create();
			GameObject.Find("Main Camera").AddComponent<SplineControllerEx>();
			new GameObject("1_explosions").AddComponent<ExplosionSetList>();
			bonus_manager = new GameObject("bonus_manager").AddComponent<BonusManager>();
			bonus_manager.transform.position = new Vector3(0, 0, 1000);
			new GameObject("bonus_particler").AddComponent<BonusParticler>();
			enemy = Enemy("enemy_plane");
			attack = Attack("attack_1", -50, enemy, 3, null);
			if (_extra != null)
				_extra();
		});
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
		ai.lights_list = ai.on_destroy_deactivate_list = new GameObject[0];
		ai.falling_parts = new FallingPart[0];
		ai.airscrew_list = new Transform[0];
		child.AddComponent<destroyable>().is_plane = true;
		EnemyInfo info = root.AddComponent<EnemyInfo>();
		info.enemy_cnt = 4;
		info.child_obj = child;
		return info;
	}

	// An attack whose first child marks where its attackers start, 110 ahead of it; on layer 19 it
	// is one of the camera's triggers.
	public static attack_spline Attack(string _name, float _z, EnemyInfo _enemy, int _count, Transform _parent)
	{
		GameObject go = new GameObject(_name);
		go.transform.parent = _parent;
		if (!_parent)
			go.layer = 19;
		go.transform.position = new Vector3(0, 100, _z);
		GameObject start = new GameObject(_name + "_start");
		start.transform.parent = go.transform;
		start.transform.localPosition = new Vector3(0, 0, 110);
		attack_spline a = go.AddComponent<attack_spline>();
		a.attacker = _enemy.child_obj.GetComponent<SplineControllerEx>();
		a.attacker_count = _count;
		a.spawn_delay = 0.5f;
		a.shoots_cnt = 0;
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

	// Runs frames until the condition holds, at most _max of them; false if it never did.
	public static bool RunUntil(Func<bool> _condition, int _max)
	{
		for (int i = 0; i < _max && !_condition(); i++)
			EngineLoop.RunFrame();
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
	// another and fly their path; when it is over they go back to the pool once out of view.
	[Fact]
	public void CameraPassingAttackTriggerSpawnsAttackersThatFlyTheirPath()
	{
		WorldLevel.Load();
		Assert.Equal(0, WorldLevel.ActiveEnemies());

		Assert.True(WorldLevel.RunUntil(() => WorldLevel.ActiveEnemies() == 1, 60));
		EngineLoop.RunFrames(40);
		SplineControllerEx[] flying = WorldLevel.Flying(WorldLevel.enemy);
		Assert.Equal(3, flying.Length);
		foreach (SplineControllerEx c in flying)
		{
			Assert.True(c.animation["anim_1"].time > 0);
			Assert.Equal(60f, c.transform.position.z, 3);
		}

		EngineLoop.RunFrames(120);	// the path is over, but the camera still sees them
		Assert.Equal(3, WorldLevel.ActiveEnemies());
		Assert.True(WorldLevel.RunUntil(() => WorldLevel.ActiveEnemies() == 0, 300));
		Assert.Empty(WorldLevel.Flying(WorldLevel.enemy));
	}

	// Job 19: a shot-down plane that falls goes on falling, and goes back to its pool once it has
	// fallen out of view (past the camera's far plane), before its fall's 20 s are up.
	[Fact]
	public void FallingPlaneReturnsToItsPoolOnceOutOfView()
	{
		WorldLevel.Load(eGameMode.GM_ARCADE, () => WorldLevel.attack.fall_frequency = eFallFrequencyType.FFT_ALWAYS);
		Assert.True(WorldLevel.RunUntil(() => WorldLevel.ActiveEnemies() == 1, 60));
		SplineControllerEx victim = WorldLevel.Flying(WorldLevel.enemy)[0];
		float y = victim.transform.position.y;

		WorldLevel.Kill(victim);
		EngineLoop.RunFrames(30);
		Assert.True(victim.gameObject.activeInHierarchy);
		Assert.True(victim.transform.position.y < y);
		Assert.True(WorldLevel.RunUntil(() => !victim.gameObject.activeInHierarchy, 15 * 30));
		Assert.Equal(1, (int)Stats.GetLevelStats().stats_killed[(int)eEnemyType.NONE]);
	}

	// Job 20: the last attacker of a wave drops the attack's bonus; the player flies into it and
	// collects it.
	[Fact]
	public void LastAttackerOfAWaveDropsABonusThePlayerCollects()
	{
		WorldLevel.Load(eGameMode.GM_ARCADE, () => {
			WorldLevel.attack.bonus_type = eBonusType.BONUS_COIN_100;
			WorldLevel.bonus_manager.coins_cnt = 1000;
		});
		int coins = PlayerInventory.GetCoins();
		Assert.True(WorldLevel.RunUntil(() => WorldLevel.ActiveEnemies() == 3, 90));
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
		GameObject hidden = null, receiver = null;
		WorldLevel.Load(eGameMode.GM_ARCADE, () => {
			GameObject trigger_go = new GameObject("trigger_events");
			trigger_go.layer = 19;
			trigger_go.transform.position = new Vector3(0, 0, -30);
			trigger_go.AddComponent<Trigger>();
			hidden = new GameObject("hidden");
			hidden.SetActive(false);
			trigger_go.AddComponent<EventActivate>().activate_objects = new GameObject[] { hidden };
			receiver = new GameObject("receiver");
			receiver.AddComponent<Trigger>().trigger_message = TriggerMessage.TM_OnRunTrigger;
			EventMessage message = trigger_go.AddComponent<EventMessage>();
			message.send_to_object = receiver;
			message.message_string = "OnTriggerDisable";
			Spline spline = new GameObject("camera_spline").AddComponent<Spline>();
			foreach (float z in new float[] { -20, 100 })
			{
				GameObject point = new GameObject("point");
				point.transform.parent = spline.transform;
				point.transform.position = new Vector3(0, 120, z);
			}
			EventCameraSpline fly = trigger_go.AddComponent<EventCameraSpline>();
			fly.spline_main_camera = true;
			fly.spline_parent = spline;
		});
		Transform cam = camera_movement.s_camera_transform;

		Assert.True(WorldLevel.RunUntil(() => hidden.activeSelf, 120));
		Assert.False(receiver.GetComponent<Trigger>().RunEvents());	// the message switched it off
		EngineLoop.RunFrames(180);
		Assert.True(camera_movement.s_spline_cam);
		Assert.Equal(120f, cam.position.y, 3);
		Assert.InRange(cam.position.z, 30f, 50f);

		Assert.True(WorldLevel.RunUntil(() => !camera_movement.s_spline_cam, 300));
		Assert.Equal(100f, cam.position.z, 1);
		EngineLoop.RunFrames(30);
		Assert.InRange(cam.position.z, 109f, 111f);
	}

	// Job 25: the victory event at the level's end gives the boss bonus and ends the arcade
	// mission: its best score is kept, and back in the menu the next part is unlocked.
	[Fact]
	public void VictoryEventEndsTheMissionAndUnlocksTheNextPart()
	{
		MissionLevel.Reset();
		var mission = Application.levelTable[MissionLevel.Mission];
		MenuLevel.Reset();
		MenuLevel.WithBilling = false;
		Application.levelTable[MissionLevel.Mission] = mission;
		WorldLevel.Wrap(MissionLevel.Mission, () => {
			GameObject end = new GameObject("trigger_victory");
			end.layer = 19;
			end.transform.position = new Vector3(0, 0, -30);
			end.AddComponent<Trigger>();
			EventMissionVictory victory = end.AddComponent<EventMissionVictory>();
			victory.bonus_delay = 1;
			victory.victory_delay = 2;
		});
		MenuLevel.Load();
		MenuLevel.Click("open_arcade");
		MenuLevel.Click("next");
		MenuLevel.Click("next");
		MenuLevel.Click("next");
		Application.LoadLevel(MissionLevel.Mission);
		Assert.False(Missions.IsMissionPartUnlocked(MissionId.BERLIN_2, 2, 0));

		Assert.True(WorldLevel.RunUntil(() => Missions.IsMainMenuLoaded(), 300));
		Assert.True(globals.GetScoreArcadeMissionLast() >= 200);	// the boss bonus scores 200
		Assert.Equal(globals.GetScoreArcadeMissionLast(), Missions.GetMissionPartData(MissionId.BERLIN_2, 1, 0).GetScore());
		MenuLevel.Frames(3);
		Assert.True(Missions.IsMissionPartUnlocked(MissionId.BERLIN_2, 2, 0));
	}

	// The survival object of a level with its attack templates.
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
		SurvivalAttackInfo wave = null;
		WorldLevel.Load(eGameMode.GM_SURVIVE, () => {
			GameplaySurvival survival = new GameObject("survival").AddComponent<GameplaySurvival>();
			survival.start_delay = 1;
			survival.attack_list = new SurvivalAttackInfo[] { wave = Wave(survival, "wave", 2) };
		});
		EnemyInfo wave_enemy = wave.attack_template.attacker.GetEnemyInfo();
		EngineLoop.RunFrames(30);
		Assert.Empty(WorldLevel.Flying(WorldLevel.enemy));	// the level's own plane attack is not for survival

		Assert.True(WorldLevel.RunUntil(() => WorldLevel.Flying(wave_enemy).Length == 1, 60));
		Assert.True(WorldLevel.RunUntil(() => wave.used_cnt == 2, 200));
		Assert.Equal(3, globals.s_difficulty);	// a round is over: a step harder, one attacker more
		Assert.True(WorldLevel.RunUntil(() => WorldLevel.Flying(wave_enemy).Length == 3, 60));
		WorldLevel.Kill(WorldLevel.Flying(wave_enemy)[0]);
		int score = globals.GetPlayerScore();
		int distance = globals.GetTraveledDistance();
		Assert.True(score > 0);
		Assert.InRange(distance, 40, 60);	// 10 a second for about 5 s

		globals.GameFinished(GameFinishedReason.GFR_GAME_OVER);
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
		GameObject house = null, passed = null, tree = null;
		Camera shadow_camera = null;
		Mesh sea = null;
		Projector projector = null;
		WorldLevel.Load(eGameMode.GM_ARCADE, () => {
			house = new GameObject("house");
			passed = new GameObject("passed");
			WorldClipper clipper = GameObject.Find("world_clipper").GetComponent<WorldClipper>();
			clipper.renderer_list_check_in = new MyRendererInfo[] { new MyRendererInfo { m_object = house, m_min_z = -30, m_max_z = 400 } };
			clipper.renderer_list_check_out = new MyRendererInfo[] { new MyRendererInfo { m_object = passed, m_min_z = -100, m_max_z = -50 } };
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
			projector.gameObject.AddComponent<ProjectorColor>().auto_deactivate = true;
			WindZonesManager wind = new GameObject("wind").AddComponent<WindZonesManager>();
			wind.materials_list = new WindZoneMaterialData[0];
			wind.tree_explosion_curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
			tree = new GameObject("tree");
			tree.layer = 17;
			tree.transform.position = new Vector3(0, 0, 100);
			tree.AddComponent<BoxCollider>();
			tree.AddComponent<MeshRenderer>().sharedMaterial = new Material(new Shader());
			new GameObject("lamp").AddComponent<DualLightmapVertexLight>().renderers_list = new Renderer[] { tree.renderer };
		});
		Assert.False(house.activeSelf);
		Assert.True(passed.activeSelf);
		Assert.NotNull(WindZonesManager.s_instance.AddWindZone(7, new Vector3(0, 0, 105), 20, 1));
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
