using System;
using System.IO;
using UnityEngine;
using Xunit;

// Jobs 16, 17 and 19: guns, special weapons and enemy destruction in a mission run frame by frame.
public class CombatTests
{
	const int AIR_LAYER = 9, GROUND_ENEMY_LAYER = 12, GROUND_LAYER = 8, PLAYER_LAYER = 10, TRIGGER_LAYER = 19;

	// A mission as its level makes it: globals, the camera passing the triggers, the player's plane
	// with its gun and bomb, the ground, and attacks whose pools hold the enemies.
	sealed class Mission
	{
		public player_controller player;
		public PlayerSpecialWeaponCannon cannon;
		public bullet gun_bullet;
		public weapons[] gun_levels;
		public attack_spline[] attacks;
		public EnemyInfo[] enemies;
	}

	sealed class Attack
	{
		public Vector3 pos;
		public bool plane;
		public float health = 3f;
	}

	static GameObject Child(GameObject parent, string name, Vector3 local_pos)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = local_pos;
		return go;
	}

	static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	static bullet BulletPrefab(string name, float speed, float damage, int layer_mask)
	{
		GameObject go = EngineLoop.CreatePrefab(name);
		bullet b = Add<bullet>(go);
		b.speed = speed;
		b.damage = damage;
		b.layer_mask = layer_mask;
		return b;
	}

	static Mission LoadMission(params Attack[] attacks)
	{
		EngineLoop.Reset(Path.Combine(Path.GetTempPath(), "combat_" + Guid.NewGuid().ToString("N") + ".prefs"));
		Screen.width = 480;
		Screen.height = 800;
		globals.ClearAllStaticData(false);
		Mission m = new Mission();
		m.gun_bullet = BulletPrefab("gun_bullet", 300f, 1f, 1 << AIR_LAYER);
		bullet bomb = BulletPrefab("bomb", 100f, 0f, (1 << GROUND_LAYER) | (1 << GROUND_ENEMY_LAYER));
		bomb.gameObject.layer = PLAYER_LAYER;
		bomb.gravity = 1f;
		bomb.explosion_radius = 25f;
		ExplosionVolumetric blast = Add<ExplosionVolumetric>(bomb.gameObject);
		blast.radius = 25f;
		blast.damage = 100f;
		blast.weapon_type = eSpecialWeaponType.SW_BOMB;

		Application.levelTable.Clear();
		Application.levelTable.Add(("mission_1", () =>
		{
			Add<globals>(new GameObject("globals"));
			GameObject clipper = new GameObject("world_clipper") { tag = "Cell" };
			clipper.transform.position = new Vector3(0, 0, -50);
			WorldClipper wc = Add<WorldClipper>(clipper);
			wc.renderer_list_check_in = wc.renderer_list_check_out = new MyRendererInfo[0];
			GameObject cam = new GameObject("camera") { tag = "MainCamera" };
			Add<Camera>(cam);
			camera_movement cm = Add<camera_movement>(cam);
			cm.camera_normal = new CameraInfo { pos = new Vector3(0, 130, 0), rotation_x = 45 };
			Add<ExplosionSetList>(new GameObject("1_explosions"));
			GameObject ground = new GameObject("ground") { layer = GROUND_LAYER };
			BoxCollider ground_box = Add<BoxCollider>(ground);
			ground_box.size = new Vector3(2000, 1, 2000);
			ground.transform.position = new Vector3(0, -0.5f, 500);

			GameObject player_go = new GameObject("player") { layer = PLAYER_LAYER };
			player_go.transform.position = new Vector3(0, 100, 30);
			m.player = Add<player_controller>(player_go);
			GameObject plane = Child(player_go, "plane", Vector3.zero);
			PlayerPlaneModel model = Add<PlayerPlaneModel>(plane);
			m.player.plane_models_list = new[] { model };
			GameObject cannon_go = Child(plane, "cannon", Vector3.zero);
			m.gun_levels = new weapons[2];
			for (int i = 0; i < m.gun_levels.Length; i++)
			{
				GameObject level = Child(cannon_go, "level_" + i, Vector3.zero);
				m.gun_levels[i] = Add<weapons>(level);
				m.gun_levels[i].bullet_prefab = m.gun_bullet;
				m.gun_levels[i].fire_interval = 0.2f / (i + 1);
			}
			m.cannon = Add<PlayerSpecialWeaponCannon>(cannon_go);
			m.cannon.weapon_type = eSpecialWeaponType.SW_SUPER_CANNON;
			m.cannon.exclusive = false;
			m.cannon.upgrade = 0;
			GameObject bomb_go = Child(plane, "bomb", Vector3.zero);
			GameObject bomb_level = Child(bomb_go, "bomb_0", Vector3.zero);
			Add<PlayerWeaponUpgradeInfo>(bomb_level);
			weapons bomb_gun = Add<weapons>(bomb_level);
			bomb_gun.bullet_prefab = bomb;
			bomb_gun.bullets_cnt = 2;
			PlayerSpecialWeaponBomb bomb_weapon = Add<PlayerSpecialWeaponBomb>(bomb_go);
			bomb_weapon.weapon_type = eSpecialWeaponType.SW_BOMB;
			bomb_weapon.upgrade = 0;
			bomb_weapon.upgrade_info = new[] { bomb_level.GetComponent<PlayerWeaponUpgradeInfo>() };
			bomb_weapon.special_weapon_gos = new GameObject[0];
			model.weapons_main = new PlayerSpecialWeapon[] { m.cannon };
			model.weapons_active = new PlayerSpecialWeapon[] { bomb_weapon };

			m.attacks = new attack_spline[attacks.Length];
			m.enemies = new EnemyInfo[attacks.Length];
			for (int i = 0; i < attacks.Length; i++)
			{
				GameObject root = new GameObject("enemy_" + i);
				GameObject body = Child(root, "body", Vector3.zero);
				body.layer = attacks[i].plane ? AIR_LAYER : GROUND_ENEMY_LAYER;
				Add<BoxCollider>(body).size = new Vector3(10, 10, 10);
				SplineControllerEx path = Add<SplineControllerEx>(body);
				ai_controller_spline ai = Add<ai_controller_spline>(body);
				ai.lights_list = ai.on_destroy_deactivate_list = new GameObject[0];
				ai.falling_parts = new FallingPart[0];
				ai.airscrew_list = new Transform[0];
				destroyable d = Add<destroyable>(body);
				d.health = attacks[i].health;
				d.is_plane = attacks[i].plane;
				m.enemies[i] = Add<EnemyInfo>(root);
				m.enemies[i].enemy_cnt = 2;
				m.enemies[i].child_obj = body;

				GameObject attack_go = new GameObject("attack_" + i) { layer = TRIGGER_LAYER };
				attack_go.transform.position = new Vector3(0, 0, 0.5f + i * 0.01f);
				m.attacks[i] = Add<attack_spline>(attack_go);
				m.attacks[i].attacker = path;
				m.attacks[i].shoots_cnt = 0;
				m.attacks[i].spline_pos_trans = Child(attack_go, "pos", Vector3.zero).transform;
				m.attacks[i].spline_pos_trans.position = attacks[i].pos;
				m.attacks[i].fall_frequency = eFallFrequencyType.FFT_NEVER;
				// In arcade mode an attack marked arcade brings no planes (attack_spline.OnTriggerEnterMy).
				m.attacks[i].arcade = !attacks[i].plane;
			}
		}));
		Application.LoadLevel(0);
		return m;
	}

	// Job 16 and 19: the plane's gun fires on its own; its bullets hit the air enemy the attack
	// spawned ahead until it is destroyed: it scores once, is counted as killed by the guns, and
	// goes back to its pool.
	[Fact]
	public void GunBulletsDestroyAnEnemyOnceCountedAndPooled()
	{
		Mission m = LoadMission(new Attack { pos = new Vector3(0, 100, 90), plane = true, health = 3f });
		EngineLoop.RunFrames(3);
		EnemyInfo spawned = null;
		foreach (EnemyInfo e in UnityEngine.Object.FindObjectsOfType<EnemyInfo>())
			spawned = e;
		Assert.NotNull(spawned);
		Assert.True(BulletsManager.GetActiveBulletsCnt() > 0);

		EngineLoop.RunFrames(60);
		Assert.Equal(10, (int)globals.s_player_score);
		Assert.Equal(1, (int)Stats.GetLevelStats().stats_killed[(int)eEnemyType.NONE]);
		Assert.Equal(1, Stats.GetLevelStats().GetWeaponKills(eSpecialWeaponType.SW_NONE));
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<EnemyInfo>());
		Assert.Equal(0, EnemyManager.GetInstance().GetActiveEnemyCnt());
	}
}
