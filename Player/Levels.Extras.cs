using UnityEngine;
using VelvoNia.UIParts;

// The game's scripts that the levels above leave out and that a job rests on. In a mission: two
// bombers that follow the camera, fire the big planes' weapon set (a salvo of wire-guided rockets
// that the player can shoot down, a burst of flames, a puff of smoke), take damage on a wing, smoke
// by their speed, go down with their path and, falling, explode where the wing meets the ground
// under the level; a lone fighter placed from the level's animation scene root; a checkpoint; the
// marker's old object and a crane sliding to it; a gate that a message opens; a street lamp's
// corona; a chimney's smoke. The player's bomb blasts what stands around where it strikes. In the
// menu: the survival map's button to the leaderboards' survival tab.
public static partial class Levels
{
	static void MissionExtras(GameObject level, ExplosionSet explosions, SplineControllerEx fighter)
	{
		attack_spline bombers = Wave(level, "Attack_Bomber", 520f, BomberPrefab(explosions), 2);
		bombers.transform.GetChild(0).localPosition = new Vector3(-15f, -140f, 0f);	// from the camera: at the player's height
		bombers.pos_shift = new Vector3(30f, 0f, 0f);
		bombers.destroyable_path = true;
		bombers.destroyable_time = 1f;
		bombers.bonus_type = eBonusType.BONUS_NONE;
		FollowCamera follow = bombers.gameObject.AddComponent<FollowCamera>();
		follow.follow_camera_start_dist = follow.follow_camera_end_dist = 260f;
		follow.follow_camera_dist = 170f;	// ahead of the player (120)
		follow.follow_camera_stay_time = 2f;
		follow.follow_lerp_time = 1f;

		// The ground under the level (layer 8), just below what stands on it.
		GameObject ground = Go("Ground");
		ground.layer = (int)eLayer.El_Ground;
		ground.transform.position = new Vector3(0f, -6f, 0f);
		BoxCollider soil = ground.AddComponent<BoxCollider>();
		soil.size = new Vector3(2000f, 10f, 20000f);
		soil.isTrigger = true;

		// The fighter's attack starts from the level's animation scene root, its first child the
		// offset from it.
		level.AddComponent<AnimationSceneRoot>().scene_root = level.transform;
		attack_spline lone = Wave(level, "Attack_LoneFighter", 480f, fighter, 1);
		lone.use_animation_scene_root = true;
		lone.transform.GetChild(0).localPosition = new Vector3(0f, 20f, 700f);
		lone.bonus_type = eBonusType.BONUS_NONE;

		GameObject checkpoint = Go("Checkpoint", level);
		checkpoint.layer = TriggerLayer;
		checkpoint.transform.position = new Vector3(0f, 0f, 250f);
		checkpoint.AddComponent<checkpoint>();

		// Switched on at the start, the marker takes the old one away, and a crane slides to it.
		GameObject marker = FindChild(level, "Marker");
		marker.AddComponent<EnableDeactivateObjects>().deactivate_objects = new GameObject[] { Go("MarkerOld", level) };
		PositionLerp slide = Child<PositionLerp>(marker, "MarkerSlide");
		slide.animated_object = Go("Crane", level).transform;
		slide.animated_object.position = new Vector3(50f, 0f, 0f);
		slide.anim_length = 2f;

		PositionLerpCr gate = Go("GateOpen", level).AddComponent<PositionLerpCr>();
		gate.transform.position = new Vector3(40f, 0f, 200f);
		gate.animated_object = Go("GateDoor", level).transform;
		gate.animated_object.position = new Vector3(0f, 0f, 200f);
		EventMessage open = LevelTrigger(level, "Trigger_Gate", 150f).gameObject.AddComponent<EventMessage>();
		open.message_string = "StartMovement";
		open.send_to_object = gate.gameObject;

		// The lamp's glow hides while the tree (layer 17) stands between it and the camera.
		GameObject lamp = Go("StreetLamp");
		lamp.transform.position = new Vector3(30f, 5f, 180f);
		CoronaParticler corona = lamp.AddComponent<CoronaParticler>();
		corona.corona = Go("Corona", lamp);
		corona.occluders_mask = 1 << 17;
		GameObject smoke = Go("ChimneySmoke");
		smoke.AddComponent<ParticleEmitter>().localVelocity = new Vector3(0f, 5f, 0f);
		smoke.AddComponent<particle_simulate>().simulation_time = 3;
	}

	// An enemy asset: a bomber whose gun comes from the big planes' weapon set (WeaponsDef).
	static SplineControllerEx BomberPrefab(ExplosionSet explosions)
	{
		ai_controller_spline ai = PlanePrefab("Bomber", explosions, 20f, 2);
		GameObject plane = ai.gameObject;
		plane.AddComponent<destroyed_counter>().destroyed_count = 1;

		// Its wing takes hits for it, and its contacts: shot down, the bomber falls until the wing
		// meets the ground, where it explodes.
		GameObject wing = Go("Bomber_Wing", plane);
		wing.layer = EnemyLayer;
		wing.transform.localPosition = new Vector3(15f, 0f, 0f);
		wing.AddComponent<BoxCollider>().size = new Vector3(10f, 2f, 8f);
		wing.AddComponent<Rigidbody>().isKinematic = true;	// so that a trigger it meets sends to it
		wing.AddComponent<ReflectOnDamage>().receiver = plane.GetComponent<destroyable>();
		wing.AddComponent<ReflectOnTriggerEnter>().receiver = plane;

		WeaponsDef guns = plane.AddComponent<WeaponsDef>();
		guns.weapon_set_type = eWeaponSetType.WST_BIG_PLANE;
		guns.cannon_mid = Go("Bomber_Cannon", plane).transform;
		guns.cannon_mid.localRotation = Quaternion.Euler(0f, 180f, 0f);	// back at the player

		ParticleEmitter exhaust = Go("Bomber_Exhaust", plane).AddComponent<ParticleEmitter>();
		plane.AddComponent<ParticleSpeedEmit>().particle_speed_list = new ParticleSpeedInfo[] { new ParticleSpeedInfo { particle_emitter = exhaust } };
		return plane.GetComponent<SplineControllerEx>();
	}

	// The big planes' weapon set: a salvo of three rockets sweeping from its mid cannon, with a
	// warm-up glow, a burst of flames as it starts that burns the player when near, and a puff of
	// smoke as it ends.
	static WeaponSet BigPlaneWeaponSet(GameObject root)
	{
		WeaponSet set = Child<WeaponSet>(root, "WeaponSetBigPlane");
		WeaponsEx salvo = Child<WeaponsEx>(set.gameObject, "WeaponSetBigPlane_Salvo");
		salvo.bullet_prefab = RocketPrefab();
		salvo.fire_interval = 2f;
		salvo.spread_cnt = 3;
		salvo.spread_angle = 40f;
		salvo.spread_rot_time = 1f;
		salvo.spread_warmup_time = 0.3f;
		salvo.cannons = new Transform[] { Go("cannon_mid", salvo.gameObject).transform };
		salvo.on_spread_warmup = Go("Salvo_Warmup", salvo.gameObject, false);
		salvo.on_spread_fire_end = Go("Salvo_End", salvo.gameObject, false);
		salvo.on_spread_fire_end.AddComponent<ParticleEmitter>().emit = false;
		particle_emit puff = salvo.on_spread_fire_end.AddComponent<particle_emit>();
		puff.on_enable = true;
		puff.emit_time = 0.5f;
		GameObject flames = Go("Salvo_Flames", salvo.gameObject, false);
		ParticleEmitter fire = flames.AddComponent<ParticleEmitter>();
		fire.localVelocity = new Vector3(0f, 0f, -60f);
		fire.minEnergy = fire.maxEnergy = 2f;
		flames.AddComponent<particle_damage>().damage = 2f;
		salvo.on_spread_fire_start = flames;
		set.weapons_list = new WeaponListInfo[] { new WeaponListInfo { weapon = salvo, weapon_type = EnemyWeaponType.EWT_DEFAULT } };
		return set;
	}

	// A rocket that homes in on the player, draws its guide wire back to the cannon, and that the
	// player's bullets shoot down through its hit box.
	static bullet RocketPrefab()
	{
		GameObject go = Prefab("enemy_rocket");
		go.layer = EnemyLayer;
		BulletEx rocket = go.AddComponent<BulletEx>();
		rocket.layer_mask = 1 << PlayerLayer;
		rocket.speed = 60f;
		rocket.damage = 10f;
		rocket.hit_radius = 2f;
		rocket.follow_player = 2f;
		rocket.renderer_obj = Go("enemy_rocket_Mesh", go).AddComponent<MeshRenderer>();
		GameObject hitBox = Go("enemy_rocket_HitBox", go);
		hitBox.layer = EnemyLayer;
		hitBox.AddComponent<BoxCollider>().size = new Vector3(10f, 4f, 10f);
		hitBox.AddComponent<ReflectOnDamageBulletEx>().receiver = rocket;
		GameObject wire = Go("enemy_rocket_Wire", go);
		rocket.lighting_bolt = wire.AddComponent<LightingBoltSimple>();
		rocket.lighting_bolt.line_renderer = wire.AddComponent<LineRenderer>();
		return rocket;
	}

	// The bomb strikes along its flight (a ray, where its blast starts) and blasts what stands within
	// its radius, each once.
	static void BombBlast(bullet bomb)
	{
		bomb.hit_radius = 0f;
		bomb.explosion_radius = 15f;
		ExplosionVolumetric blast = bomb.gameObject.AddComponent<ExplosionVolumetric>();
		blast.radius = 15f;
		blast.damage = 20f;
		blast.weapon_type = eSpecialWeaponType.SW_BOMB;
	}

	static void MenuExtras(GameObject gui)
	{
		GuiMenuPage leaderboards = FindChild(gui, "GlobalLeaderboard").GetComponent<GuiMenuPage>();
		GameObject survivalBoard = Button(FindChild(gui, "Page_SURVIVAL_MAP"), "SurvivalLeaderboards", leaderboards, "ActivatePage").gameObject;
		survivalBoard.AddComponent<InternetDepButton>();
		survivalBoard.AddComponent<ObscuredPrefsButton>().ObsPrefsBool.Add(new BoolKeyValuePair { Key = "openSurvivalTab", Value = true });
	}
}
