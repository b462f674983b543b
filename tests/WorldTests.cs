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
		globals.ClearScoreAndDistance();	// as the menu does when it starts a mission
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
		float start_z = camera_movement.s_camera_pos.z;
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
		Assert.InRange(distance, (int)(camera_movement.s_camera_pos.z - start_z) - 1, (int)(camera_movement.s_camera_pos.z - start_z) + 1);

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

	// An attack's clip holds still for its start delay, slows to its pause speed at its pause time,
	// stays there for the sustain, and runs on at its own speed.
	[Fact]
	public void AttackClipWaitsItsDelayAndPausesOnItsWay()
	{
		WorldLevel.Load(eGameMode.GM_ARCADE, () => {
			attack_spline a = WorldLevel.attack;
			a.attacker_count = 1;
			a.anim_clip = WorldLevel.Clip(6);
			a.anim_start_delay = 1;
			a.anim_pause_time = 2;
			a.anim_pause_sustain = 1;
			a.anim_pause_blend_time = 0.5f;
			a.anim_pause_speed = 0;
		});
		Assert.True(WorldLevel.RunUntil(() => WorldLevel.ActiveEnemies() == 1, 60));
		AnimationState clip = WorldLevel.Flying(WorldLevel.enemy)[0].animation["anim_1"];
		EngineLoop.RunFrames(27);	// 0.9 s
		Assert.Equal(0f, clip.time);
		EngineLoop.RunFrames(33);	// 2 s
		Assert.InRange(clip.time, 0.9f, 1.1f);
		EngineLoop.RunFrames(60);	// 4 s: paused
		Assert.Equal(0f, clip.speed);
		float paused_at = clip.time;
		Assert.InRange(paused_at, 2.1f, 2.4f);
		EngineLoop.RunFrames(15);
		Assert.Equal(paused_at, clip.time);
		EngineLoop.RunFrames(30);	// 5.5 s: on again
		Assert.Equal(1f, clip.speed);
	}

	// An attacker following the camera comes in from its start distance to its follow distance,
	// waits its start delay first, stays its time there, leaves, and goes back to its pool.
	[Fact]
	public void FollowCameraAttackerComesInStaysAndLeaves()
	{
		WorldLevel.Load(eGameMode.GM_ARCADE, () => {
			FollowCamera fc = WorldLevel.attack.gameObject.AddComponent<FollowCamera>();
			fc.follow_camera_start_dist = 200;
			fc.follow_camera_dist = 100;
			fc.follow_camera_end_dist = 200;
			fc.follow_camera_stay_time = 2;
			fc.follow_lerp_time = 1;
			WorldLevel.attack.attacker_count = 1;
			WorldLevel.attack.anim_start_delay = 0.5f;
			WorldLevel.attack.transform.GetChild(0).localPosition = new Vector3(0, -30, 0);
		});
		Assert.True(WorldLevel.RunUntil(() => WorldLevel.ActiveEnemies() == 1, 60));
		Transform root = WorldLevel.Flying(WorldLevel.enemy)[0].transform.root;
		Func<float> ahead = () => root.position.z - camera_movement.s_camera_pos.z;
		EngineLoop.RunFrames(12);
		Assert.Equal(200f, ahead(), 1);	// still waiting
		EngineLoop.RunFrames(45);	// 1.9 s
		Assert.Equal(100f, ahead(), 1);
		Assert.Equal(camera_movement.s_camera_pos.y - 30, root.position.y, 1);
		EngineLoop.RunFrames(45);	// 3.4 s: staying
		Assert.Equal(100f, ahead(), 1);
		Assert.Equal(1, WorldLevel.ActiveEnemies());
		Assert.True(WorldLevel.RunUntil(() => WorldLevel.ActiveEnemies() == 0, 45));
		Assert.True(ahead() > 150);
	}

	// When one attacker of a destroyable path is destroyed, the others learn it after the
	// attack's destroyable time (OnPathDestroy), which here destroys them too.
	[Fact]
	public void DestroyedPathReachesTheOtherAttackersAfterItsTime()
	{
		WorldLevel.Load(eGameMode.GM_ARCADE, () => {
			WorldLevel.attack.destroyable_path = true;
			WorldLevel.attack.destroyable_time = 1;
			WorldLevel.enemy.child_obj.AddComponent<destroyed_counter>().destroyed_count = 1;
		});
		Assert.True(WorldLevel.RunUntil(() => WorldLevel.ActiveEnemies() == 3, 90));
		WorldLevel.Kill(WorldLevel.Flying(WorldLevel.enemy)[0]);
		EngineLoop.RunFrames(15);
		Assert.Equal(2, WorldLevel.ActiveEnemies());
		EngineLoop.RunFrames(30);
		Assert.Equal(0, WorldLevel.ActiveEnemies());
	}

	// Survival plays a chain (use_next_attack) through, holds an attack back until its
	// survival_delay_cnt waves have passed, and otherwise takes the chain start used least.
	[Fact]
	public void SurvivalPlaysChainsAndHoldsDelayedAttacksBack()
	{
		GameplaySurvival survival = null;
		WorldLevel.Load(eGameMode.GM_SURVIVE, () => {
			survival = new GameObject("survival").AddComponent<GameplaySurvival>();
			survival.start_delay = 0;
			survival.attack_list = new SurvivalAttackInfo[] { Wave(survival, "a", 1), Wave(survival, "b", 1), Wave(survival, "c", 1) };
			survival.attack_list[0].use_next_attack = true;
			survival.attack_list[2].attack_template.survival_delay_cnt = 3;
		});
		string order = "";
		int[] used = new int[3];
		for (int frame = 0; frame < 30 * 30 && order.Length < 6; frame++)
		{
			for (int i = 0; i < 3; i++)
				if (survival.attack_list[i].used_cnt != used[i])
				{
					used[i] = survival.attack_list[i].used_cnt;
					order += "abc"[i];
				}
			EngineLoop.RunFrame();
		}
		Assert.Equal("ababcc", order);
	}

	// At the level's end survival keeps its score, distance and difficulty as a checkpoint and
	// plays the level again from it.
	[Fact]
	public void SurvivalLevelEndPlaysTheLevelAgainFromItsCheckpoint()
	{
		WorldLevel.Load(eGameMode.GM_SURVIVE, () => {
			new GameObject("survival").AddComponent<GameplaySurvival>();
			GameObject end = new GameObject("trigger_victory");
			end.layer = 19;
			end.transform.position = new Vector3(0, 0, -30);
			end.AddComponent<Trigger>().survival = true;
			end.AddComponent<EventMissionVictory>();
		});
		player_controller.s_instance.OnAddScore(300);
		int score = globals.GetPlayerScore();
		globals.IncreaseDifficulty();
		Assert.True(WorldLevel.RunUntil(() => Application.loadedLevel == 4, 120));	// the loading screen
		int distance = globals.GetTraveledDistance();
		Assert.InRange(distance, 25, 35);
		Assert.Equal(Application.loadedLevel + 1, globals.LoadCheckpointLevelIndex(eGameMode.GM_SURVIVE));

		Application.LoadLevel(MissionLevel.Mission);	// the loading screen goes on to the level
		EngineLoop.RunFrames(2);
		Assert.Equal(score, globals.GetPlayerScore());
		Assert.Equal(3, globals.s_difficulty);
		Assert.InRange(globals.GetTraveledDistance(), distance - 3, distance);	// as at the level's end
		Assert.False(globals.s_load_check_point);
	}

	// The pickups' rules: health is refilled, a weapon bonus raises the main gun a step and no
	// further than its top, a life adds one up to the most a player may have, points score, and
	// an attack with no bonus drops nothing.
	[Fact]
	public void PickUpRules()
	{
		WorldLevel.Load();
		player_controller player = player_controller.s_instance;
		player.health = 20;
		bonus.PickUp(eBonusType.BONUS_HEALTH);
		Assert.Equal(100f, player.health);
		for (int i = 0; i < 3; i++)
			bonus.PickUp(eBonusType.BONUS_WEAPON);
		Assert.Equal(player.GetMaxWeaponUpgrade(), player.weapon_upgrade);
		for (int i = 0; i < player_controller.s_max_lifes_cnt + 1; i++)
			bonus.PickUp(eBonusType.BONUS_LIFE);
		Assert.Equal(player_controller.s_max_lifes_cnt, player.lifes_cnt.ToInt());
		bonus.PickUp(eBonusType.BONUS_POINTS);
		int score = globals.GetPlayerScore();
		Assert.Equal(Mathf.FloorToInt(bonus.POINTS_VALUE * PlayerInventory.GetScoreMP() + 0.5f), score);

		bonus.SpawnBonus(eBonusType.BONUS_NONE, player_controller.s_player_pos);
		EngineLoop.RunFrames(2);
		Assert.Equal(score, globals.GetPlayerScore());
		Assert.False(BonusParticler.s_instance.IsBonusTypeSpawned(eBonusType.BONUS_POINTS));
	}

	// A plane shot down at speed (its own, measured as it follows the camera) plays the crash clip
	// of its set for how it meets what is ahead (nothing near: a U-turn), faster the faster it was.
	[Fact]
	public void PlaneShotDownAtSpeedPlaysItsCrashClip()
	{
		AnimationClip u_turn = WorldLevel.Clip(3);
		WorldLevel.Load(eGameMode.GM_ARCADE, () => {
			FollowCamera fc = WorldLevel.attack.gameObject.AddComponent<FollowCamera>();
			fc.follow_camera_start_dist = fc.follow_camera_dist = 100;
			fc.follow_camera_stay_time = 10;
			WorldLevel.attack.attacker_count = 1;
			CrashAnimationSet set = WorldLevel.enemy.child_obj.AddComponent<CrashAnimationSet>();
			set.crash_animation_list = new CrashAnimationInfo[] {
				new CrashAnimationInfo { crash_anim_type = eCrashAnimType.CAT_LEFT, crash_animation = WorldLevel.Clip(5), speed_ratio = 1 },
				new CrashAnimationInfo { crash_anim_type = eCrashAnimType.CAT_U_TURN, crash_animation = u_turn, speed_ratio = 0.05f } };
			WorldLevel.enemy.child_obj.GetComponent<ai_controller_spline>().crash_animation_set = set;
		});
		camera_movement.s_speed = 40;
		Assert.True(WorldLevel.RunUntil(() => WorldLevel.ActiveEnemies() == 1, 60));
		SplineControllerEx plane = WorldLevel.Flying(WorldLevel.enemy)[0];
		EngineLoop.RunFrames(10);
		Assert.Equal(40f, plane.GetSpeedVector().magnitude, 1);

		WorldLevel.Kill(plane);
		EngineLoop.RunFrame();
		AnimationState killed = plane.animation["killed"];
		Assert.Same(u_turn, killed.clip);
		Assert.Equal(2f, killed.speed, 2);
	}
}
