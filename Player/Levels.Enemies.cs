using UnityEngine;

// The mission's attacks after its first wave, each on its trigger (layer 19) and each dropping a
// bonus from the mission's budgets: fighters in a formation that close up into the next one, a
// tank whose turret turns to the player and whose parts break off, and fighters in a dogfight.
// Before them a bunker stands in the plane's line of fire, with the crater light under it. The
// bonus budgets where no mission part gives them (survival), and the point ahead where the
// victory shower falls.
public static partial class Levels
{
	static void Attacks(GameObject level, ExplosionSet explosions)
	{
		Bunker(explosions);
		Formation(level, FighterPrefab(explosions));
		attack_spline tanks = Wave(level, "Attack_Tank", 600f, TankPrefab(explosions), 1);
		tanks.transform.GetChild(0).localPosition = new Vector3(0f, -20f, 300f);	// on the ground, in the line of fire
		tanks.anim_clip = Clip("Attack_Tank", 8f);
		tanks.bonus_type = eBonusType.BONUS_RANDOM;
		DogFight(level, FighterPrefab(explosions));
	}

	static void Bonuses(BonusManager bonuses, EventMissionVictory victory)
	{
		bonuses.coins_cnt = 500;
		bonuses.health_cnt = 2;
		bonuses.weapon_cnt = 1;
		bonuses.life_cnt = 1;
		// The shower comes bonus_delay after the trigger, ahead of the camera on the plane's way.
		victory.bonus_transform = Go("VictoryBonus", victory.gameObject).transform;
		victory.bonus_transform.position = new Vector3(0f, 20f, LevelLength + 150f);
	}

	// A bunker that the plane's shots hit on their way: destroyed, it explodes, and the crater light
	// under it fades out.
	static void Bunker(ExplosionSet explosions)
	{
		GameObject bunker = Go("Bunker");
		bunker.layer = EnemyLayer;
		bunker.transform.position = new Vector3(0f, 0f, 360f);
		bunker.AddComponent<BoxCollider>().size = new Vector3(20f, 50f, 20f);
		destroyable health = bunker.AddComponent<destroyable>();
		health.health = 10f;
		health.explosion_set = explosions;
		Projector crater = Go("CraterLight", bunker).AddComponent<Projector>();
		crater.material = new Material(new Shader());
		crater.gameObject.AddComponent<ProjectorColor>().auto_deactivate = true;
	}

	// Three fighters in a line abreast (formation A) that, after their stay, close up into a vee
	// further on (formation B).
	static void Formation(GameObject level, SplineControllerEx fighter)
	{
		attack_spline attack = Wave(level, "Attack_Formation", 450f, fighter, 3);
		attack.bonus_type = eBonusType.BONUS_RANDOM;
		AttackFormation first = attack.gameObject.AddComponent<AttackFormation>();
		AttackFormation next = attack.gameObject.AddComponent<AttackFormation>();
		first.stay_time = 1f;
		first.blend_time_to_next = 2f;
		first.m_pos_list = FormationPlaces(attack, "A", 200f, 10f, 0f);
		first.m_next_formation = next;
		next.m_pos_list = FormationPlaces(attack, "B", 240f, 8f, 15f);
		attack.m_attack_formation = first;
	}

	static Transform[] FormationPlaces(attack_spline attack, string name, float z, float dx, float dz)
	{
		Transform[] places = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			places[i] = Go(name + "_" + (i + 1), attack.gameObject).transform;
			places[i].localPosition = new Vector3(dx * (i - 1), 0f, z - dz * Mathf.Abs(i - 1));
		}
		return places;
	}

	// Two fighters turned to the player that chase it, shooting while it is ahead of them, and
	// leave when the fight's time is over; they fly no clip.
	static void DogFight(GameObject level, SplineControllerEx fighter)
	{
		attack_spline attack = Wave(level, "Attack_DogFight", 750f, fighter, 2);
		attack.transform.GetChild(0).localPosition = new Vector3(-40f, 0f, 200f);	// either side of the line of fire
		attack.pos_shift = new Vector3(80f, 0f, 0f);
		attack.anim_clip = null;
		attack.dog_fight_type = eDogFightType.DFT_AIRPLANE;
		attack.dog_fight_time = 8f;
		attack.rotate_to_player = true;
		attack.bonus_type = eBonusType.BONUS_RANDOM;
	}

	// A tank asset: its gun is the turret that turret_controller turns to the player and that flies
	// off when the tank is destroyed (FPT_TURRET); at the first hit its model gives way to its
	// breakable copy, whose hatch may come off on a hit (and fades out) and whose track comes off
	// on the destruction.
	static SplineControllerEx TankPrefab(ExplosionSet explosions)
	{
		GameObject root = Prefab("Enemy_Tank");
		GameObject tank = Go("Tank", root);
		tank.layer = EnemyLayer;
		tank.AddComponent<Animation>();
		tank.AddComponent<BoxCollider>().size = new Vector3(20f, 50f, 20f);	// up to the height the shots fly at
		SplineControllerEx controller = tank.AddComponent<SplineControllerEx>();
		ai_controller_spline ai = tank.AddComponent<ai_controller_spline>();
		ai.explosion_set = explosions;
		weapons gun = Gun(tank, "Tank_Turret", BulletPrefab("tank_bullet", 60f, 5f, false), 1f);
		turret_controller turret = gun.gameObject.AddComponent<turret_controller>();
		turret.turret_mesh = turret.transform;
		ai.weapons_list = new WeaponListInfo[] { new WeaponListInfo { weapon = gun, weapon_type = EnemyWeaponType.EWT_DEFAULT } };
		ai.turret_list = new turret_controller[] { turret };
		ai.falling_parts = new FallingPart[] { Part<FallingPart>(gun.gameObject, FallingPartType.FPT_TURRET) };

		FallingPartRoots roots = tank.AddComponent<FallingPartRoots>();
		roots.default_model_root = Go("Tank_Model", tank);
		roots.default_model_root.AddComponent<MeshRenderer>();
		FallingPartWithChilds wreck = Child<FallingPartWithChilds>(tank, "Tank_Wreck");
		wreck.falling_part_type = FallingPartType.FPT_ROOT;
		GameObject hatch = Go("Tank_Hatch", wreck.gameObject);
		hatch.transform.localPosition = new Vector3(0f, 5f, 0f);
		wreck.damaged_parts = new FallingPart[] { Part<FallingPartTransparent>(hatch, FallingPartType.FPT_SMALL) };
		wreck.destroyed_parts = new FallingPart[] { Part<FallingPart>(Go("Tank_Track", wreck.gameObject), FallingPartType.FPT_NORMAL) };
		roots.falling_parts_root = wreck;
		destroyable health = tank.AddComponent<destroyable>();
		health.health = 6f;
		health.falling_part_roots = roots;
		EnemyInfo info = root.AddComponent<EnemyInfo>();
		info.enemy_cnt = 2;
		info.child_obj = tank;
		return controller;
	}

	// The leaves that a tree (layer 17) which an explosion's blast breaks scatters: WindZonesManager
	// plays them at the tree as its hit effect.
	static DecalInfo TreeLeaves()
	{
		explosion leaves = ExplosionPrefab("tree_leaves", 0f);
		leaves.particle_1 = Go("TreeLeaves", leaves.gameObject);
		leaves.particle_1.AddComponent<ParticleEmitter>();
		return new DecalInfo { layer = 17, hit_explosion = leaves };
	}

	// A part that breaks off: its collider takes part once it falls, its renderer's colour fades.
	static T Part<T>(GameObject go, FallingPartType type) where T : FallingPart
	{
		T part = go.AddComponent<T>();
		part.falling_part_type = type;
		go.AddComponent<BoxCollider>();
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(new Shader());
		return part;
	}
}
