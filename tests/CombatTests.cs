using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Destroyed fighters and the rules of damage, bullets, bombs and kill stats, in the first mission of the
// Player's level table: its wave of three fighters comes out at the trigger the camera passes
// after some six seconds.
public class CombatTests
{
	public CombatTests()
	{
		Game.Reset();
	}

	static int Killed { get { return Stats.GetLevelStats().stats_killed[(int)eEnemyType.NONE]; } }

	// A fighter destroyed explodes, scores, is counted as killed, and its copy goes back to
	// its pool. The tank further on turns its turret to the plane; destroyed, its turret and its
	// track break off and fall, smoking.
	[Fact]
	public void DestroyedFighterExplodesScoresAndGoesBackToItsPool()
	{
		ai_controller_spline fighter = Game.WaveOut()[1];
		fighter.SendMessage("OnDamage", 10f);
		Game.Frames(1);
		Assert.NotEmpty(Game.All<explosion>());
		Assert.Equal(10, globals.GetPlayerScore());
		Assert.Equal(1, Killed);
		Assert.True(Game.RunUntil(() => !fighter.gameObject.activeInHierarchy, 600));
		Assert.Equal(2, EnemyManager.GetInstance().GetActiveEnemyCnt());

		Assert.True(Game.RunUntil(() => Game.All<turret_controller>().Length == 1, 600));
		Transform turret = Game.All<turret_controller>()[0].transform;
		Game.Frames(15);
		Assert.True(turret.forward.z < 0);	// towards the plane behind it
		turret.parent.SendMessage("OnDamage", 10f);
		Game.Frames(1);
		Assert.Null(turret.parent);
		Assert.Null(Game.Find("Tank_Track").transform.parent);
		Assert.True(Game.Find("FallingPartSmoke(Clone)"));
	}

	// ---- the rules these rest on ----

	// No damage is taken in the attack's undestroyable time nor while invulnerable (a hidden
	// turret); health runs out at zero, and an enemy is destroyed, scored and counted once.
	[Fact]
	public void DamageIsIgnoredWhileUndestroyableOrInvulnerableAndKillsOnce()
	{
		GameObject fighter = Game.WaveOut(w => { w.attacker_count = 1; w.undestroyable_time = 1f; })[0].gameObject;
		fighter.SendMessage("OnDamage", 10f);
		Game.Frames(35);
		Assert.True(fighter.activeInHierarchy);

		fighter.SendMessage("OnSetInvulnerable");
		fighter.SendMessage("OnDamage", 10f);
		fighter.SendMessage("OnSetVulnerable");
		fighter.SendMessage("OnDamage", 2f);
		Assert.Equal(0, globals.GetPlayerScore());
		fighter.SendMessage("OnDamage", 1f);
		fighter.SendMessage("OnDamage", 1f);
		Assert.Equal(10, globals.GetPlayerScore());
		Assert.Equal(1, Killed);
	}

	// Every plane_fall_down_freq-th plane that may fall falls burning instead of exploding at once.
	[Fact]
	public void EveryFewthPlaneFallsInsteadOfExploding()
	{
		Game.AddToLevel(Game.Mission(), () => Game.Get<globals>("globals").plane_fall_down_freq = 2);
		ai_controller_spline[] fighters = Game.WaveOut();
		fighters[0].SendMessage("OnDamage", 10f);
		fighters[1].SendMessage("OnDamage", 10f);
		Game.Frames(30);
		Assert.Equal(1, Array.FindAll(fighters, f => f.gameObject.activeInHierarchy && f.transform.position.y < 15f).Length);
		Assert.Equal(1, Array.FindAll(fighters, f => !f.gameObject.activeInHierarchy).Length);
		Assert.Equal(2, Killed);
	}

	// Pooling: spent bullets go back to their gun's pool and the same copies fly again, so no more
	// copies fly than the pool holds.
	[Fact]
	public void SpentBulletsFlyAgainFromThePool()
	{
		Game.StartMission();
		HashSet<bullet> copies = new HashSet<bullet>();
		for (int i = 0; i < 300; i++)
		{
			Game.Frames(1);
			copies.UnionWith(Array.FindAll(Game.All<bullet>(), b => b.name.StartsWith("player_bullet")));
		}
		Assert.InRange(copies.Count, 2, 20);	// of ten seconds' fifty shots
	}

	// An enemy gun keeps the attack's delay before its first shot and stops after its time.
	[Fact]
	public void EnemyGunKeepsTheAttacksDelayAndTime()
	{
		float gun_z = Game.WaveOut(w => { w.attacker_count = 1; w.shoot_delay = 1f; w.shoot_time = 1f; w.shoot_firerate = 0.25f; })[0].transform.position.z;
		Func<int> fresh = () => Array.FindAll(Game.All<bullet>(), b => b.name.StartsWith("fighter_bullet") && b.transform.position.z < gun_z + 20f).Length;
		Game.Frames(25);
		Assert.Equal(0, fresh());
		Game.Frames(20);
		Assert.True(fresh() > 0);
		Game.Frames(60);
		Assert.Equal(0, fresh());
	}

	// Stats: the kill percentage of the mission's spawned enemies; the mission's kills are added to
	// the saved totals once, and the next mission counts afresh.
	[Fact]
	public void KillStatsPerMissionAndSavedOnce()
	{
		Game.WaveOut()[0].SendMessage("OnDamage", 10f);
		Assert.Equal(33, Stats.GetLevelStats().GetKillPercentage());
		Stats.SaveGlobalStats();
		Stats.SaveGlobalStats();
		Assert.Equal(1, (int)Stats.GetGlobalStats().stats_killed[(int)eEnemyType.NONE]);
		Game.Load(Game.Mission());
		Assert.Equal(0, Stats.GetLevelStats().GetKillPercentage());
		Assert.Equal(1, (int)Stats.GetGlobalStats().stats_killed[(int)eEnemyType.NONE]);
	}

	// The bomb (Space) blasts what stands in its radius where it strikes: the fighter it hits and
	// the two beside it, each destroyed and scored once.
	[Fact]
	public void BombBlastDamagesWhatIsInItsRadius()
	{
		Game.WaveOut();
		Input.SetKey(KeyCode.Space, true);
		Game.Frames(1);
		Input.SetKey(KeyCode.Space, false);
		Assert.True(Game.RunUntil(() => Killed == 3, 150));
		Game.Frames(15);
		Assert.Equal(30, globals.GetPlayerScore());
	}

	// The bomb (Space) cannot be dropped again until it has reloaded.
	[Fact]
	public void BombWaitsForItsReload()
	{
		Game.StartMission();
		for (int i = 0; i < 40; i++)
		{
			Input.SetKey(KeyCode.Space, i % 2 == 0);
			Game.Frames(1);
		}
		Assert.Equal(2, Stats.GetLevelStats().bombs_count);
	}
}
