using UnityEngine;
using VelvoNia;

// A mission level (index i*2+5, mission i of Missions.s_mission_info_list): globals, the quality
// and render settings, the world clipper (tag "Cell"), the main camera with camera_movement, the
// player's plane, the enemy weapon sets ("1_weapons"), the explosions, the level's triggers on
// layer 19 (a message, a music change and an activation at the start, one attack wave of pooled
// fighters, a camera speed change with a screen fade, a text event, the level events of
// Levels.Events.cs, and the victory at the end),
// the bonus manager, the HUD with its pause, revive and full-game pages, the pause menu
// (gui_pause_menu with the in-game GuiSettings) and the older result screens. The tutorial mission
// (BERLIN_4) holds its tutorial events; the survival mission holds GameplaySurvival.
// The attacks after the first wave, the bonus budgets and the victory shower's point are in
// Levels.Enemies.cs.
public static partial class Levels
{
	public const int TriggerLayer = 19, EnemyLayer = 9, PlayerLayer = 10;
	public const float LevelLength = 1200f;

	static void Mission(int missionIx)
	{
		MissionId id = Missions.s_mission_info_list[missionIx].mission_id;
		Go("globals").AddComponent<globals>();
		MissionQuality();
		GameObject cell = Go("WorldClipper");
		cell.tag = "Cell";
		WorldClipper clipper = cell.AddComponent<WorldClipper>();
		MissionCamera();
		WorldEffects(clipper);
		Player(new Vector3(0f, 20f, 20f));
		TailGunner();
		Music("Music");
		WeaponSets();
		ExplosionSet explosions = Effects();

		GameObject level = Go("Level");
		Trigger start = LevelTrigger(level, "Trigger_Start", 10f);
		EventMessage message = start.gameObject.AddComponent<EventMessage>();
		message.message_string = "OnRunTrigger";
		start.gameObject.AddComponent<EventMusic>().music = Music("LevelMusic");
		GameObject marker = Go("Marker", level, false);
		start.gameObject.AddComponent<EventActivate>().activate_objects = new GameObject[] { marker };
		Trigger speed = LevelTrigger(level, "Trigger_Speed", 200f);
		speed.gameObject.AddComponent<EventCameraSpeed>().camera_speed = 40f;
		EventScreenFade fade = speed.gameObject.AddComponent<EventScreenFade>();
		fade.fade_out_len = fade.fade_in_len = 0.5f;
		SplineControllerEx fighter = FighterPrefab(explosions);
		Wave(level, "Attack_Fighters", 100f, fighter, 3);
		MissionExtras(level, explosions, fighter);
		Trigger bonusTrigger = LevelTrigger(level, "Trigger_Bonus", 300f);
		bonusTrigger.gameObject.AddComponent<EventShowText>().show_info_text_id = TextID.TEXT_BONUS;
		Trigger end = LevelTrigger(level, "Trigger_Victory", LevelLength - 50f);
		EventMissionVictory victory = end.gameObject.AddComponent<EventMissionVictory>();
		victory.bonus_delay = 1f;
		victory.victory_delay = 3f;
		message.send_to_object = LevelEvents(level);

		Go("BonusParticler").AddComponent<BonusParticler>();
		BonusManager bonuses = Go("BonusManager").AddComponent<BonusManager>();
		bonuses.transform.position = new Vector3(0f, 0f, LevelLength);
		bonuses.easy_difficulty = bonuses.medium_difficulty = bonuses.hard_difficulty = new BonusManagerInfo();
		Bonuses(bonuses, victory);
		Attacks(level, explosions);

		if (id == MissionId.BERLIN_4)
			TutorialEvents(level);
		if (id == MissionId.SURVIVAL_JAPAN_1)
			Survival(level, fighter);
		FullGameOffer(level);

		Hud();
		PauseMenu();
		Go("GameOverOld").AddComponent<gui_game_over>();
		Go("VictoryOld").AddComponent<gui_victory>();
	}

	static void MissionQuality()
	{
		RenderSettingsMy render = Go("RenderSettings").AddComponent<RenderSettingsMy>();
		render.clouds_texture = Tex("clouds");
		render.fog_texture = Tex("fog");
		render.reflection_objects = new GameObject[] { Go("StreetReflection") };
		render.dynamic_clouds = new GameObject[] { Go("CloudShadows", null, false) };
		QualityManager quality = Go("QualityManager").AddComponent<QualityManager>();
		quality.quality_list = new QualityInfo[]
		{
			new QualityInfo { platform_type = QualityPlatform.PC_Mac, disable_objects = new GameObject[0] }
		};
	}

	static void MissionCamera()
	{
		GameObject cam = Go("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		cam.AddComponent<SplineControllerEx>();
		camera_movement movement = cam.AddComponent<camera_movement>();
		movement.speed = 30f;
		movement.camera_normal = new CameraInfo { pos = new Vector3(0f, 160f, -100f), rotation_x = 55f, fov = 35f, clip_near = 1f, clip_far = 1000f };
		movement.camera_widescreen = new CameraInfo { pos = new Vector3(0f, 150f, -120f), rotation_x = 50f, fov = 35f, clip_near = 1f, clip_far = 1000f };
		movement.camera_mac = new CameraInfo { use_default = true };
		cam.transform.position = movement.camera_normal.pos;

		GameObject airplane = Go("AirplaneCamera");
		gui_airplane preview = airplane.AddComponent<gui_airplane>();
		preview.airplane_camera = airplane.AddComponent<Camera>();
		preview.airplane_camera.enabled = false;
	}

	// The world's effects: a house the clipper shows as the camera comes to it and a wreck it hides
	// once passed, the shadow camera with its renderer, the clouds, the sea's waves, and a tree (by
	// the first wave's path) that the explosions' wind zones bend, a lightmap light shines on and
	// the level's wind zone blows over.
	static void WorldEffects(WorldClipper clipper)
	{
		clipper.renderer_list_check_in = new MyRendererInfo[] { new MyRendererInfo { m_object = Go("House", null, false), m_min_z = 0f, m_max_z = 100f } };
		clipper.renderer_list_check_out = new MyRendererInfo[] { new MyRendererInfo { m_object = Go("Wreck"), m_min_z = -150f, m_max_z = -50f } };
		Camera shadows = Go("ShadowCamera").AddComponent<Camera>();
		shadows.gameObject.AddComponent<CameraReplacementShader>().replacement_shader = new Shader();
		Go("DynamicShadows", shadows.gameObject).AddComponent<DynamicShadowsRenderer>();
		uv_clouds clouds = Go("Clouds").AddComponent<uv_clouds>();
		clouds.camera_cloud = shadows;
		GameObject sea = Go("Sea");
		sea.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[] { Vector3.zero, Vector3.right, Vector3.forward } };
		sea.AddComponent<mesh_waves>();
		GameObject tree = Go("Tree");
		tree.layer = 17;
		tree.transform.position = new Vector3(30f, 0f, 330f);
		tree.AddComponent<BoxCollider>();
		tree.AddComponent<MeshRenderer>().sharedMaterial = new Material(new Shader());
		Go("Lamp").AddComponent<DualLightmapVertexLight>().renderers_list = new Renderer[] { tree.renderer };
		Go("WindZone", tree).AddComponent<WindZoneMy>().radius = 30f;
	}

	// The enemies' weapon sets: a gun each for planes, big planes and tanks.
	static void WeaponSets()
	{
		GameObject root = Go("1_weapons");
		WeaponSetList sets = root.AddComponent<WeaponSetList>();
		bullet shot = BulletPrefab("enemy_bullet", 60f, 5f, false);
		sets.weapon_set_default = WeaponSetOf(root, "WeaponSetDefault", shot);
		sets.weapon_set_big_plane = BigPlaneWeaponSet(root);
		sets.weapon_set_tank = WeaponSetOf(root, "WeaponSetTank", shot);
	}

	static WeaponSet WeaponSetOf(GameObject root, string name, bullet shot)
	{
		WeaponSet set = Child<WeaponSet>(root, name);
		set.weapons_list = new WeaponListInfo[]
		{
			new WeaponListInfo { weapon = Gun(set.gameObject, name + "_Gun", shot, 1f), weapon_type = EnemyWeaponType.EWT_DEFAULT }
		};
		return set;
	}

	// The level's explosions (an explosion asset for the air, the ground and the water), the
	// shared effects of falling wrecks, the wind zones explosions stir and the hit decals (the
	// trees' is the leaves a blast tears off).
	static ExplosionSet Effects()
	{
		GameObject list = Go("ExplosionSetList");
		ExplosionSetList sets = list.AddComponent<ExplosionSetList>();
		ExplosionSet set = Child<ExplosionSet>(list, "ExplosionSet");
		set.explosion_air = ExplosionPrefab("explosion_air");
		set.explosion_ground = ExplosionPrefab("explosion_ground");
		set.explosion_water = ExplosionPrefab("explosion_water");
		sets.explosion_sets = new ExplosionSet[] { set };
		sets.falling_part_particle = Prefab("FallingPartSmoke").AddComponent<ParticleEmitter>().gameObject;
		sets.falling_plane_particle = Prefab("FallingPlaneSmoke").AddComponent<ParticleEmitter>().gameObject;
		sets.falling_sound_plane = Go("FallingSound", list).AddComponent<AudioSource>();
		WindZonesManager wind = Go("WindZonesManager").AddComponent<WindZonesManager>();
		wind.tree_explosion_curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.2f, 1f), new Keyframe(1f, 0f));
		DecalSet decals = Go("DecalSet").AddComponent<DecalSet>();
		decals.decals = new DecalInfo[] { TreeLeaves() };
		return set;
	}

	// An explosion asset whose blast stirs a wind zone of the given radius (0: none).
	static explosion ExplosionPrefab(string name, float windRadius = 60f)
	{
		GameObject go = Prefab(name);
		explosion blast = go.AddComponent<explosion>();
		blast.sound_1 = go.AddComponent<AudioSource>();
		blast.wind_zone_radius = windRadius;
		blast.wind_zone_intensity = 1f;
		blast.wind_zone_use_explosion_curve = true;
		return blast;
	}

	static Trigger LevelTrigger(GameObject level, string name, float z)
	{
		Trigger trigger = Child<Trigger>(level, name);
		trigger.gameObject.layer = TriggerLayer;
		trigger.transform.position = new Vector3(0f, 0f, z);
		trigger.survival = true;
		return trigger;
	}

	// An enemy asset: the pooled root (EnemyInfo) and the fighter under it, which flies the attack's
	// clip, shoots and takes damage.
	static SplineControllerEx FighterPrefab(ExplosionSet explosions)
	{
		ai_controller_spline ai = PlanePrefab("Fighter", explosions, 3f, 4);
		ai.weapons_list = new WeaponListInfo[]
		{
			new WeaponListInfo { weapon = Gun(ai.gameObject, "Fighter_Gun", BulletPrefab("fighter_bullet", 60f, 5f, false), 1.5f), weapon_type = EnemyWeaponType.EWT_DEFAULT }
		};
		return ai.GetComponent<SplineControllerEx>();
	}

	// An enemy plane asset (the fighter's, the bomber's): the pooled root (EnemyInfo) and the plane
	// under it, with its shadow, explosions and health, and the crash clips it plays when shot down
	// at speed (blank art): a U-turn, or a turn to the side of what stands ahead (layer 16).
	static ai_controller_spline PlanePrefab(string name, ExplosionSet explosions, float health, int count)
	{
		GameObject root = Prefab("Enemy_" + name);
		GameObject plane = Go(name, root);
		plane.layer = EnemyLayer;
		plane.AddComponent<Animation>();
		plane.AddComponent<MeshRenderer>();
		plane.AddComponent<BoxCollider>().size = new Vector3(20f, 10f, 20f);
		plane.AddComponent<SplineControllerEx>();
		ai_controller_spline ai = plane.AddComponent<ai_controller_spline>();
		ai.shadow = Go(name + "_Shadow", root).transform;
		ai.explosion_set = explosions;
		ai.sound_explosion = plane.AddComponent<AudioSource>();
		destroyable hp = plane.AddComponent<destroyable>();
		hp.health = health;
		hp.is_plane = true;
		ai.crash_animation_set = plane.AddComponent<CrashAnimationSet>();
		ai.crash_animation_set.crash_animation_list = new CrashAnimationInfo[]
		{
			new CrashAnimationInfo { crash_anim_type = eCrashAnimType.CAT_U_TURN, crash_animation = Clip("crash_u_turn", 3f), speed_ratio = 0.05f },
			new CrashAnimationInfo { crash_anim_type = eCrashAnimType.CAT_LEFT, crash_animation = Clip("crash_left", 2f), speed_ratio = 0.05f },
			new CrashAnimationInfo { crash_anim_type = eCrashAnimType.CAT_RIGHT, crash_animation = Clip("crash_right", 2f), speed_ratio = 0.05f }
		};
		EnemyInfo info = root.AddComponent<EnemyInfo>();
		info.enemy_cnt = count;
		info.child_obj = plane;
		return ai;
	}

	static attack_spline Wave(GameObject level, string name, float z, SplineControllerEx attacker, int count)
	{
		attack_spline attack = Child<attack_spline>(level, name);
		attack.gameObject.layer = TriggerLayer;
		attack.transform.position = new Vector3(0f, 20f, z);
		Go(name + "_Start", attack.gameObject).transform.localPosition = new Vector3(-10f, 0f, 200f);
		attack.attacker = attacker;
		attack.attackers_list = new SplineControllerEx[0];
		attack.attacker_count = count;
		attack.spawn_delay = 0.5f;
		attack.anim_clip = Clip(name, 6f);
		attack.pos_shift = new Vector3(10f, 0f, 0f);
		attack.shoots_cnt = count;
		attack.shoot_delay = 1f;
		attack.childs_attacks = new attack_spline[0];
		attack.bonus_type = eBonusType.BONUS_COIN_10;
		return attack;
	}

	// The tutorial mission's steps: it starts the tutorial and shows a hint and its texts on the way.
	static void TutorialEvents(GameObject level)
	{
		GameObject root = Go("Tutorial", level);
		GameObject hint = Go("TutorialHint", root, false);
		Trigger init = LevelTrigger(level, "Trigger_TutorialInit", 5f);
		EventTutorial initEvent = init.gameObject.AddComponent<EventTutorial>();
		initEvent.tutorial_action = TutorialActionType.TA_INIT_TUTORIAL;
		initEvent.tutorial_root = root;
		Trigger show = LevelTrigger(level, "Trigger_TutorialHint", 60f);
		EventTutorial showEvent = show.gameObject.AddComponent<EventTutorial>();
		showEvent.tutorial_action = TutorialActionType.TA_ACTIVATE_OBJECT;
		showEvent.activate_object = hint;
		showEvent.tutorial_root = root;
		TutorialTexts(level, root);
	}

	// Survival sends its waves from attack templates that no trigger fires: the fighters, then
	// the fighters with the next wave chained to them.
	static void Survival(GameObject level, SplineControllerEx fighter)
	{
		GameplaySurvival survival = Go("GameplaySurvival").AddComponent<GameplaySurvival>();
		survival.start_delay = 2f;
		attack_spline first = Wave(level, "Survival_Fighters", 0f, fighter, 3);
		attack_spline second = Wave(level, "Survival_Fighters_2", 0f, fighter, 2);
		foreach (attack_spline template in new[] { first, second })
		{
			template.gameObject.layer = 0;
			template.transform.parent = survival.transform;
			template.transform.localPosition = new Vector3(0f, 20f, 80f);
			template.survival_next_attack_delay = 2f;
			template.bonus_type = eBonusType.BONUS_RANDOM;
		}
		survival.attack_list = new SurvivalAttackInfo[]
		{
			new SurvivalAttackInfo { attack_template = first, next_attack_delay = 2f, use_next_attack = true },
			new SurvivalAttackInfo { attack_template = second, next_attack_delay = 2f }
		};
	}

	static void Hud()
	{
		GameObject root = UiRoot("UI Root (Hud)");
		GuiHud hud = Go("Hud", root).AddComponent<GuiHud>();
		GameObject go = hud.gameObject;
		hud.score_label = Child<UILabel>(go, "HudScore");
		hud.coins_label = Child<UILabel>(go, "HudCoins");
		hud.lifes_label = Child<UILabel>(go, "HudLifes");
		hud.debug_label = Child<UILabel>(go, "HudDebug");
		hud.score_mp_label = Child<UILabel>(Go("HudScoreMp", go), "HudScoreMpLabel");
		hud.achievement_label = Child<UILabel>(Go("HudAchievement", go, false), "HudAchievementLabel");
		GameObject tutorial = Go("HudTutorial", go, false);
		tutorial.AddComponent<TweenAlpha>().onFinished.Add(new EventDelegate(hud, "OnTutorialTweenFinished"));
		hud.tutorial_label = Child<UILabel>(tutorial, "HudTutorialLabel");
		hud.event_progress = Child<UILabel>(Go("HudEventProgress", go, false), "HudEventProgressLabel");
		hud.health_progress = Child<UISlider>(go, "HudHealth");
		for (int i = 0; i < 5; i++)
		{
			GuiHudWeaponSlot slot = Child<GuiHudWeaponSlot>(go, "HudWeapon_" + i);
			slot.slot_ix = i;
			slot.weapon_sprite = Child<UISprite>(slot.gameObject, "HudWeapon_" + i + "_Sprite");
			slot.upgrade_label = Child<UILabel>(slot.gameObject, "HudWeapon_" + i + "_Upgrade");
			slot.button_glow = Go("HudWeapon_" + i + "_Glow", slot.gameObject, false);
			slot.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(slot, "OnWeaponClick"));
		}
		GuiHudWeaponSlot mainSlot = Child<GuiHudWeaponSlot>(go, "HudWeapon_Main");
		mainSlot.slot_ix = 666;
		mainSlot.weapon_sprite = Child<UISprite>(mainSlot.gameObject, "HudWeapon_Main_Sprite");
		mainSlot.upgrade_label = Child<UILabel>(mainSlot.gameObject, "HudWeapon_Main_Upgrade");
		mainSlot.button_glow = Go("HudWeapon_Main_Glow", mainSlot.gameObject, false);
		mainSlot.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(mainSlot, "OnWeaponClick"));

		hud.super_weapon_ammo = Go("BuyAmmo", go, false);
		hud.super_weapon_ammo_sprite = Child<UISprite>(hud.super_weapon_ammo, "BuyAmmoSprite");
		Button(hud.super_weapon_ammo, "BuyAmmoYes", hud, "OnBuyWeaponAmmoConfirmed");
		Button(hud.super_weapon_ammo, "BuyAmmoNo", hud, "OnBuyWeaponAmmoCanceled");
		hud.buy_coins_dialog = Go("BuyCoins", go, false);
		hud.buy_gems_dialog = Go("BuyGems", go, false);
		Button(hud.buy_gems_dialog, "BuyGemsBack", hud, "OnBuyCoinsBack");
		hud.tap_to_start_label = Go("TapToStartLabel", go);
		hud.tap_to_start_fade = Go("TapToStartFade", go);

		GameObject revive = Go("Revive", go, false);
		GuiRevive gui_revive = hud.gui_revive = revive.AddComponent<GuiRevive>();
		gui_revive.countdown_progress = Child<UISlider>(revive, "ReviveCountdown");
		gui_revive.revive_label = Child<UILabel>(revive, "ReviveLabel");
		Button(revive, "ReviveYes", gui_revive, "OnReviveClick");
		Button(revive, "ReviveNo", gui_revive, "OnReviveCancel");

		GameObject pause = Go("PausePage", go, false);
		GuiPauseMenu gui_pause = hud.gui_pause_menu = pause.AddComponent<GuiPauseMenu>();
		gui_pause.use_ngui = true;
		gui_pause.buy_button = Button(pause, "PauseBuy", gui_pause, "OnBuyClick");
		Button(go, "Pause", gui_pause, "OnPauseClick");
		Button(pause, "PauseResume", gui_pause, "OnResumeClick");
		Button(pause, "PauseExit", gui_pause, "OnExitToMainMenu");
		PauseSettings(pause);

		GameObject full = Go("ActivateFullGame", go);
		GuiActivateFullGame activate = hud.gui_activate_full_game = full.AddComponent<GuiActivateFullGame>();
		activate.first_confirm_dialog = Go("ActivateConfirm", full, false);
		activate.second_confirm_dialog = Go("ActivateConfirm2", full, false);
		activate.post_activation_info = Go("ActivateDone", full, false);
		Button(activate.first_confirm_dialog, "ActivateBuy", activate, "OnActivateFullGame");
		Button(activate.first_confirm_dialog, "ActivateRedeem", activate, "OnRedeemCodeFullGame");
		Button(activate.first_confirm_dialog, "ActivateBack", activate, "OnBackClick");
		Button(activate.second_confirm_dialog, "ActivateExit", activate, "OnExitToMenu");

		GameObject dialog = Go("HudBillingDialog", go, false);
		GuiBillingDialog billing = hud.gui_billing_dialog = dialog.AddComponent<GuiBillingDialog>();
		billing.buy_button = Button(dialog, "HudBillingBuy", billing, "OnBuyClick").gameObject;
		billing.cancel_button = Button(dialog, "HudBillingCancel", billing, "OnCancelClick").gameObject;
	}

	// The older IMGUI pause menu, which also shows the plane selection and tap to start at the level
	// start; the settings it draws come from the GuiSettings beside it.
	static void PauseMenu()
	{
		GameObject go = Go("gui_pause_menu");
		gui_pause_menu pause = go.AddComponent<gui_pause_menu>();
		pause.level_length = (int)LevelLength;
		pause.pause_sound = go.AddComponent<AudioSource>();
		GuiSettings settings = go.AddComponent<GuiSettings>();
		settings.in_game = true;
		SettingsArt(settings);
	}
}
