using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

// The menu jobs (2-14), the result pages (25, 27, 28) and the menu's rules, clicked through the
// Player's menu level.
public class MenuTests
{
	public MenuTests()
	{
		Game.Reset();
	}

	static eGuiMenuPageType Active { get { return GuiMenuPage.s_active_page_type; } }

	// Pages open from their buttons, Next follows the page's next page with its label,
	// Back walks the history, and Next on the exit page quits.
	[Fact]
	public void PagesWalkTheHistoryAndExitQuits()
	{
		// The billing check asks to quit as the menu opens; it is left out here to see the exit's.
		Game.AddToLevel(Game.Menu, () => UnityEngine.Object.DestroyImmediate(GameObject.Find("BillingSystem")));
		Game.Load(Game.Menu);
		Assert.Equal(eGuiMenuPageType.GMP_MAIN_MENU, Active);
		Game.Click("Arcade");
		Game.Click("Next");
		Game.Click("Next");
		Assert.Equal(eGuiMenuPageType.GMP_PLANE_SELECTION, Active);
		Assert.Equal("PLAY", Game.Get<UILabel>("NextLabel").text);
		Assert.False(Game.Find("Page_ARCADE_MAP"));
		Game.Click("Back");
		Assert.Equal(eGuiMenuPageType.GMP_ARCADE_OBJECTIVES, Active);
		Assert.Equal("NEXT", Game.Get<UILabel>("NextLabel").text);
		Game.Click("Back");
		Game.Click("Back");
		Assert.Equal(eGuiMenuPageType.GMP_MAIN_MENU, Active);
		Game.Click("Exit");
		Assert.False(Application.quitRequested);
		Game.Click("Next");
		Assert.True(Application.quitRequested);
	}

	// A locked part takes no click; the unlocked one is chosen, and Play takes its energy
	// and loads the mission's loading-screen level, which goes on to the mission.
	[Fact]
	public void OnlyAnUnlockedPartStartsAndTakesItsEnergy()
	{
		Game.Load(Game.Menu);
		Game.Click("Arcade");
		Assert.False(Game.Click("Mission_02"));
		Assert.True(Game.Click("Mission_01"));
		Assert.Equal(MissionId.BERLIN_2, Missions.s_mission_id);
		Assert.Equal(1, Missions.s_mission_part);
		Game.Click("Next");
		Game.Click("Next");
		Game.Click("Next");
		Assert.Equal(20 - 3, PlayerInventory.GetEnergy());
		Assert.Equal(Game.Mission() - 1, Application.loadedLevel);
		Game.Click("TapToStart");
		Assert.Equal(Game.Mission(), Application.loadedLevel);
	}

	// Survival is started from its map in survival mode, for its own energy.
	[Fact]
	public void SurvivalStartsInSurvivalMode()
	{
		Game.Load(Game.Menu);
		Game.Click("Survival");
		Game.Click("Next");
		Game.Click("Next");
		Game.Click("Next");
		Assert.True(globals.IsSurvival());
		Assert.Equal(MissionId.SURVIVAL_JAPAN_1, Missions.s_mission_id);
		Assert.Equal(20 - Missions.GetSurvivalEnergyCost(), PlayerInventory.GetEnergy());
		Assert.Equal(Game.Mission(MissionId.SURVIVAL_JAPAN_1) - 1, Application.loadedLevel);
	}

	// The tutorial mission started from the menu plays its steps (a text shown for its time,
	// a hint), offers the full game at its end and, left there, ends in the menu; the menu tutorial,
	// due after the first mission, gives its coins, walks its steps and ends.
	[Fact]
	public void TutorialMissionPlaysItsStepsAndTheMenuTutorialEnds()
	{
		Game.Load(Game.Menu);
		Game.Click("Tutorial");
		Game.Frames(2);
		Game.Click("TapToStart");
		Game.Frames(15);
		Game.Key(KeyCode.Return);
		Assert.True(globals.s_tutorial);
		UILabel text = GuiHud.s_instance.tutorial_label;
		Assert.True(Game.RunUntil(() => text.gameObject.activeInHierarchy, 150));
		Assert.Equal("TEXT_TUTORIAL_MOVE", text.text);
		Assert.True(Game.RunUntil(() => !text.gameObject.activeInHierarchy, 160));
		Assert.True(Game.RunUntil(() => Game.Find("TutorialHint"), 300));
		Assert.True(Game.RunUntil(() => Game.Find("ActivateConfirm"), 1500));
		Game.Click("ActivateBack");
		Game.Click("ActivateExit");
		Assert.True(Game.RunUntil(() => Missions.IsMainMenuLoaded(), 30));
		Assert.False(globals.s_tutorial);

		PlayerPrefs.SetInt("menu_show_tutorial", 1);
		Game.Load(Game.Menu);
		int coins = PlayerInventory.GetCoins();
		Game.Click("Planes");
		Game.Frames(2);
		Assert.Equal(coins + 500, PlayerInventory.GetCoins());
		Assert.True(GuiMainMenu.IsMenuTutorialActive());
		foreach (string step in new[] { "TutorialPlaneUpgrade", "TutorialPopup1", "TutorialPopup2", "TutorialCanon", "TutorialWeaponUpgrade" })
			Assert.True(Game.Click(step), step);
		Assert.False(GuiMainMenu.IsMenuTutorialActive());
		Assert.False(PlayerPrefs.HasKey("menu_show_tutorial"));
	}

	// The first menu of the day opens the daily reward; Claim grants the day's reward,
	// and the menu opened again that day does not offer it again.
	[Fact]
	public void DailyRewardIsGrantedOnceADay()
	{
		ObscuredPrefs.DeleteKey("daily_reward_last_played_day_of_year");
		Game.Load(Game.Menu);
		Assert.Equal(eGuiMenuPageType.GMP_SHOP_DAILY_REWARD, Active);
		Assert.Equal("Claim", Game.Get<UILabel>("NextLabel").text);
		Game.Click("Next");
		Assert.Equal(2000 + 100, PlayerInventory.GetCoins());
		Assert.Equal(eGuiMenuPageType.GMP_MAIN_MENU, Active);
		Game.Load(Game.Menu);
		Assert.Equal(eGuiMenuPageType.GMP_MAIN_MENU, Active);
		Assert.Equal(2000 + 100, PlayerInventory.GetCoins());
	}

	// Energy spent 25 minutes ago comes back two steps of ten minutes; the energy page's
	// Next refills it all for 50 gems.
	[Fact]
	public void EnergyRefillsWithTimeAndGemsBuyTheRest()
	{
		PlayerInventory.AddEnergy(-10);
		ObscuredPrefs.SetString("player_energy_date_time", DateTime.Now.AddMinutes(-25).ToString());
		PlayerInventory.AddGems(50);
		Game.Load(Game.Menu);
		Assert.Equal(20 - 10 + 2, PlayerInventory.GetEnergy());
		Game.Click("Energy");
		Assert.Equal(eGuiMenuPageType.GMP_SHOP_ENERGY, Active);
		Game.Click("Next");
		Assert.Equal(20, PlayerInventory.GetEnergy());
		Assert.Equal(20, PlayerInventory.GetGems());
	}

	// A weapon bought in the shop for an empty slot is paid in coins, put into that slot,
	// and the plane has it again when the menu is loaded anew; unpaid or tapped unbought, it stays
	// out; the cannon's next upgrade has its price; the laser's slot's first tap offers Unequip,
	// and a tap on the laser puts it back. A plane not owned is bought for its coins and stays
	// owned; flown with its main slot emptied, its cannon is quiet, and the first plane's slots
	// are kept.
	[Fact]
	public void BoughtWeaponIsEquippedSavedAndKept()
	{
		PlayerPrefs.SetInt("played_first_mission", 1);
		Game.Load(Game.Menu);
		Game.Click("Weapons");
		Assert.Equal(eGuiMenuPageType.GMP_SHOP_WEAPONS, Active);
		PlayerPlaneModel plane = player_controller.s_instance.GetActivePlaneModel();
		PlayerInventory.AddCoins(50 - 2000);
		Game.Click("Slot_3");
		Game.Click("ShopWeapon_LASER");
		Assert.Equal("100", Game.Get<UILabel>("UpgradePrice").text);
		Game.Click("BuyWeapon");
		Assert.Equal(eGuiMenuPageType.GMP_SHOP_NOT_ENOUGH_COINS, Active);
		Game.Click("Back");
		Game.Click("ShopWeapon_LASER");
		Assert.Null(plane.weapons_active[3]);
		PlayerInventory.AddCoins(2000 - 50);
		Game.Click("BuyWeapon");
		Assert.Equal(2000 - 100, PlayerInventory.GetCoins());
		Assert.Equal(eSpecialWeaponType.SW_LASER, plane.weapons_active[3].weapon_type);
		Game.Load(Game.Menu);
		plane = player_controller.s_instance.GetActivePlaneModel();
		Assert.Equal(eSpecialWeaponType.SW_LASER, plane.weapons_active[3].weapon_type);
		Assert.Equal(0, plane.weapons_active[3].upgrade);
		Game.Click("Weapons");
		Game.Click("ShopWeapon_CANNON");
		Assert.Equal("200", Game.Get<UILabel>("UpgradePrice").text);
		Game.Click("Slot_3");
		Assert.True(Game.Click("Slot_3_Unequip"));
		Assert.Null(plane.weapons_active[3]);
		Game.Click("ShopWeapon_LASER");
		Assert.Equal(eSpecialWeaponType.SW_LASER, plane.weapons_active[3].weapon_type);

		Game.Click("Back");
		Game.Click("Planes");
		Game.Frames(15);
		Game.Click("NextPlane");
		Game.Click("Back");
		Game.Click("Weapons");
		Assert.Equal("1000", Game.Get<UILabel>("ShopPlanePrice").text);
		Game.Click("BuyPlaneInShop");
		Assert.Equal(2000 - 100 - 1000, PlayerInventory.GetCoins());
		Assert.False(Game.Find("ShopBuyPlane"));
		Game.Load(Game.Menu);
		Game.Click("Planes");
		Game.Frames(15);
		Game.Click("NextPlane");
		Assert.Equal(PlayerPlaneType.PPT_YAK, player_controller.s_instance.GetActivePlaneModel().plane_type);
		Assert.False(Game.Find("BuyPlane"));

		Game.Click("Back");
		Game.Click("Weapons");
		Game.Click("Slot_Main");
		Game.Click("Slot_Main_Unequip");
		Game.Click("Back");
		Game.Click("Arcade");
		Game.Click("Mission_01");
		Game.Click("Next");
		Game.Click("Next");
		Game.Frames(15);
		Game.Click("Next");
		Game.Frames(2);
		Game.Click("TapToStart");
		Game.Frames(15);
		Game.Key(KeyCode.Return);
		Assert.Equal(PlayerPlaneType.PPT_YAK, player_controller.s_instance.GetActivePlaneModel().plane_type);
		Assert.False(Game.Get<weapons>("Cannon_0").shooting);
		globals.GameFinished(GameFinishedReason.GFR_GAME_OVER);
		Game.Frames(5);
		Assert.Equal((int)eSpecialWeaponType.SW_LASER, PlayerPrefs.GetInt("plane_v10_PPT_CORSAIR_WST_ACTIVE_ix_3"));
	}

	// A coin item takes its price and gives its rewards; with too few coins the "not
	// enough coins" page opens instead, and once closed by its Next it is left out of the page
	// history, so Back skips it. Gems and event points buy their pages' items the same way.
	[Fact]
	public void CoinPurchasePaysAndShortPurseOpensNotEnough()
	{
		Game.Load(Game.Menu);
		Game.Click("Coins");
		Game.Click("SHOP_COINS_PACKAGE_2");
		Game.Click("Next");
		Assert.Equal(2000 - 1500, PlayerInventory.GetCoins());
		Assert.True(Reward.HasReward(RewardType.RT_PLANE_YAK));
		Game.Click("Next");
		Assert.Equal(500, PlayerInventory.GetCoins());
		Assert.Equal(eGuiMenuPageType.GMP_SHOP_NOT_ENOUGH_COINS, Active);
		Game.Click("Next");
		Assert.Equal(eGuiMenuPageType.GMP_SHOP_COINS, Active);
		Game.Click("Back");
		Assert.Equal(eGuiMenuPageType.GMP_MAIN_MENU, Active);

		Game.Click("Gems");
		Game.Click("SHOP_GEMS_PACKAGE_1");
		Game.Click("Next");
		Assert.Equal(20 - 15, PlayerInventory.GetGems());
		Assert.Equal(2 + 3, PlayerInventory.s_instance.GetAmmo(eSpecialWeaponType.SW_SHIELD));
		Game.Click("Next");
		Assert.Equal(eGuiMenuPageType.GMP_SHOP_NOT_ENOUGH_GEMS, Active);
		Game.Click("Next");
		Game.Click("Back");
		PlayerInventory.AddEventPoints(3);
		Game.Click("EventPoints");
		Game.Frames(2);
		Game.Click("SHOP_EVENT_POINTS_PACKAGE_3");
		Game.Click("Next");
		Assert.Equal(0, PlayerInventory.GetEventPoints());
		Assert.Equal(5 + 10, PlayerInventory.GetGems());
	}

	// Behind the package check a real-money item opens the billing dialog and stays
	// unpaid: nothing is granted.
	[Fact]
	public void RealMoneyPurchaseStaysUnpaid()
	{
		Game.Load(Game.Menu);
		Game.Click("Gems");
		Game.Click("SHOP_GEMS_ACTIVATE_FULL_GAME");
		Game.Click("Next");
		Game.Frames(5);
		Assert.True(GuiBillingDialog.IsActive());
		Assert.False(Game.Find("BillingBuy"));
		Assert.Equal(20, PlayerInventory.GetGems());
	}

	// Behind the package check, a redeem code is asked for to no answer: no dialog, nothing
	// unlocked. The full game offered at the tutorial's end holds the world: its activation code
	// is asked for to no answer, its Buy opens the billing dialog, and nothing is granted.
	[Fact]
	public void CodesUnlockNothingWithoutAnAnswer()
	{
		Game.Load(Game.Menu);
		Game.Click("Redeem");
		Game.Frames(2);
		Assert.False(GuiBillingDialog.IsActive());
		Assert.Null(BillingSystem.s_billing_item);
		Assert.Equal(20, PlayerInventory.GetGems());

		Game.Click("Tutorial");
		Game.Frames(2);
		Game.Click("TapToStart");
		Game.Frames(15);
		Game.Key(KeyCode.Return);
		Assert.True(Game.RunUntil(() => Game.Find("ActivateConfirm"), 1500));
		Assert.True(player_controller.s_paused);
		Game.Click("ActivateRedeem");
		Assert.False(GuiBillingDialog.IsActive());
		Game.Click("ActivateBuy");
		Assert.True(GuiBillingDialog.IsActive());
		Game.Frames(30);
		Assert.True(Game.Find("ActivateConfirm"));
		Assert.Equal(20, PlayerInventory.GetGems());
	}

	// The pause menu of a mission played before the menu (the first run's tutorial) opens
	// its settings, whose Buttons Layout saves the layout picked, and Back leaves them; settings
	// changed on the menu's settings page are saved to their keys when it closes and read back by
	// the mission; the tilt sensitivity saved before is kept.
	[Fact]
	public void SettingsAreSavedAndReadBack()
	{
		Game.Load(Game.Mission(MissionId.BERLIN_4));
		Game.Click("Pause");
		Game.Frames(20);
		Tap(PlatformUtils.GuiRect(50, 240, 220, 50));	// Settings
		Tap(PlatformUtils.GuiRect(162, 246, 158, 50));	// Buttons Layout
		Tap(PlatformUtils.GuiRect(20, 240, 88, 88));	// layout 1
		Tap(PlatformUtils.GuiRect(40, 425, 240, 50));	// Back to the settings
		Tap(PlatformUtils.GuiRect(40, 425, 240, 50));	// Back to the pause menu
		Assert.Equal(1, PlayerPrefs.GetInt("buttons_layout"));
		Assert.True(PlayerPrefs.HasKey("relative_sensitivity"));	// saved by the settings' Back
		PlayerPrefs.SetFloat("controlls_sensitivity", 0.5f);
		Game.Load(Game.Menu);
		Game.Click("OpenSettings");
		Game.Frames(2);
		Game.Click("ControlRelative");
		Game.Get<UISlider>("MusicVolume").value = 0.25f;
		Game.Click("CloseSettings");
		Assert.Equal(2, PlayerPrefs.GetInt("controlls_type"));
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("music_volume"), 3);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("controlls_sensitivity"), 3);
		GuiSettings.s_music_volume = 1f;
		player_controller.SetControllsType(0);
		Game.Load(Game.Mission());
		Assert.Equal(0.25f, GuiSettings.s_music_volume, 3);
		Assert.Equal(2, (int)player_controller.s_controlls_type);
	}

	// The mission's quality is applied to its render settings: its clouds are shown, the
	// difficulty preview drops the street reflection, and the shader LOD is the highest the game
	// allows.
	[Fact]
	public void QualityIsAppliedToTheRenderSettings()
	{
		Game.Load(Game.Mission());
		Assert.True(Game.Find("CloudShadows"));
		Assert.False(Game.Find("StreetReflection"));
		Assert.Equal(470, Shader.globalMaximumLOD);
	}

	// The plane chosen (and bought) on the plane page is saved as the last selected plane
	// when the mission starts, flies in it, and is chosen again by the next menu.
	[Fact]
	public void ChosenPlaneIsSavedForTheMission()
	{
		PlayerPrefs.SetInt("played_first_mission", 1);
		Game.Load(Game.Menu);
		Game.Click("Arcade");
		Game.Click("Next");
		Game.Click("Next");
		Game.Frames(15);
		Game.Click("NextPlane");
		Assert.Equal(PlayerPlaneType.PPT_YAK, player_controller.s_instance.GetActivePlaneModel().plane_type);
		Game.Click("BuyPlane");
		Game.Click("Next");
		Assert.Equal(1, PlayerPrefs.GetInt("last_selected_plane"));
		Game.Click("TapToStart");
		Game.Frames(2);
		Assert.Equal(PlayerPlaneType.PPT_YAK, player_controller.s_instance.GetActivePlaneModel().plane_type);
		player_controller.s_plane_model_ix = 0;
		Game.Load(Game.Menu);
		Assert.Equal(1, player_controller.s_plane_model_ix);
	}

	// The first mission played to its victory event goes back to the menu's result page:
	// the score is kept as the part's best, the next part is unlocked, XP is gained, and the three
	// goals reached in play (seven kills: the wave, the formation and the tank in the guns' line of
	// fire; the dogfighters come from beside it) have their stars and give the 3-star reward once.
	[Fact]
	public void MissionVictoryKeepsTheScoreAndUnlocksTheNextPart()
	{
		Game.StartMission();
		Assert.False(Missions.IsMissionPartUnlocked(MissionId.BERLIN_2, 2, 0));
		Assert.True(Game.RunUntil(() => Missions.IsMainMenuLoaded(), 1500));
		Game.Frames(150);
		Assert.Equal(eGuiMenuPageType.GMP_ARCADE_VICTORY, Active);
		Assert.True(globals.GetScoreArcadeMissionLast() >= 30 + 200);	// the wave and the boss bonus
		Assert.Equal(globals.GetScoreArcadeMissionLast(), Missions.GetMissionPartData(MissionId.BERLIN_2, 1, 0).GetScore());
		Assert.True(Missions.IsMissionPartUnlocked(MissionId.BERLIN_2, 2, 0));
		Assert.True(PlayerInventory.GetXP() > 1f);
		Assert.True(Game.Get<UIToggle>("ARCADE_VICTORY_Goal_3_Star").value);
		Assert.True(Game.Find("ARCADE_VICTORY_Reward3Stars"));
		Assert.True(Missions.GetMissionPartData(MissionId.BERLIN_2, 1, 0).GetReward3StarsClaimed());
	}

	// The goals page lists the open goals; the wave's fighters shot down in play complete
	// them: each is saved as done and gives its reward, and they leave the goals page.
	[Fact]
	public void GoalsReachedInPlayAreCompletedAndLeaveTheGoalsPage()
	{
		Game.Load(Game.Menu);
		Game.Click("Survival");
		Game.Click("Next");
		Assert.StartsWith("Destroy 1 plane", Game.Get<UILabel>("Goal_1_Label").text);
		Assert.StartsWith("Destroy 3 planes", Game.Get<UILabel>("Goal_3_Label").text);
		Game.StartMission();
		Achievement goal = Game.Get<Achievement>("BERLIN_2_1_goal_3");
		int coins = PlayerInventory.GetCoins();
		Assert.True(Game.RunUntil(() => goal.done, 400));
		Assert.Equal(coins + 100 + 200 + 300, PlayerInventory.GetCoins());
		Assert.Equal(1, ObscuredPrefs.GetInt("achievement_BERLIN_2_1_goal_2", 0));
		Game.Load(Game.Menu);
		Game.Click("Survival");
		Game.Click("Next");
		Assert.False(Game.Find("Goal_1"));
	}

	// The older game-over screen's "Exit to menu" goes through the empty scene to the
	// menu; its "Retry" loads the mission whose checkpoint the camera passed (through its loading
	// screen).
	[Fact]
	public void OlderGameOverScreenLoadsItsLevels()
	{
		Game.Load(2);
		Tap(PlatformUtils.GuiRect(50, 420, 220, 50));
		Game.Frames(8);
		Assert.Equal(Game.Menu, Application.loadedLevel);
		Game.StartMission();
		Assert.True(Game.RunUntil(() => PlayerPrefs.HasKey("level_ix"), 400));
		Game.Load(2);
		Tap(PlatformUtils.GuiRect(50, 350, 220, 50));
		Game.Frames(8);
		Assert.Equal(Game.Mission() - 1, Application.loadedLevel);
	}

	static void Tap(Rect _rect)
	{
		Input.mousePosition = new Vector3(_rect.center.x, Screen.height - _rect.center.y, 0f);
		Input.SetMouseButton(0, true);
		Game.Frames(1);
		Input.SetMouseButton(0, false);
		Game.Frames(1);
	}

	// ---- the rules these rest on ----

	// The daily reward's day: the day after the last one gives the next day's reward, a gap
	// starts again from the first day.
	[Fact]
	public void DailyRewardDayAdvancesAndBreaks()
	{
		int today = DateTime.Now.DayOfYear;
		ObscuredPrefs.SetInt("daily_reward_day_sequence", 2);
		ObscuredPrefs.SetInt("daily_reward_last_played_day_of_year", today == 1 ? 365 : today - 1);
		Assert.True(PlayerInventory.CheckDailyReward());
		Assert.Equal(3, PlayerInventory.s_daily_reward_day);
		Assert.False(PlayerInventory.CheckDailyReward());
		ObscuredPrefs.SetInt("daily_reward_last_played_day_of_year", today > 3 ? today - 3 : today + 3);
		Assert.True(PlayerInventory.CheckDailyReward());
		Assert.Equal(0, PlayerInventory.s_daily_reward_day);
	}

	// XP and rank: XP carries over several ranks at their own costs, and each rank gained gives
	// its gems and, every third rank, more energy, with the energy refilled.
	[Fact]
	public void XpCarriesOverRanksAndRanksReward()
	{
		PlayerInventory.AddEnergy(-5);
		PlayerInventory.AddXP(5f + 25f + 9f);
		Assert.Equal(3, PlayerInventory.GetRank());
		Assert.Equal(3f + 9f / 45f, PlayerInventory.GetXP(), 3);
		PlayerInventory.AddRankRewards(1);
		Assert.Equal(20 + 1 + 1, PlayerInventory.GetGems());
		Assert.Equal(21, PlayerInventory.GetMaxEnergy());
		Assert.Equal(21, PlayerInventory.GetEnergy());
		Assert.Equal(PlayerInventory.CalcScoreMPFromRank(3), PlayerInventory.GetScoreMP());
	}

	// An event's goal rewards are claimed once, after it ended, for the goals reached; the
	// prize goes by the leaderboard place's tier.
	[Fact]
	public void EventRewardsByGoalsAndPlace()
	{
		VelvoNia.Objects.EventDBO row = new VelvoNia.Objects.EventDBO();
		row.ID = "ev2";
		row.Goals = "10-100-COINS,20-5-GEMS";
		row.Prizes = "1-50-GEMS,10-10-GEMS";
		row.Active = true;
		AchievementEx ev = new GameObject("event").AddComponent<AchievementEx>();
		ev.SetFromDB(row);
		ev.AddProgress(15);
		Assert.False(ev.CanClaimReward());
		ev.isActive = false;
		ev.ClaimReward();
		ev.ClaimReward();
		Assert.Equal(2000 + 100, PlayerInventory.GetCoins());
		Assert.Equal(20, PlayerInventory.GetGems());
		Assert.False(ev.CanClaimTopPlayersReward(11));
		ev.ClaimTopPlayersReward(7);
		ev.ClaimTopPlayersReward(1);
		Assert.Equal(20 + 10, PlayerInventory.GetGems());
		AchievementEx again = new GameObject("event_again").AddComponent<AchievementEx>();
		again.SetFromDB(row);
		Assert.Equal(15, again.GetAchievementProgress());
		Assert.True(again.HasClaimedReward());
	}
}
