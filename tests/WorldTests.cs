using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

// Waves, pools, bonuses and the rules of attacks, survival and pickups, in the missions of
// the Player's level table.
public class WorldTests
{
	public WorldTests()
	{
		Game.Reset();
	}

	static int Active { get { return EnemyManager.GetInstance().GetActiveEnemyCnt(); } }

	// The camera passes the wave's trigger; its fighters come out of the pool one after
	// another, fly their path and shoot, and when it is over go back to the pool once out of view.
	// Further on, the fighters of a formation take their places and then close up into the next.
	[Fact]
	public void CameraPassingTheWaveTriggerSendsItsFightersOut()
	{
		Game.StartMission();
		player_controller.s_instance.GetActivePlaneModel().DeactivateAllWeapons();
		Assert.True(Game.RunUntil(() => Active == 1, 300));
		Game.Frames(10);
		Assert.Equal(1, Active);
		Assert.True(Game.RunUntil(() => Active == 3, 60));
		Game.Frames(2);
		Assert.All(Game.Fighters(), f => Assert.True(f.animation["anim_1"].time > 0));
		Assert.True(Game.RunUntil(() => Array.Exists(Game.All<bullet>(), b => b.name.StartsWith("fighter_bullet")), 90));
		Assert.True(Game.RunUntil(() => Active == 0, 600));

		Vector3 place = Game.Find("B_2").transform.position;
		Assert.True(Game.RunUntil(() => Array.Exists(Game.Fighters(), f => f.transform.position == place), 300));
	}

	// The wave's last fighter shot down drops the attack's coin bonus; the player flies
	// into it and collects it. The next attacks drop bonuses from the mission's budgets: after a
	// coin, a weapon bonus, which raises the main gun. At the victory the boss bonus's shower falls
	// ahead, where the plane collects its middle coin.
	[Fact]
	public void LastFighterOfTheWaveDropsACoinBonusThePlayerCollects()
	{
		Game.StartMission();
		Assert.True(Game.RunUntil(() => BonusParticler.s_instance.IsBonusTypeSpawned(eBonusType.BONUS_COIN_10), 400));
		Assert.Equal(3, (int)Stats.GetLevelStats().stats_killed[(int)eEnemyType.NONE]);
		int coins = PlayerInventory.GetCoins();
		Assert.True(Game.RunUntil(() => !BonusParticler.s_instance.IsBonusTypeSpawned(eBonusType.BONUS_COIN_10), 300));
		Assert.Equal(coins + 10, PlayerInventory.GetCoins());

		Assert.True(Game.RunUntil(() => BonusParticler.s_instance.IsBonusTypeSpawned(eBonusType.BONUS_WEAPON), 600));
		Assert.True(Game.RunUntil(() => !BonusParticler.s_instance.IsBonusTypeSpawned(eBonusType.BONUS_WEAPON), 150));
		Assert.Equal(1, player_controller.s_instance.weapon_upgrade);

		Func<bool> shower = () => BonusParticler.s_instance.IsBonusTypeSpawned(eBonusType.BONUS_COIN_200);
		Assert.True(Game.RunUntil(() => camera_movement.s_camera_pos.z > Levels.LevelLength - 50 && shower(), 600));
		Assert.True(Game.RunUntil(() => !shower(), 60));
	}

	// The level's triggers run their events as the camera passes them: an object is
	// switched on (taking the old one away and bringing a crane to it), the level's music takes
	// over, a warning is shown, the start's message runs the mission start, which switches the
	// searchlights on in turn; a message opens a gate; the camera speeds up behind a screen fade,
	// is raised and brought back to its speed; a message list hands the camera a water light; a
	// held shot stops the camera, its own trigger switches the marker off and fades the music out,
	// and a run list ends it and switches the searchlights off; after the attacks the tail gunner
	// takes the seat and leaves it.
	[Fact]
	public void LevelTriggersRunTheirEvents()
	{
		Game.StartMission();
		AudioSource music = Game.Get<AudioSource>("LevelMusic");
		Transform cam = camera_movement.s_camera_transform;
		Assert.False(music.isPlaying);
		Assert.True(Game.RunUntil(() => Game.Find("Marker"), 150));
		Assert.True(music.isPlaying);
		Assert.False(Game.Find("MarkerOld"));
		Assert.True(Game.RunUntil(() => GuiHud.s_instance.achievement_label.text == "TEXT_ENEMIES_AHEAD", 60));
		Assert.True(Game.RunUntil(() => Game.Find("Searchlight_2"), 60));
		Assert.True(Game.RunUntil(() => Game.Find("Crane").transform.position.x < 2f, 90));
		Assert.True(Game.RunUntil(() => Game.Find("GateDoor").transform.position.x > 35f, 200));
		EventScreenFade fade = Game.Get<EventScreenFade>("Trigger_Speed");
		Assert.True(Game.RunUntil(() => fade.enabled, 300));
		Assert.True(Game.RunUntil(() => camera_movement.s_speed == 40f, 150));
		Assert.True(Game.RunUntil(() => !fade.enabled, 60));
		Assert.True(Game.RunUntil(() => cam.position.y == 220f, 90));
		Assert.True(Game.RunUntil(() => camera_movement.s_speed == 30f && cam.position.y == 160f, 150));
		Transform water = Game.Get<Transform>("WaterLight");
		Assert.True(Game.RunUntil(() => water.position.z > cam.position.z + 150f, 150));
		Assert.True(Game.RunUntil(() => cam.position.z == 440f, 60));
		Game.Frames(55);
		Assert.Equal(440f, cam.position.z);
		Assert.True(Game.RunUntil(() => !Game.Find("Searchlight_2") && !Game.Find("Marker") && music.volume == 0f, 200));
		GameObject tail = TailGunnerController.s_instance.gameObject;
		Assert.True(Game.RunUntil(() => tail.activeSelf, 600));
		Assert.True(Game.RunUntil(() => !tail.activeSelf, 60));
	}

	// Survival sends its waves again and again, harder each round; the distance flown
	// grows with the camera; at the game's end the distance and the best score are saved, the
	// menu's survival result page gives its XP, and the distance page flies the plane out to the
	// run's distance.
	[Fact]
	public void SurvivalKeepsSendingWavesAndSavesDistanceAndBestScore()
	{
		Game.StartMission("Survival", null);
		GameplaySurvival survival = GameplaySurvival.s_instance;
		float start_z = camera_movement.s_camera_pos.z;
		Assert.True(Game.RunUntil(() => survival.attack_list[1].used_cnt == 1, 300));
		Assert.Equal(0, globals.s_difficulty);
		Assert.True(Game.RunUntil(() => survival.attack_list[0].used_cnt == 2, 300));
		Assert.True(globals.s_difficulty > 0);	// a round is over: a step harder
		int score = globals.GetPlayerScore();
		int distance = globals.GetTraveledDistance();
		Assert.True(score > 0);
		Assert.InRange(distance, (int)(camera_movement.s_camera_pos.z - start_z) - 1, (int)(camera_movement.s_camera_pos.z - start_z) + 1);

		globals.GameFinished(GameFinishedReason.GFR_GAME_OVER);
		Assert.Equal(score, globals.GetScoreSurvivalMax());
		Assert.Equal(distance, ObscuredPrefs.GetInt("s_max_distance_survival", 0));

		Assert.True(Game.RunUntil(() => Missions.IsMainMenuLoaded(), 30));
		Game.Frames(30);
		Assert.Equal(eGuiMenuPageType.GMP_SURVIVAL_VICTORY, GuiMenuPage.s_active_page_type);
		Assert.True(PlayerInventory.GetXP() > 1f);
		Assert.True(Game.Click("SURVIVAL_VICTORY_Continue"));
		Game.Click("Survival");
		Game.Click("Next");
		VelvoNia.UIParts.AnimatedObject plane = Game.Get<VelvoNia.UIParts.AnimatedObject>("SurvivalPlane");
		float ratio = 0f;	// of one lap of 1000
		Assert.True(Game.RunUntil(() => (ratio = Math.Max(ratio, plane.GetAnimationRatio())) > 0f && !plane.IsRunning, 300));
		Assert.InRange(ratio, distance / 1000f - 0.05f, distance / 1000f);

		ObscuredPrefs.SetInt("s_last_distance_survival", 4500);	// a run longer than the page's three stars
		ObscuredPrefs.SetInt("s_last_max_distance_survival", 4200);
		Game.Click("Back");
		Game.Click("Next");
		Assert.InRange(Game.Get<VelvoNia.UIParts.AnimatedObject>("SurvivalFlag").GetAnimationRatio(), 4.19f, 4.21f);
		Assert.True(Game.RunUntil(() => (ratio = Math.Max(ratio, plane.GetAnimationRatio())) > 4f && !plane.IsRunning, 900));
		Assert.InRange(ratio, 4.45f, 4.5f);
	}

	// The world effects of a level run their frames without faults: the clipper shows
	// what the camera comes to and hides what it has passed, the shadow camera renders into its
	// shadow map, the clouds, waves, a lightmap light, a lamp's corona and a chimney's smoke; the
	// wave shot down by the tree stirs wind zones whose blast tears its leaves off, and the bunker
	// shot up fades out the crater light under it.
	[Fact]
	public void WorldEffectsRunTheirFramesWithoutFaults()
	{
		System.IO.TextWriter console = Console.Out;
		System.IO.StringWriter log = new System.IO.StringWriter();
		Console.SetOut(log);
		Game.StartMission();
		Assert.False(Game.Find("House"));
		Assert.True(Game.Find("Wreck"));
		Projector crater = Game.Get<Projector>("CraterLight");

		Game.Frames(150);
		Console.SetOut(console);
		Assert.True(Game.Find("House"));
		Assert.False(Game.Find("Wreck"));
		Assert.NotNull(Game.Get<Camera>("ShadowCamera").targetTexture);
		Assert.NotEqual(0f, Game.Get<MeshFilter>("Sea").sharedMesh.vertices[1].y);
		Assert.True(Game.RunUntil(() => Game.Find("TreeLeaves(Clone)"), 300));
		Assert.True(Game.RunUntil(() => !crater.gameObject.activeSelf, 300));
		Assert.True(crater.material.color.r < 0.1f);	// faded from white towards black
		Assert.DoesNotMatch(@"at (WorldClipper|WindZonesManager|ObjectWindZoneData|WindZoneMy|DualLightmapVertexLight|DynamicShadowsRenderer|CameraReplacementShader|uv_clouds|mesh_waves|ProjectorColor|CoronaParticler|particle_simulate)\.", log.ToString());
	}

	// ---- the rules these rest on ----

	// camera_movement sorts a level's triggers by their names, case ignored.
	[Fact]
	public void TriggersSortByNameIgnoringCase()
	{
		ArrayList list = new ArrayList();
		foreach (string name in new[] { "trigger_b", "Trigger_C", "TRIGGER_a" })
			list.Add(new GameObject(name).transform);
		list.Sort(new TriggerComparerName());
		Assert.Equal(new[] { "TRIGGER_a", "trigger_b", "Trigger_C" }, Array.ConvertAll(list.ToArray(), t => ((Transform)t).name));
	}

	// The level's spline event takes the camera along its spline, and the camera scrolls on from
	// its end.
	[Fact]
	public void TheCameraFliesAnEventsSplineAndScrollsOnFromItsEnd()
	{
		Game.StartMission();
		Transform cam = camera_movement.s_camera_transform;
		Assert.True(Game.RunUntil(() => cam.position.y == 150f, 600));
		Game.Frames(20);
		Assert.Equal(150f, cam.position.y, 3);
		Assert.True(Game.RunUntil(() => !camera_movement.s_spline_cam, 60));
		Assert.Equal(430f, cam.position.z, 1);
		Game.Frames(5);
		Assert.InRange(cam.position.z, 434f, 436f);
	}

	// An attack's clip holds still for its start delay, slows to its pause speed at its pause time,
	// stays there for the sustain, and runs on at its own speed.
	[Fact]
	public void AttackClipWaitsItsDelayAndPausesOnItsWay()
	{
		Game.AddToLevel(Game.Mission(), () => {
			attack_spline a = Game.Wave;
			a.attacker_count = 1;
			a.anim_start_delay = 1;
			a.anim_pause_time = 2;
			a.anim_pause_sustain = 1;
			a.anim_pause_blend_time = 0.5f;
			a.anim_pause_speed = 0;
		});
		AnimationState clip = Game.WaveOut()[0].animation["anim_1"];
		Game.Frames(27);	// 0.9 s
		Assert.Equal(0f, clip.time);
		Game.Frames(33);	// 2 s
		Assert.InRange(clip.time, 0.9f, 1.1f);
		Game.Frames(60);	// 4 s: paused
		Assert.Equal(0f, clip.speed);
		float paused_at = clip.time;
		Assert.InRange(paused_at, 2.1f, 2.4f);
		Game.Frames(15);
		Assert.Equal(paused_at, clip.time);
		Game.Frames(30);	// 5.5 s: on again
		Assert.Equal(1f, clip.speed);
	}

	// Attackers following the camera (the level's bombers) come in from their start distance to
	// their follow distance, each to its own place in the wave, wait their start delay first, stay
	// their time there, leave, and go back to their pool.
	[Fact]
	public void FollowCameraAttackerComesInStaysAndLeaves()
	{
		ai_controller_spline[] bombers = Game.WaveOut(w => w.anim_start_delay = 0.5f, "Attack_Bomber");
		Transform root = bombers[1].transform.root;	// the last out
		Func<float> ahead = () => root.position.z - camera_movement.s_camera_pos.z;
		Game.Frames(12);
		Assert.Equal(260f, ahead(), 1);	// still waiting
		Game.Frames(45);	// 1.9 s
		Assert.Equal(170f, ahead(), 1);
		Assert.Equal(30f, root.position.x - bombers[0].transform.root.position.x, 1);
		Game.Frames(30);	// 2.9 s: staying
		Assert.Equal(170f, ahead(), 1);
		Assert.True(Game.RunUntil(() => Game.Attackers(Game.Bombers).Length == 0, 75));
		Assert.True(ahead() > 200);
	}

	// When one bomber of their destroyable path is destroyed, the other learns it after the
	// attack's destroyable time (OnPathDestroy), which here destroys it too.
	[Fact]
	public void DestroyedPathReachesTheOtherAttackersAfterItsTime()
	{
		ai_controller_spline[] bombers = Game.WaveOut(null, "Attack_Bomber");
		bombers[0].SendMessage("OnDamage", 20f);
		Game.Frames(15);
		Assert.Single(Game.Attackers(Game.Bombers));
		Game.Frames(30);
		Assert.Empty(Game.Attackers(Game.Bombers));
	}

	// Survival plays a chain (use_next_attack) through, holds an attack back until its
	// survival_delay_cnt waves have passed, and otherwise takes the chain start used least.
	[Fact]
	public void SurvivalPlaysChainsAndHoldsDelayedAttacksBack()
	{
		int survival_level = Game.Mission(MissionId.SURVIVAL_JAPAN_1);
		Game.AddToLevel(survival_level, () => {
			GameplaySurvival s = Game.Get<GameplaySurvival>("GameplaySurvival");
			attack_spline held = UnityEngine.Object.Instantiate(s.attack_list[1].attack_template);
			held.transform.parent = s.transform;
			held.survival_delay_cnt = 3;
			s.attack_list = new[] { s.attack_list[0], s.attack_list[1], new SurvivalAttackInfo { attack_template = held } };
			foreach (SurvivalAttackInfo info in s.attack_list)
				info.next_attack_delay = info.attack_template.survival_next_attack_delay = 0;
		});
		Game.StartMission("Survival", null);
		SurvivalAttackInfo[] list = GameplaySurvival.s_instance.attack_list;
		string order = "";
		int[] used = new int[3];
		for (int frame = 0; frame < 25 * 30 && order.Length < 5; frame++)
		{
			for (int i = 0; i < 3; i++)
				if (list[i].used_cnt != used[i])
				{
					used[i] = list[i].used_cnt;
					order += "abc"[i];
				}
			Game.Frames(1);
		}
		Assert.Equal("ababc", order);
	}

	// At the level's end survival keeps its score, distance, difficulty and life budget as a checkpoint and
	// plays the level again from it, through its loading screen.
	[Fact]
	public void SurvivalLevelEndPlaysTheLevelAgainFromItsCheckpoint()
	{
		Game.StartMission("Survival", null);
		int loading = Application.loadedLevel - 1;
		Assert.True(Game.RunUntil(() => Application.loadedLevel == loading, 1500));
		int score = globals.GetPlayerScore(), difficulty = globals.s_difficulty, distance = globals.GetTraveledDistance();
		Assert.True(score > 0 && difficulty > 0);
		Assert.Equal(loading + 1, globals.LoadCheckpointLevelIndex(eGameMode.GM_SURVIVE));

		Game.Click("TapToStart");
		Game.Frames(2);
		Assert.Equal(score, globals.GetPlayerScore());
		Assert.Equal(difficulty, globals.s_difficulty);
		Assert.InRange(globals.GetTraveledDistance(), distance - 3, distance);
		Assert.False(globals.s_load_check_point);
		Assert.Equal(PlayerPrefs.GetInt("b_life_cnt" + globals.GetGMSufix(), -1), BonusManager.s_instance.life_cnt);
	}

	// The pickups' rules: health is refilled, a life adds one up to the most a player may have,
	// points score, and no bonus drops nothing.
	[Fact]
	public void PickUpRules()
	{
		Game.StartMission();
		player_controller player = player_controller.s_instance;
		player.health = 20;
		bonus.PickUp(eBonusType.BONUS_HEALTH);
		Assert.Equal(100f, player.health);
		for (int i = 0; i < player_controller.s_max_lifes_cnt + 1; i++)
			bonus.PickUp(eBonusType.BONUS_LIFE);
		Assert.Equal(player_controller.s_max_lifes_cnt, player.lifes_cnt.ToInt());
		bonus.PickUp(eBonusType.BONUS_POINTS);
		int score = globals.GetPlayerScore();
		Assert.Equal(Mathf.FloorToInt(bonus.POINTS_VALUE * PlayerInventory.GetScoreMP() + 0.5f), score);

		bonus.SpawnBonus(eBonusType.BONUS_NONE, player_controller.s_player_pos);
		Game.Frames(2);
		Assert.Equal(score, globals.GetPlayerScore());
		Assert.False(BonusParticler.s_instance.IsBonusTypeSpawned(eBonusType.BONUS_POINTS));
	}

	// A plane shot down at speed (its own, measured as it follows the camera) plays the crash clip
	// of its set for how it meets what is ahead (nothing near: a U-turn), faster the faster it was;
	// falling, it explodes where its wing meets the ground and goes back to its pool.
	[Fact]
	public void PlaneShotDownAtSpeedPlaysItsCrashClip()
	{
		ai_controller_spline plane = Game.WaveOut(w => { w.attacker_count = 1; w.fall_frequency = eFallFrequencyType.FFT_ALWAYS; }, "Attack_Bomber")[0];
		Game.Frames(40);	// staying
		Assert.Equal(camera_movement.s_speed, plane.GetComponent<SplineControllerEx>().GetSpeedVector().magnitude, 1);

		plane.SendMessage("OnDamage", 20f);
		Game.Frames(1);
		AnimationState killed = plane.animation["killed"];
		Assert.Same(plane.crash_animation_set.GetCrashAnimationInfo(eCrashAnimType.CAT_U_TURN).crash_animation, killed.clip);
		Assert.Equal(camera_movement.s_speed * 0.05f, killed.speed, 2);
		Assert.True(Game.RunUntil(() => !plane.gameObject.activeInHierarchy, 150));
	}
}
