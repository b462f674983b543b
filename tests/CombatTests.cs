using System;
using System.IO;
using UnityEngine;
using Xunit;

// Jobs 16, 17 and 19: guns, the bomb and enemy destruction in a mission run frame by frame.
public class CombatTests
{
	const int GROUND_ENEMY_LAYER = 12, GROUND_LAYER = 8, PLAYER_LAYER = 10;

	// The shared test mission (MissionLevel) with what combat adds: the ground, the explosion
	// list, a bomb in the plane's bomb slot, and attacks triggered at the start whose enemies
	// come from their pools.
	sealed class Mission
	{
		public globals globals;
		public PlayerSpecialWeaponCannon cannon;
		public attack_spline[] attacks;
		public EnemyInfo[] enemies;
	}

	sealed class Attack
	{
		public Vector3 pos;
		public bool plane;
		public float health = 25f;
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
		MissionLevel.Reset();
		Mission m = new Mission();
		var level = Application.levelTable[MissionLevel.Mission];
		Application.levelTable[MissionLevel.Mission] = (level.name, () =>
		{
			level.create();
			AddCombat(m, attacks);
			setup?.Invoke(m);
		});
		MissionLevel.Load();
		return m;
	}

	static void AddCombat(Mission m, Attack[] attacks)
	{
		m.globals = GameObject.Find("globals").GetComponent<globals>();
		m.cannon = GameObject.Find("cannon").GetComponent<PlayerSpecialWeaponCannon>();
		Add<ExplosionSetList>(new GameObject("1_explosions"));
		GameObject ground = new GameObject("ground") { layer = GROUND_LAYER };
		Add<BoxCollider>(ground).size = new Vector3(2000, 1, 2000);
		ground.transform.position = new Vector3(0, -0.5f, 500);

		bullet bomb = BulletPrefab("bomb", 100f, 0f, (1 << GROUND_LAYER) | (1 << GROUND_ENEMY_LAYER));
		bomb.gameObject.layer = PLAYER_LAYER;
		bomb.gravity = 1f;
		bomb.explosion_radius = 25f;
		ExplosionVolumetric blast = Add<ExplosionVolumetric>(bomb.gameObject);
		blast.radius = 25f;
		blast.damage = 100f;
		blast.weapon_type = eSpecialWeaponType.SW_BOMB;
		GameObject plane = GameObject.Find("plane");
		GameObject bomb_go = Child(plane, "bomb", Vector3.zero);
		GameObject bomb_level = Child(bomb_go, "bomb_0", Vector3.zero);
		weapons bomb_gun = Add<weapons>(bomb_level);
		bomb_gun.bullet_prefab = bomb;
		bomb_gun.bullets_cnt = 2;
		PlayerSpecialWeaponBomb bomb_weapon = Add<PlayerSpecialWeaponBomb>(bomb_go);
		bomb_weapon.weapon_type = eSpecialWeaponType.SW_BOMB;
		bomb_weapon.upgrade = 0;
		bomb_weapon.upgrade_info = new[] { Add<PlayerWeaponUpgradeInfo>(bomb_level) };
		bomb_weapon.special_weapon_gos = new GameObject[0];
		plane.GetComponent<PlayerPlaneModel>().weapons_active[0] = bomb_weapon;

		m.attacks = new attack_spline[attacks.Length];
		m.enemies = new EnemyInfo[attacks.Length];
		for (int i = 0; i < attacks.Length; i++)
		{
			GameObject root = new GameObject("enemy_" + i);
			GameObject body = Child(root, "body", Vector3.zero);
			body.layer = attacks[i].plane ? MissionLevel.EnemyLayer : GROUND_ENEMY_LAYER;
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

			// A trigger the camera passes in the first frame.
			GameObject attack_go = new GameObject("attack_" + i) { layer = 19 };
			attack_go.transform.position = new Vector3(0, 0, -60);
			m.attacks[i] = Add<attack_spline>(attack_go);
			m.attacks[i].attacker = path;
			m.attacks[i].shoots_cnt = 0;
			m.attacks[i].spline_pos_trans = Child(attack_go, "pos", Vector3.zero).transform;
			m.attacks[i].spline_pos_trans.position = attacks[i].pos;
			m.attacks[i].fall_frequency = eFallFrequencyType.FFT_NEVER;
			attacks[i].setup?.Invoke(m.attacks[i], body);
		}
	}

	// Job 19 (through job 16): the plane's gun fires on its own and its bullets hit the air enemy
	// the attack brought out until it is destroyed: it scores once, is counted as killed by the
	// guns, and goes back to its pool.
	[Fact]
	public void GunBulletsDestroyAnEnemyOnceCountedAndPooled()
	{
		Mission m = LoadMission(null, new Attack { pos = new Vector3(0, 100, 20), plane = true, health = 25f });
		Assert.True(m.enemies[0].gameObject.activeSelf);
		EngineLoop.RunFrames(60);
		Assert.Equal(10, globals.GetPlayerScore());
		Assert.Equal(1, (int)Stats.GetLevelStats().stats_killed[(int)eEnemyType.NONE]);
		Assert.Equal(1, Stats.GetLevelStats().GetWeaponKills(eSpecialWeaponType.SW_NONE));
		Assert.False(m.enemies[0].gameObject.activeSelf);
		Assert.Equal(0, EnemyManager.GetInstance().GetActiveEnemyCnt());
	}

	// Job 17: the bomb (Space) falls ahead of the plane and its blast destroys the ground enemy it
	// lands on, counted as a bomb kill, while an enemy beyond its radius stays.
	[Fact]
	public void BombBlastDestroysWhatIsInItsRadius()
	{
		Mission m = LoadMission(null, new Attack { pos = new Vector3(0, 5, 215) }, new Attack { pos = new Vector3(60, 5, 215) });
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
			new Attack { pos = new Vector3(-30, 100, 20), plane = true, setup = may_fall },
			new Attack { pos = new Vector3(30, 100, 20), plane = true, setup = may_fall });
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
		Mission m = LoadMission(mm =>
		{
			weapons gun = mm.cannon.transform.Find("level_0").GetComponent<weapons>();
			gun.bullets_cnt = 2;
			gun.fire_interval = 0.05f;
		});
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
		Mission m = LoadMission(null, new Attack { pos = new Vector3(0, 5, 150) }, new Attack { pos = new Vector3(60, 5, 150) });
		EngineLoop.RunFrames(3);
		m.enemies[0].child_obj.SendMessage("OnDamage", 100f);
		EngineLoop.RunFrames(3);
		Assert.Equal(50, Stats.GetLevelStats().GetKillPercentage());

		Stats.SaveGlobalStats();
		Stats.SaveGlobalStats();
		Assert.Equal(1, (int)Stats.GetGlobalStats().stats_killed[(int)eEnemyType.NONE]);
		Application.LoadLevel(MissionLevel.Mission);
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

