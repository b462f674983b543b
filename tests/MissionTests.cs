using System;
using UnityEngine;
using Xunit;

// Steering, guns, special weapons, the HUD, pause and revive in the first mission of the Player's level table, started from
// the menu: the plane selection holds the world until it is tapped away, then player_controller
// drives each frame.
public class MissionTests
{
	public MissionTests()
	{
		Game.Reset();
	}

	static void Touch(TouchPhase phase, float x, float y)
	{
		Input.SetTouches(new Touch { fingerId = 0, phase = phase, position = new Vector2(x, y) });
	}

	static float RelX()
	{
		return player_controller.s_player_pos.x - camera_movement.s_camera_pos.x;
	}

	// Weapons bought in the menu's weapons shop, each for its slot (a weapon bought for an empty
	// slot goes into it), before a mission is started.
	static void Buy(params string[] slots_and_weapons)
	{
		PlayerPrefs.SetInt("played_first_mission", 1);
		Game.Load(Game.Menu);
		Game.Click("Weapons");
		for (int i = 0; i < slots_and_weapons.Length; i += 2)
		{
			Game.Click(slots_and_weapons[i]);
			Game.Click("ShopWeapon_" + slots_and_weapons[i + 1]);
			Game.Click("BuyWeapon");
		}
	}

	// Fighters killed, by any weapon or by one special weapon (Stats counts each weapon's kills at
	// its bit plus one).
	static int Killed(eSpecialWeaponType _weapon = eSpecialWeaponType.SW_NONE)
	{
		Stats stats = Stats.GetLevelStats();
		return _weapon == eSpecialWeaponType.SW_NONE ? stats.stats_killed[(int)eEnemyType.NONE] : stats.weapon_kills[(int)_weapon + 1];
	}

	static PlayerSpecialWeapon Slot(int ix)
	{
		return player_controller.s_instance.GetActivePlaneModel().weapons_active[ix];
	}

	// A finger dragged to the right takes the plane there, while the camera scrolls on at
	// the level's speed.
	[Fact]
	public void TouchDragMovesThePlaneWhileTheCameraScrollsOn()
	{
		Game.StartMission();
		Application.platform = RuntimePlatform.Android;
		float cam_z = camera_movement.s_camera_pos.z;
		Touch(TouchPhase.Began, 240, 400);
		Game.Frames(1);
		Touch(TouchPhase.Moved, 460, 400);
		Game.Frames(30);
		Assert.True(RelX() > 30);
		Assert.InRange(camera_movement.s_camera_pos.z - cam_z, 30f, 32f);
	}

	// An upgrade bought in the shop arms the mission's main gun at that level alone; it
	// fires ahead of the plane while it flies and its bullets shoot down the wave's three
	// fighters; a weapon bonus raises it a level more, which fires more often.
	[Fact]
	public void MainGunShootsDownTheWaveAndAWeaponBonusRaisesItsFireRate()
	{
		Buy("Slot_Main", "CANNON");
		Game.StartMission();
		weapons[] levels = Game.Find("Cannon").GetComponentsInChildren<weapons>();
		Assert.Equal(new[] { false, true, false }, Array.ConvertAll(levels, l => l.shooting));
		Game.Frames(30);
		Assert.Contains(Game.All<bullet>(), b => b.transform.position.z > player_controller.s_player_pos.z + 50);
		Assert.True(Game.RunUntil(() => globals.GetPlayerScore() == 3 * 10, 300));

		bonus.PickUp(eBonusType.BONUS_WEAPON);
		Assert.Equal(2, player_controller.s_instance.weapon_upgrade);
		Assert.Equal(new[] { false, false, true }, Array.ConvertAll(levels, l => l.shooting));
		Assert.True(levels[2].fire_interval < levels[1].fire_interval);
	}

	// Key 1 raises the shield: it takes one ammo, keeps the player unhurt for its time and
	// then ends.
	[Fact]
	public void ShieldUsesItsAmmoKeepsThePlayerUnhurtAndEndsAfterItsTime()
	{
		Game.StartMission();
		PlayerSpecialWeapon shield = Slot(1);
		Assert.Equal(2, shield.GetAmmo());

		Game.Key(KeyCode.Alpha1);
		Assert.True(shield.IsWeaponActive());
		Assert.Equal(1, shield.GetAmmo());
		player_controller.s_player.SendMessage("OnDamage", 200f);
		Assert.Equal(100f, player_controller.s_instance.health);

		Game.Frames(155);
		Assert.False(shield.IsWeaponActive());
		player_controller.s_player.SendMessage("OnDamage", 200f);
		Assert.Equal(60f, player_controller.s_instance.health);
	}

	// The HUD shows score, health and a slot's ammo; clicking the slot fires its weapon.
	[Fact]
	public void HudShowsThePlayerAndASlotClickActivatesItsWeapon()
	{
		Game.StartMission();
		player_controller.s_instance.OnAddScore(150);
		player_controller.s_player.SendMessage("OnDamage", 150f);
		Game.Frames(1);
		Assert.Equal("150", Game.Find("HudScore").GetComponent<UILabel>().text);
		Assert.Equal(0.7f, Game.Find("HudHealth").GetComponent<UISlider>().value, 3);
		Assert.Equal("2", Game.Find("HudWeapon_2_Upgrade").GetComponent<UILabel>().text);

		Assert.True(UICamera.Click(Game.Find("HudWeapon_2")));
		Assert.True(Slot(2).IsWeaponActive());
		Assert.Equal("1", Game.Find("HudWeapon_2_Upgrade").GetComponent<UILabel>().text);
	}

	// With no ammo left the slot glows; a click then offers ammo for 5 gems, holding the world
	// until it is bought.
	[Fact]
	public void AnEmptySlotBuysAmmoWithGems()
	{
		Game.StartMission();
		Slot(1).SetAmmo(0);
		Game.Frames(1);
		Assert.True(Game.Find("HudWeapon_1_Glow"));

		UICamera.Click(Game.Find("HudWeapon_1"));
		Assert.False(Slot(1).IsWeaponActive());
		Assert.True(player_controller.s_paused);
		UICamera.Click(Game.Find("BuyAmmoYes"));
		Assert.Equal(15, PlayerInventory.GetGems());
		Assert.Equal(1, Slot(1).GetAmmo());
		Assert.False(player_controller.s_paused);
	}

	// The HUD's pause button opens the pause page and stops the world (camera, bullets,
	// time); its settings page changes the controls, the tilt sensitivity the plane flies with and
	// the level's music volume; Resume closes it, the world goes on and the level's music plays on.
	[Fact]
	public void PauseStopsTheWorldAndResumeGoesOn()
	{
		Game.StartMission();
		AudioSource music = Game.Get<AudioSource>("LevelMusic");
		Assert.True(Game.RunUntil(() => GuiSettings.GetMusic() == music, 300));
		Assert.True(UICamera.Click(Game.Find("Pause")));
		Assert.True(Game.Find("PausePage"));
		Assert.Equal(0f, Time.timeScale);
		float cam_z = camera_movement.s_camera_pos.z;
		bullet flying = Array.Find(Game.All<bullet>(), b => b.gameObject.activeSelf);
		Vector3 bullet_pos = flying.transform.position;
		Game.Frames(30);
		Assert.Equal(cam_z, camera_movement.s_camera_pos.z);
		Assert.Equal(bullet_pos, flying.transform.position);

		Game.Click("PauseOpenSettings");
		Game.Frames(2);
		Game.Click("ControlTilt");
		Game.Get<UISlider>("Sensitivity").value = 1f;
		Game.Click("ControlRelative");
		Game.Get<UISlider>("MusicVolume").value = 0.25f;
		Game.Click("PauseCloseSettings");
		Assert.Equal(2, (int)player_controller.s_controlls_type);
		Assert.Equal(0.6f, player_controller.s_controlls_sensitivity, 3);
		Assert.Equal(0.25f, music.volume, 3);
		Assert.True(UICamera.Click(Game.Find("PauseResume")));
		Assert.False(Game.Find("PausePage"));
		Assert.Equal(1f, Time.timeScale);
		Game.Frames(30);
		Assert.InRange(camera_movement.s_camera_pos.z - cam_z, 29f, 31f);
		Assert.True(music.isPlaying);
		Assert.False(Game.Get<AudioSource>("Music").isPlaying);
	}

	// At zero health the revive page opens on a held world; the one free revive is used
	// once, the next costs gems at a rising price, and a countdown left to run out ends the game
	// (back to the menu).
	[Fact]
	public void DeathOpensTheRevivePageWithOneFreeReviveThenGemsThenGameOver()
	{
		Game.StartMission();
		player_controller player = player_controller.s_instance;
		player_controller.s_player.SendMessage("OnDamage", 1000f);
		Assert.Equal(0f, player.health);
		Assert.True(Game.Find("Revive"));
		Assert.True(player_controller.s_paused);
		Assert.Equal("ONE_TIME_FREE_REVIVE", Game.Find("ReviveLabel").GetComponent<UILabel>().text);
		UICamera.Click(Game.Find("ReviveYes"));
		Assert.Equal(100f, player.health);
		Assert.False(player_controller.s_paused);
		Assert.False(Game.Find("Revive"));
		Assert.Equal(20, PlayerInventory.GetGems());

		Game.Frames(5);
		player_controller.s_player.SendMessage("OnDamage", 1000f);
		Assert.Equal("Revive_for_X_gems", Game.Find("ReviveLabel").GetComponent<UILabel>().text);
		UICamera.Click(Game.Find("ReviveYes"));
		Assert.Equal(15, PlayerInventory.GetGems());
		Assert.Equal(10, PlayerInventory.s_revive_price.ToInt());

		Game.Frames(5);
		player_controller.s_player.SendMessage("OnDamage", 1000f);
		Game.Frames(160);
		Assert.True(Missions.IsMainMenuLoaded());
	}

	// ---- the rules these rest on ----

	// The plane selection at the level start holds the world until it is tapped away.
	[Fact]
	public void TheLevelStartHoldsTheWorldUntilTapped()
	{
		Game.StartMission(_tap_to_start: false);
		Assert.True(player_controller.s_paused);
		Assert.Equal(0f, Time.timeScale);
		float cam_z = camera_movement.s_camera_pos.z;
		Game.Frames(10);
		Assert.Equal(cam_z, camera_movement.s_camera_pos.z);

		Game.Key(KeyCode.Return);
		Game.Frames(10);
		Assert.False(player_controller.s_paused);
		Assert.True(camera_movement.s_camera_pos.z > cam_z);
	}

	// Tilt leans from the zero position, scaled by the sensitivity; relative touch follows the
	// finger's movement; the joypad and the keys steer at the plane's speed.
	[Fact]
	public void EachControlTypeSteersThePlane()
	{
		Game.StartMission();
		Application.platform = RuntimePlatform.Android;

		player_controller.SetControllsType((int)eControllsType.UT_TILT);
		player_controller.SetControllsZeroPos(-0.5f);
		player_controller.SetControllsSensitivity(0.35f);
		Input.acceleration = new Vector3(0, -0.5f, 0);
		Game.Frames(15);
		Assert.Equal(0f, RelX(), 3);
		Input.acceleration = new Vector3(0.35f, -0.5f, 0);
		Game.Frames(15);
		Assert.Equal(30f, RelX(), 1);

		player_controller.SetControllsType((int)eControllsType.UT_RELATIVE_TOUCH);
		Touch(TouchPhase.Began, 100, 100);
		Game.Frames(1);
		Touch(TouchPhase.Moved, 52, 100);
		Game.Frames(1);
		float scale = 2 * player_controller.s_instance.camera_out_death_zone / Screen.width;
		Assert.Equal(30f - 48 * scale * GuiSettings.s_relative_sensitivity, RelX(), 1);
		Input.SetTouches();
		Game.Frames(1);

		player_controller.SetControllsType((int)eControllsType.UT_JOYTOUCH);
		float x = RelX();
		Input.SetAxis("Horizontal", -1);
		Game.Frames(15);
		Assert.Equal(x - 30f, RelX(), 1);
		Input.SetAxis("Horizontal", 0);

		player_controller.SetControllsType((int)eControllsType.UT_TOUCH);
		x = RelX();
		Input.SetKey(KeyCode.RightArrow, true);
		Game.Frames(15);
		Assert.Equal(x + 30f, RelX(), 1);
	}

	// However long it is steered, the plane stays inside the screen's band around the camera.
	[Fact]
	public void ThePlaneStaysInsideTheScreen()
	{
		Game.StartMission();
		float rel_z = player_controller.s_player_pos.z - camera_movement.s_camera_pos.z;
		Input.SetKey(KeyCode.LeftArrow, true);
		Input.SetKey(KeyCode.UpArrow, true);
		Game.Frames(120);
		Assert.Equal(-player_controller.s_instance.camera_out_death_zone, RelX(), 3);
		Assert.Equal(rel_z + player_controller.s_instance.move_range_z, player_controller.s_player_pos.z - camera_movement.s_camera_pos.z, 3);
	}

	// Damage is divided by the plane's armor; at zero health a spare life is spent before the
	// revive page: health comes back full and the main gun loses a level.
	[Fact]
	public void ArmorLessensDamageAndASpareLifeIsSpentBeforeTheRevivePage()
	{
		Game.StartMission();
		player_controller player = player_controller.s_instance;
		player.OnDamage(50);
		Assert.Equal(100f - 50 / player.GetActivePlaneModel().armor, player.health);

		player.lifes_cnt = 1;
		bonus.PickUp(eBonusType.BONUS_WEAPON);
		player.OnDamage(1000);
		Assert.Equal(100f, player.health);
		Assert.Equal(0, player.lifes_cnt.ToInt());
		Assert.Equal(0, player.weapon_upgrade);
		Assert.True(Game.Find("Cannon").GetComponentsInChildren<weapons>()[0].shooting);
		Assert.False(Game.Find("Revive"));

		player.OnDamage(1000);
		Assert.True(Game.Find("Revive"));
	}

	// A plane the level animates (attack_spline.OnAnimatePlayer) follows its attacker without
	// guns; once the attacker is gone it blends back to its place and fires again.
	[Fact]
	public void AnAnimatedPlaneFollowsItsAttackerThenFliesOnWithItsGuns()
	{
		Game.StartMission();
		GameObject attacker = new GameObject("attacker");
		attacker.transform.position = new Vector3(80, 60, 0);
		PlayerPlaneModel model = player_controller.s_instance.GetActivePlaneModel();
		model.DeactivateAllWeapons();
		player_controller.s_instance.SetAnimatedTransform(attacker.transform);
		Game.Frames(5);
		Assert.Equal(attacker.transform.position, player_controller.s_player_pos);

		attacker.SetActive(false);
		Game.Frames(40);
		Assert.Equal(20f, player_controller.s_player_pos.y, 3);
		Assert.InRange(RelX(), -1f, 1f);
		Assert.True(Game.Find("Cannon").GetComponentsInChildren<weapons>()[0].shooting);
	}

	// An active weapon bought in the shop for the empty slot fires from its HUD button for
	// its time at its level, on its upgrade or its ammo (the rockets and lightning spend a level,
	// the ammo weapons an ammo), and shoots down a fighter of the wave while the main guns are
	// quiet: the laser's gun, then its beam, the arcs, the discharge's particles, then its bolts,
	// the lightning, the rockets, the flames and the super cannon's pod.
	[Theory]
	[InlineData("LASER", 1, 0)]
	[InlineData("LASER", 2, 0)]
	[InlineData("LASER_ARC", 1, 0)]
	[InlineData("LASER_MULTI", 1, 0)]
	[InlineData("LASER_MULTI", 1, 0, 5f)]
	[InlineData("DISCHARGE", 1, 0)]
	[InlineData("DISCHARGE", 2, 0)]
	[InlineData("LIGHTING", 2, 1)]
	[InlineData("ROCKETS", 2, 1)]
	[InlineData("FLAMETHROWER", 1, 1)]
	[InlineData("SUPER_CANNON", 1, 1)]
	public void BoughtWeaponsFireFromTheHudForTheirTimeAndDealTheirDamage(string _weapon, int _bought, int _spent, float _ahead = 0f)
	{
		for (int i = 0; i < _bought; i++)
			Buy("Slot_3", _weapon);
		ai_controller_spline[] fighters = Game.WaveOut();
		PlayerSpecialWeapon weapon = Slot(3);
		int left = weapon.GetUpgradeOrAmmo();
		Assert.True(UICamera.Click(Game.Find("HudWeapon_3")));
		Assert.Equal(left - _spent, weapon.GetUpgradeOrAmmo());
		// With _ahead, the fighters are held that far ahead of the plane's nose, on the arcs' first points.
		Assert.True(Game.RunUntil(() => { if (_ahead > 0) Array.ForEach(fighters, f => f.transform.position = player_controller.s_player_pos + Vector3.forward * _ahead); return Killed() > 0; }, 60));
		Assert.True(Game.RunUntil(() => !weapon.IsWeaponActive(), 300));
	}

	// A passive weapon bought in the shop flies from the mission's start and shoots down a fighter
	// of the wave with the main gun quiet: the sphere's fireball burns it, the trail's mines blow it
	// up as the plane passes over, the chain's links shoot it.
	[Theory]
	[InlineData("SPHERE")]
	[InlineData("TRAIL")]
	[InlineData("CHAIN")]
	public void BoughtPassiveWeaponsFlyFromTheStartAndDealTheirDamage(string _weapon)
	{
		Buy("Slot_Passive_0", _weapon);
		Game.StartMission();
		Assert.True(player_controller.s_instance.GetActivePlaneModel().weapons_pasive[0].IsWeaponActive());
		Game.Get<weapons>("Cannon_0").EnableShooting(false);
		Assert.True(Game.RunUntil(() => Killed() > 0, 300));
	}

	// Side planes bought in the shop (their slot is never emptied) fly 13 units either side of the
	// plane; the left one's gun fires with the main gun as a side weapon and shoots down a fighter,
	// the right one flies unarmed. A bought extra-life slot gives a spare life; the unbought laser
	// stays silent.
	[Fact]
	public void SidePlanesFlyBesideThePlaneAndTheLeftOneFires()
	{
		Buy("Slot_SidePlanes", "SIDE_PLANES", "Slot_Passive_0", "LIFE");
		Game.Click("Slot_SidePlanes");
		Assert.False(Game.Click("Slot_SidePlanes_Unequip"));
		Game.StartMission();
		Assert.Equal(1, player_controller.s_instance.lifes_cnt.ToInt());
		Assert.False(Game.Find("LaserGun"));
		Game.Get<weapons>("Cannon_0").EnableShooting(false);
		Game.Frames(60);
		Vector3 side = new Vector3(13, 0, 0);
		Assert.True((Game.Find("SidePlaneLeft").transform.position - (player_controller.s_player_pos - side)).magnitude < 1.5f);
		Assert.True((Game.Find("SidePlaneRight").transform.position - (player_controller.s_player_pos + side)).magnitude < 1.5f);
		Assert.True(Game.Get<weapons>("SidePlaneGun_0_Gun").shooting);
		Assert.Null(Game.Find("SidePlaneRight").GetComponentInChildren<weapons>());
		Assert.True(Game.RunUntil(() => Killed() > 0, 300));
	}

	// The tail gunner bought (an ammo) in the shop takes over from the main gun behind a screen
	// fade at its key: its seat rides with the plane and shoots the fighters it has passed; after
	// its time it hands the main gun back.
	[Fact]
	public void TheTailGunnerTakesOverFromTheMainGun()
	{
		Buy("Slot_3", "TAIL_GUNNER");
		Game.WaveOut();
		PlayerSpecialWeapon tail_gunner = Slot(3);
		TailGunnerController seat = TailGunnerController.s_instance;
		weapons main_gun = Game.Get<weapons>("Cannon_0");
		Assert.False(seat.gameObject.activeSelf);

		Game.Key(KeyCode.Alpha3);
		Assert.Equal(0, tail_gunner.GetAmmo());
		Game.Frames(20);
		Assert.True(seat.gameObject.activeSelf);
		Assert.Equal(TailGunnerController.GAMEPLAY_TYPE, globals.s_gameplay_type);
		Assert.Equal(player_controller.s_player_pos, seat.transform.position);
		Assert.True(Game.RunUntil(() => Killed(eSpecialWeaponType.SW_TAIL_GUNNER) > 0, 90));

		Assert.True(Game.RunUntil(() => !tail_gunner.IsWeaponActive(), 150));
		Assert.False(seat.gameObject.activeSelf);
		Assert.True(main_gun.shooting);
		Assert.Equal(0, globals.s_gameplay_type);
	}

	// A pause taken while time is slowed (time warp) gives the slowed time back on resume.
	[Fact]
	public void ResumingKeepsTheTimeScaleOfBeforeThePause()
	{
		Game.StartMission();
		Time.timeScale = 0.5f;
		player_controller.WorldPause(true, true);
		player_controller.WorldPause(true, true);
		Assert.Equal(0f, Time.timeScale);
		player_controller.WorldPause(false, true);
		Assert.Equal(0.5f, Time.timeScale);
	}

	// A mission loaded again loads the saved coins with the inventory: coins taken in play and
	// never saved are gone.
	[Fact]
	public void TheInventoryLoadsTheSavedCoins()
	{
		Game.StartMission();
		PlayerInventory.AddCoins(1234 - PlayerInventory.GetCoins());
		PlayerInventory.AddCoinsInGame(-1000);
		Game.Load(Game.Mission());
		Assert.Equal(1234, PlayerInventory.GetCoins());
	}
}
