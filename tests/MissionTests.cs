using UnityEngine;
using Xunit;

public class MissionTests
{
	static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
			EngineLoop.RunFrame();
	}

	static void Touch(TouchPhase phase, float x, float y)
	{
		Input.SetTouches(new Touch { fingerId = 0, phase = phase, position = new Vector2(x, y) });
	}

	// Job 15: a finger dragged to the right moves the plane there while the camera scrolls on
	// and fires the trigger it passes.
	[Fact]
	public void TouchDragMovesThePlaneAndTheCameraScrollsPastATrigger()
	{
		MissionLevel.Reset();
		Application.platform = RuntimePlatform.Android;
		MissionLevel.Load();
		float cam_z = camera_movement.s_camera_pos.z;
		float player_x = player_controller.s_player_pos.x;

		Touch(TouchPhase.Began, 360, 640);
		Frames(1);
		Touch(TouchPhase.Moved, 700, 640);
		Frames(30);

		Assert.True(player_controller.s_player_pos.x > player_x + 20);
		Assert.True(player_controller.s_player_pos.x <= player_controller.s_instance.camera_out_death_zone);
		Assert.InRange(camera_movement.s_camera_pos.z - cam_z, 9f, 11f);
		Assert.False(MissionLevel.Find("passed_marker"));
		Frames(40);
		Assert.True(MissionLevel.Find("passed_marker"));
	}

	// Job 16: the main gun's bullets reach the enemy ahead and damage it; a weapon bonus raises
	// the gun a level, which fires more often.
	[Fact]
	public void MainGunBulletsDamageTheEnemyAndAnUpgradeRaisesFirePower()
	{
		MissionLevel.Reset();
		MissionLevel.Load();
		HitCounter enemy = MissionLevel.Find("enemy").AddComponent<HitCounter>();

		Frames(30);
		float damage_level_0 = enemy.damage;
		Assert.True(damage_level_0 > 0);

		bonus.PickUp(eBonusType.BONUS_WEAPON);
		Assert.Equal(1, player_controller.s_instance.weapon_upgrade);
		Frames(5);
		enemy.damage = 0;
		Frames(30);
		Assert.True(enemy.damage > 1.5f * damage_level_0);
	}

	// Job 17: key 1 fires the special weapon of slot 1: it takes one ammo, its gun hits the enemy
	// while the main gun rests, and it ends after its 3 seconds, the main gun firing again.
	[Fact]
	public void SpecialWeaponUsesItsAmmoAndEndsAfterItsTime()
	{
		MissionLevel.Reset();
		MissionLevel.Load();
		PlayerSpecialWeapon special = player_controller.s_instance.GetActivePlaneModel().weapons_active[1];
		weapons main_gun = MissionLevel.Find("level_0").GetComponent<weapons>();
		HitCounter enemy = MissionLevel.Find("enemy").AddComponent<HitCounter>();
		Assert.Equal(2, special.GetAmmo());

		Input.SetKey(KeyCode.Alpha1, true);
		Frames(1);
		Input.SetKey(KeyCode.Alpha1, false);
		Assert.True(special.IsWeaponActive());
		Assert.Equal(1, special.GetAmmo());
		Assert.False(main_gun.shooting);
		Frames(20);
		enemy.damage = 0;
		Frames(20);
		Assert.True(enemy.damage > 0);

		Frames(55);
		Assert.False(special.IsWeaponActive());
		Assert.False(MissionLevel.Find("special_gun"));
		Assert.True(main_gun.shooting);
		Assert.True(special.IsActivable());
	}

	// Job 22: the HUD shows score, health and the slot's ammo; clicking the slot fires its weapon.
	[Fact]
	public void HudShowsThePlayerAndASlotClickActivatesItsWeapon()
	{
		MissionLevel.Reset();
		MissionLevel.Load();
		PlayerSpecialWeapon special = player_controller.s_instance.GetActivePlaneModel().weapons_active[1];
		GuiHud hud = GuiHud.s_instance;

		player_controller.s_instance.OnAddScore(150);
		player_controller.s_player.SendMessage("OnDamage", 30f);
		Frames(1);
		Assert.Equal("150", hud.score_label.text);
		Assert.Equal(0.7f, hud.health_progress.value, 3);
		Assert.Equal("2", MissionLevel.Find("ammo").GetComponent<UILabel>().text);

		Assert.True(UICamera.Click(MissionLevel.Find("slot_1")));
		Assert.True(special.IsWeaponActive());
		Assert.Equal("1", MissionLevel.Find("ammo").GetComponent<UILabel>().text);
	}

	// With no ammo left the slot glows; a click then offers ammo for 5 gems, pausing the world
	// until it is bought.
	[Fact]
	public void AnEmptySlotBuysAmmoWithGems()
	{
		MissionLevel.Reset();
		MissionLevel.Load();
		PlayerSpecialWeapon special = player_controller.s_instance.GetActivePlaneModel().weapons_active[1];
		special.SetAmmo(0);
		Frames(1);
		Assert.True(MissionLevel.Find("glow"));

		UICamera.Click(MissionLevel.Find("slot_1"));
		Assert.False(special.IsWeaponActive());
		Assert.True(player_controller.s_paused);
		UICamera.Click(MissionLevel.Find("buy_ammo_button"));
		Assert.Equal(15, PlayerInventory.GetGems());
		Assert.Equal(1, special.GetAmmo());
		Assert.False(player_controller.s_paused);
		Assert.False(MissionLevel.Find("ammo_dialog"));
	}

	// Job 23: the HUD's pause button opens the pause page and stops the world (camera, bullets,
	// time); Resume closes it and the world goes on.
	[Fact]
	public void PauseStopsTheWorldAndResumeGoesOn()
	{
		MissionLevel.Reset();
		MissionLevel.Load();
		Frames(10);

		Assert.True(UICamera.Click(MissionLevel.Find("pause_button")));
		Assert.True(MissionLevel.Find("pause_page"));
		Assert.True(player_controller.s_paused);
		Assert.Equal(0f, Time.timeScale);
		float cam_z = camera_movement.s_camera_pos.z;
		int bullets = BulletsManager.GetActiveBulletsCnt();
		Frames(30);
		Assert.Equal(cam_z, camera_movement.s_camera_pos.z);
		Assert.Equal(bullets, BulletsManager.GetActiveBulletsCnt());

		Assert.True(UICamera.Click(MissionLevel.Find("resume_button")));
		Assert.False(MissionLevel.Find("pause_page"));
		Assert.Equal(1f, Time.timeScale);
		Frames(30);
		Assert.InRange(camera_movement.s_camera_pos.z - cam_z, 9f, 11f);
	}

	// Job 24: at zero health the revive page opens on a paused world; the one free revive is
	// used once, the next costs gems at a rising price, and a countdown left to run out ends the
	// game.
	[Fact]
	public void DeathOpensTheRevivePageWithOneFreeReviveThenGemsThenGameOver()
	{
		MissionLevel.Reset();
		MissionLevel.Load();
		player_controller player = player_controller.s_instance;

		player_controller.s_player.SendMessage("OnDamage", 500f);
		Assert.Equal(0f, player.health);
		Assert.True(MissionLevel.Find("revive"));
		Assert.True(player_controller.s_paused);
		Assert.Equal("ONE_TIME_FREE_REVIVE", MissionLevel.Find("revive_label").GetComponent<UILabel>().text);
		UICamera.Click(MissionLevel.Find("revive_button"));
		Assert.Equal(100f, player.health);
		Assert.False(player_controller.s_paused);
		Assert.False(MissionLevel.Find("revive"));
		Assert.Equal(20, PlayerInventory.GetGems());

		Frames(5);
		player_controller.s_player.SendMessage("OnDamage", 500f);
		Assert.Equal("Revive_for_X_gems", MissionLevel.Find("revive_label").GetComponent<UILabel>().text);
		UICamera.Click(MissionLevel.Find("revive_button"));
		Assert.Equal(15, PlayerInventory.GetGems());
		Assert.Equal(10, PlayerInventory.s_revive_price.ToInt());

		Frames(5);
		player_controller.s_player.SendMessage("OnDamage", 500f);
		Frames(160);
		Assert.Equal(GameFinishedReason.GFR_GAME_OVER, globals.s_game_finished_reason);
		Assert.Equal("AirAttack_2_x_Empty_Scene", Application.loadedLevelName);
	}

	// ---- the rules these rest on ----

	static float RelX()
	{
		return player_controller.s_player_pos.x - camera_movement.s_camera_pos.x;
	}

	// Tilt leans from the zero position, scaled by the sensitivity; relative touch follows the
	// finger's movement; the joypad and the keys steer at the plane's speed.
	[Fact]
	public void EachControlTypeSteersThePlane()
	{
		MissionLevel.Reset();
		Application.platform = RuntimePlatform.Android;
		MissionLevel.Load();

		player_controller.SetControllsType((int)eControllsType.UT_TILT);
		player_controller.SetControllsZeroPos(-0.5f);
		player_controller.SetControllsSensitivity(0.35f);
		Input.acceleration = new Vector3(0, -0.5f, 0);
		Frames(15);
		Assert.Equal(0f, RelX(), 3);
		Input.acceleration = new Vector3(0.35f, -0.5f, 0);
		Frames(15);
		Assert.Equal(30f, RelX(), 1);

		player_controller.SetControllsType((int)eControllsType.UT_RELATIVE_TOUCH);
		Touch(TouchPhase.Began, 100, 100);
		Frames(1);
		Touch(TouchPhase.Moved, 28, 100);
		Frames(1);
		Assert.Equal(30f - 72 * (120f / 720) * GuiSettings.s_relative_sensitivity, RelX(), 1);
		Input.SetTouches();
		Frames(1);

		player_controller.SetControllsType((int)eControllsType.UT_JOYTOUCH);
		float x = RelX();
		Input.SetAxis("Horizontal", -1);
		Frames(15);
		Assert.Equal(x - 30f, RelX(), 1);
		Input.SetAxis("Horizontal", 0);

		player_controller.SetControllsType((int)eControllsType.UT_TOUCH);
		x = RelX();
		Input.SetKey(KeyCode.RightArrow, true);
		Frames(15);
		Assert.Equal(x + 30f, RelX(), 1);
	}

	// However long it is steered, the plane stays inside the screen's band around the camera.
	[Fact]
	public void ThePlaneStaysInsideTheScreen()
	{
		MissionLevel.Reset();
		MissionLevel.Load();
		float rel_z = player_controller.s_player_pos.z - camera_movement.s_camera_pos.z;
		Input.SetKey(KeyCode.LeftArrow, true);
		Input.SetKey(KeyCode.UpArrow, true);
		Frames(120);
		Assert.Equal(-player_controller.s_instance.camera_out_death_zone, RelX(), 3);
		Assert.Equal(rel_z + player_controller.s_instance.move_range_z, player_controller.s_player_pos.z - camera_movement.s_camera_pos.z, 3);
	}

	// Damage is divided by the plane's armor and ignored while a special weapon keeps the player
	// invulnerable.
	[Fact]
	public void ArmorLessensDamageAndAShieldingWeaponStopsIt()
	{
		MissionLevel.Reset();
		MissionLevel.Load();
		player_controller player = player_controller.s_instance;
		player.GetActivePlaneModel().armor = 4;
		player.OnDamage(20);
		Assert.Equal(95f, player.health);

		PlayerSpecialWeapon special = player.GetActivePlaneModel().weapons_active[1];
		special.player_invulnerable = true;
		special.ActivateWeapon();
		player.OnDamage(400);
		Assert.Equal(95f, player.health);
		special.DeactivateWeapon();
		player.OnDamage(20);
		Assert.Equal(90f, player.health);
	}

	// A spare life is spent before the revive page: health comes back full and the main gun
	// loses a level.
	[Fact]
	public void ASpareLifeIsSpentBeforeTheRevivePage()
	{
		MissionLevel.Reset();
		MissionLevel.Load();
		player_controller player = player_controller.s_instance;
		player.lifes_cnt = 1;
		bonus.PickUp(eBonusType.BONUS_WEAPON);
		Assert.Equal(1, player.weapon_upgrade);

		player.OnDamage(500);
		Assert.Equal(100f, player.health);
		Assert.Equal(0, player.lifes_cnt.ToInt());
		Assert.Equal(0, player.weapon_upgrade);
		Assert.False(player_controller.s_paused);
		Assert.False(MissionLevel.Find("revive"));
		Assert.True(MissionLevel.Find("level_0").GetComponent<weapons>().shooting);

		player.OnDamage(500);
		Assert.True(MissionLevel.Find("revive"));
	}

	// A pause taken while time is slowed (time warp) gives the slowed time back on resume.
	[Fact]
	public void ResumingKeepsTheTimeScaleOfBeforeThePause()
	{
		MissionLevel.Reset();
		MissionLevel.Load();
		Time.timeScale = 0.5f;
		player_controller.WorldPause(true, true);
		player_controller.WorldPause(true, true);
		Assert.Equal(0f, Time.timeScale);
		player_controller.WorldPause(false, true);
		Assert.Equal(0.5f, Time.timeScale);
	}

	// The coins of an earlier run are loaded with the inventory when a mission starts.
	[Fact]
	public void TheInventoryLoadsTheSavedCoins()
	{
		MissionLevel.Reset();
		PlayerInventory.AddCoins(1234 - PlayerInventory.GetCoins());
		PlayerInventory.AddCoinsInGame(-1000);
		MissionLevel.Load();
		Assert.Equal(1234, PlayerInventory.GetCoins());
	}
}

// Records the damage an object is sent (beside the object's own destroyable).
public class HitCounter : MonoBehaviour
{
	public float damage;

	public void OnDamage(float _damage)
	{
		damage += _damage;
	}
}
