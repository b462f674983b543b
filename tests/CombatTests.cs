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
		public globals globals;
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
		public Action<attack_spline, GameObject> setup;	// the attack and the enemy's body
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

	static Mission LoadMission(Action<Mission> setup, params Attack[] attacks)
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
			m.globals = Add<globals>(new GameObject("globals"));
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
				attacks[i].setup?.Invoke(m.attacks[i], body);
			}
			setup?.Invoke(m);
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
		Mission m = LoadMission(null, new Attack { pos = new Vector3(0, 100, 90), plane = true, health = 3f });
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

	// Job 17: the bomb (Space) falls ahead of the plane and its blast destroys the ground enemy it
	// lands on, counted as a bomb kill, while an enemy beyond its radius stays.
	[Fact]
	public void BombBlastDestroysWhatIsInItsRadius()
	{
		Mission m = LoadMission(null, new Attack { pos = new Vector3(0, 5, 150) }, new Attack { pos = new Vector3(0, 5, 270) });
		EngineLoop.RunFrames(3);
		Assert.True(m.enemies[0].gameObject.activeSelf && m.enemies[1].gameObject.activeSelf);

		Input.SetKey(KeyCode.Space, true);
		EngineLoop.RunFrame();
		Input.SetKey(KeyCode.Space, false);
		EngineLoop.RunFrames(60);
		Assert.Equal(1, Stats.GetLevelStats().bombs_count);
		Assert.False(m.enemies[0].gameObject.activeSelf);
		Assert.True(m.enemies[1].gameObject.activeSelf);
		Assert.Equal(1, Stats.GetLevelStats().GetWeaponKills(eSpecialWeaponType.SW_BOMB));
	}

	// Damage rules: none is taken in the attack's undestroyable time nor while invulnerable (a
	// hidden turret); health runs out at zero, and an enemy is destroyed, scored and counted once.
	[Fact]
	public void DamageIsIgnoredWhileUndestroyableOrInvulnerableAndKillsOnce()
	{
		Mission m = LoadMission(null, new Attack { pos = new Vector3(0, 5, 150), health = 5f, setup = (a, body) => a.undestroyable_time = 1f });
		EngineLoop.RunFrames(3);
		GameObject body = m.enemies[0].child_obj;
		body.SendMessage("OnDamage", 10f);
		EngineLoop.RunFrames(35);
		Assert.True(body.activeInHierarchy);

		body.SendMessage("OnSetInvulnerable");
		body.SendMessage("OnDamage", 10f);
		body.SendMessage("OnSetVulnerable");
		body.SendMessage("OnDamage", 4f);
		EngineLoop.RunFrames(3);
		Assert.True(body.activeInHierarchy);

		body.SendMessage("OnDamage", 1f);
		body.SendMessage("OnDamage", 1f);
		EngineLoop.RunFrames(3);
		Assert.False(body.activeInHierarchy);
		Assert.Equal(10, (int)globals.s_player_score);
		Assert.Equal(1, (int)Stats.GetLevelStats().stats_killed[(int)eEnemyType.NONE]);
	}

	// Every plane_fall_down_freq-th plane that may fall falls burning instead of exploding at once.
	[Fact]
	public void EveryFewthPlaneFallsInsteadOfExploding()
	{
		Action<attack_spline, GameObject> may_fall = (a, body) => a.fall_frequency = eFallFrequencyType.FFT_AUTO;
		Mission m = LoadMission(mm => mm.globals.plane_fall_down_freq = 2,
			new Attack { pos = new Vector3(-30, 100, 90), plane = true, setup = may_fall },
			new Attack { pos = new Vector3(30, 100, 90), plane = true, setup = may_fall });
		EngineLoop.RunFrames(3);
		m.enemies[0].child_obj.SendMessage("OnDamage", 100f);
		m.enemies[1].child_obj.SendMessage("OnDamage", 100f);
		EngineLoop.RunFrames(30);
		Assert.False(m.enemies[0].gameObject.activeSelf);
		Assert.True(m.enemies[1].gameObject.activeSelf);
		Assert.True(m.enemies[1].child_obj.transform.position.y < 95f);
		Assert.Equal(2, (int)Stats.GetLevelStats().stats_killed[(int)eEnemyType.NONE]);
	}

	// Pooling: a gun flies no more bullets than its pool holds; spent bullets leave the shared list
	// and the same copies fly again.
	[Fact]
	public void BulletPoolFliesItsOwnCopiesAgain()
	{
		Mission m = LoadMission(mm => { mm.gun_levels[0].bullets_cnt = 2; mm.gun_levels[0].fire_interval = 0.05f; });
		EngineLoop.RunFrames(10);
		Assert.Equal(2, BulletsManager.GetActiveBulletsCnt());

		m.cannon.DeactivateWeapon();
		EngineLoop.RunFrames(30);
		Assert.Equal(0, BulletsManager.GetActiveBulletsCnt());
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<bullet>(), b => b.gameObject.activeSelf);

		m.cannon.ActivateWeapon();
		EngineLoop.RunFrames(10);
		Assert.Equal(2, BulletsManager.GetActiveBulletsCnt());
		Assert.Equal(2, Array.FindAll(UnityEngine.Object.FindObjectsOfType<bullet>(), b => b.gameObject.activeSelf).Length);
	}

	// An upgrade switches the gun to its next level, which fires faster.
	[Fact]
	public void GunUpgradeRaisesFirePower()
	{
		Mission m = LoadMission(null);
		EngineLoop.RunFrames(30);
		int before = BulletsManager.GetActiveBulletsCnt();
		m.player.GetActivePlaneModel().UpgradeWeapon(eBonusType.BONUS_WEAPON);
		EngineLoop.RunFrames(30);
		Assert.Equal(1, m.cannon.upgrade);
		Assert.False(m.gun_levels[0].shooting);
		Assert.True(BulletsManager.GetActiveBulletsCnt() > before);
	}

	// An enemy gun keeps the attack's delay before its first shot and stops after its time.
	[Fact]
	public void EnemyGunKeepsTheAttacksDelayAndTime()
	{
		Func<int> flying = () => Array.FindAll(UnityEngine.Object.FindObjectsOfType<bullet>(), b => b.name.StartsWith("enemy_bullet")).Length;
		Mission m = LoadMission(null, new Attack { pos = new Vector3(0, 5, 150), setup = (a, body) =>
		{
			GameObject gun_go = Child(body, "gun", Vector3.zero);
			weapons gun = Add<weapons>(gun_go);
			gun.bullet_prefab = BulletPrefab("enemy_bullet", 400f, 1f, 1 << PLAYER_LAYER);
			body.GetComponent<ai_controller_spline>().weapons_list = new[] { new WeaponListInfo { weapon = gun } };
			a.shoots_cnt = 1;
			a.shoot_firerate = 0.25f;
			a.shoot_delay = 1f;
			a.shoot_time = 1f;
		} });
		EngineLoop.RunFrames(25);
		Assert.Equal(0, flying());
		EngineLoop.RunFrames(20);
		Assert.True(flying() > 0);
		EngineLoop.RunFrames(60);
		Assert.Equal(0, flying());
	}

	// Stats: the kill percentage of the mission's spawned enemies; the mission's kills are added to
	// the saved totals once, and the next mission counts afresh.
	[Fact]
	public void KillStatsPerMissionAndSavedOnce()
	{
		Mission m = LoadMission(null, new Attack { pos = new Vector3(0, 5, 150) }, new Attack { pos = new Vector3(0, 5, 270) });
		EngineLoop.RunFrames(3);
		m.enemies[0].child_obj.SendMessage("OnDamage", 100f);
		EngineLoop.RunFrames(3);
		Assert.Equal(50, Stats.GetLevelStats().GetKillPercentage());

		Stats.SaveGlobalStats();
		Stats.SaveGlobalStats();
		Assert.Equal(1, (int)Stats.GetGlobalStats().stats_killed[(int)eEnemyType.NONE]);
		Application.LoadLevel(0);
		Assert.Equal(0, Stats.GetLevelStats().GetKillPercentage());
		Assert.Equal(1, (int)Stats.GetGlobalStats().stats_killed[(int)eEnemyType.NONE]);
	}

	// A bomb cannot be dropped again until it has reloaded.
	[Fact]
	public void BombWaitsForItsReload()
	{
		LoadMission(null);
		EngineLoop.RunFrames(3);
		for (int i = 0; i < 40; i++)
		{
			Input.SetKey(KeyCode.Space, i % 2 == 0);
			EngineLoop.RunFrame();
		}
		Assert.Equal(2, Stats.GetLevelStats().bombs_count);
	}
}

