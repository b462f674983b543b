using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

// The menu jobs (2-14) and the result pages (25, 27, 28), clicked through the menu level.
public class MenuTests
{
	public MenuTests()
	{
		MenuLevel.Reset();
	}

	static eGuiMenuPageType Active { get { return GuiMenuPage.s_active_page_type; } }

	// Job 2: pages open from their buttons, Next follows the page's next page, Back walks the
	// history, and Next on the exit page quits.
	[Fact]
	public void PagesWalkTheHistoryAndExitQuits()
	{
		MenuLevel.WithBilling = false;
		MenuLevel.Load();
		Assert.Equal(eGuiMenuPageType.GMP_MAIN_MENU, Active);
		MenuLevel.Click("open_arcade");
		Assert.Equal(eGuiMenuPageType.GMP_ARCADE_MAP, Active);
		MenuLevel.Click("next");
		MenuLevel.Click("next");
		Assert.Equal(eGuiMenuPageType.GMP_PLANE_SELECTION, Active);
		Assert.Equal("PLAY", MenuLevel.Get<UILabel>("next_label").text);
		Assert.False(GuiMainMenu.FindMenuPage(eGuiMenuPageType.GMP_ARCADE_MAP).gameObject.activeSelf);
		MenuLevel.Click("back");
		Assert.Equal(eGuiMenuPageType.GMP_ARCADE_OBJECTIVES, Active);
		Assert.Equal("NEXT", MenuLevel.Get<UILabel>("next_label").text);
		MenuLevel.Click("back");
		MenuLevel.Click("back");
		Assert.Equal(eGuiMenuPageType.GMP_MAIN_MENU, Active);
		Assert.False(Application.quitRequested);
		MenuLevel.Click("open_exit");
		MenuLevel.Click("next");
		Assert.True(Application.quitRequested);
	}

	// Job 3: a locked part takes no click; the unlocked one is chosen, and Play takes its energy
	// and loads the mission's loading-screen level.
	[Fact]
	public void OnlyAnUnlockedPartStartsAndTakesItsEnergy()
	{
		MenuLevel.WithBilling = false;
		MenuLevel.Load();
		MenuLevel.Click("open_arcade");
		MenuLevel.Frames(1);
		Assert.False(MenuLevel.Click("mission_1"));
		Assert.True(MenuLevel.Click("mission_0"));
		Assert.Equal(MissionId.BERLIN_2, Missions.s_mission_id);
		Assert.Equal(1, Missions.s_mission_part);
		MenuLevel.Click("next");
		MenuLevel.Click("next");
		MenuLevel.Click("next");
		Assert.Equal(20 - 3, PlayerInventory.GetEnergy());
		Assert.Equal(4, Application.loadedLevel);
	}

	// Job 4: survival is started from its map in survival mode, for its own energy.
	[Fact]
	public void SurvivalStartsInSurvivalMode()
	{
		MenuLevel.WithBilling = false;
		MenuLevel.Load();
		MenuLevel.Click("open_survival");
		MenuLevel.Click("next");
		Assert.True(globals.IsSurvival());
		Assert.Equal(MissionId.SURVIVAL_JAPAN_1, Missions.s_mission_id);
		Assert.Equal(20 - Missions.GetSurvivalEnergyCost(), PlayerInventory.GetEnergy());
		Assert.Equal(9 * 2 + 4, Application.loadedLevel);
	}

	// Job 5: the menu tutorial, due after the first mission, gives its coins, walks its steps
	// and ends for good.
	[Fact]
	public void MenuTutorialGivesItsCoinsAndEnds()
	{
		MenuLevel.WithBilling = false;
		PlayerPrefs.SetInt("menu_show_tutorial", 1);
		MenuLevel.Load();
		MenuLevel.Click("open_planes");
		MenuLevel.Frames(2);
		Assert.Equal(2000 + 500, PlayerInventory.GetCoins());
		Assert.True(GuiMainMenu.IsMenuTutorialActive());
		foreach (string step in new[] { "tutorial_plane_upgrade", "tutorial_popup_1", "tutorial_popup_2", "tutorial_canon", "tutorial_weapon_upgrade" })
			Assert.True(MenuLevel.Click(step));
		Assert.False(GuiMainMenu.IsMenuTutorialActive());
		Assert.False(PlayerPrefs.HasKey("menu_show_tutorial"));
	}

	// Job 6: the first menu of the day opens the daily reward; Claim grants the day's reward,
	// and the menu opened again that day does not offer it again.
	[Fact]
	public void DailyRewardIsGrantedOnceADay()
	{
		ObscuredPrefs.DeleteKey("daily_reward_last_played_day_of_year");
		MenuLevel.Load();
		Assert.Equal(eGuiMenuPageType.GMP_SHOP_DAILY_REWARD, Active);
		Assert.Equal("Claim", MenuLevel.Get<UILabel>("next_label").text);
		MenuLevel.Click("next");
		Assert.Equal(2000 + 100, PlayerInventory.GetCoins());
		Assert.Equal(eGuiMenuPageType.GMP_MAIN_MENU, Active);
		MenuLevel.Load();
		Assert.Equal(eGuiMenuPageType.GMP_MAIN_MENU, Active);
		Assert.Equal(2000 + 100, PlayerInventory.GetCoins());
	}

	// Job 7: energy spent 25 minutes ago comes back two steps of ten minutes; the energy page's
	// Next refills it all for 50 gems.
	[Fact]
	public void EnergyRefillsWithTimeAndGemsBuyTheRest()
	{
		MenuLevel.WithBilling = false;
		PlayerInventory.AddEnergy(-10);
		ObscuredPrefs.SetString("player_energy_date_time", DateTime.Now.AddMinutes(-25).ToString());
		PlayerInventory.AddGems(50);
		MenuLevel.Load();
		MenuLevel.Frames(2);
		Assert.Equal(20 - 10 + 2, PlayerInventory.GetEnergy());
		MenuLevel.Click("open_energy");
		Assert.Equal(eGuiMenuPageType.GMP_SHOP_ENERGY, Active);
		MenuLevel.Click("next");
		Assert.Equal(20, PlayerInventory.GetEnergy());
		Assert.Equal(20, PlayerInventory.GetGems());
		Assert.Equal(eGuiMenuPageType.GMP_MAIN_MENU, Active);
	}

	// Job 8: a weapon bought in the shop is paid in coins, upgraded, put into the free slot, and
	// the plane has it again when the menu is loaded anew.
	[Fact]
	public void BoughtWeaponIsEquippedSavedAndKept()
	{
		MenuLevel.WithBilling = false;
		PlayerPrefs.SetInt("played_first_mission", 1);
		MenuLevel.Load();
		MenuLevel.Click("open_weapons");
		Assert.Equal(eGuiMenuPageType.GMP_SHOP_WEAPONS, Active);
		MenuLevel.Click("shop_SW_LASER");
		Assert.Equal("100", MenuLevel.Get<UILabel>("upgrade_price").text);
		MenuLevel.Click("buy");
		Assert.Equal(2000 - 100, PlayerInventory.GetCoins());
		MenuLevel.Click("equip");
		PlayerPlaneModel plane = player_controller.s_instance.GetActivePlaneModel();
		Assert.Equal(eSpecialWeaponType.SW_LASER, plane.weapons_active[2].weapon_type);
		Assert.Same(plane.weapons_active[2], MenuLevel.Get<GuiShopWeaponSlot>("slot_active_2").GetSpecialWeapon());
		MenuLevel.Load();
		plane = player_controller.s_instance.GetActivePlaneModel();
		Assert.Equal(eSpecialWeaponType.SW_LASER, plane.weapons_active[2].weapon_type);
		Assert.Equal(0, plane.weapons_active[2].upgrade);
	}

	// Job 9: a coin item takes its price and gives its rewards; with too few coins the "not
	// enough coins" page opens instead.
	[Fact]
	public void CoinPurchasePaysAndShortPurseOpensNotEnough()
	{
		MenuLevel.Load();
		MenuLevel.Click("open_coins");
		MenuLevel.Click("yak_pack");
		MenuLevel.Click("next");
		Assert.Equal(2000 - 1500, PlayerInventory.GetCoins());
		Assert.True(Reward.HasReward(RewardType.RT_PLANE_YAK));
		MenuLevel.Click("next");
		Assert.Equal(500, PlayerInventory.GetCoins());
		Assert.Equal(eGuiMenuPageType.GMP_SHOP_NOT_ENOUGH_COINS, Active);
	}

	// Job 10: behind the package check a real-money item opens the billing dialog and stays
	// unpaid: nothing is granted.
	[Fact]
	public void RealMoneyPurchaseStaysUnpaid()
	{
		MenuLevel.Load();
		Assert.True(Application.quitRequested);
		MenuLevel.Click("open_coins");
		MenuLevel.Click("gems_pack");
		MenuLevel.Click("next");
		MenuLevel.Frames(5);
		Assert.True(GuiBillingDialog.IsActive());
		Assert.False(GuiBillingDialog.s_instance.buy_button.activeSelf);
		Assert.Equal(20, PlayerInventory.GetGems());
		Assert.Equal(2000, PlayerInventory.GetCoins());
	}

	// Job 11: behind the package check, a redeem code or the full game's activation code is
	// asked for to no answer: nothing is unlocked and the activation dialog stays open.
	[Fact]
	public void CodesUnlockNothingWithoutAnAnswer()
	{
		MenuLevel.Load();
		GuiActivateFullGame activation = MenuLevel.Get<GuiActivateFullGame>("activate_full_game");
		MenuLevel.Click("open_redeem");
		MenuLevel.Click("activate_code");
		MenuLevel.Frames(2);
		Assert.False(GuiBillingDialog.IsActive());
		Assert.Null(BillingSystem.s_billing_item);
		Assert.True(activation.first_confirm_dialog.activeSelf);
		Assert.False(activation.post_activation_info.activeSelf);
		Assert.Equal(20, PlayerInventory.GetGems());
	}

	// Job 12: settings changed on the settings page are saved to their keys when it closes and
	// read back by the next menu.
	[Fact]
	public void SettingsAreSavedAndReadBack()
	{
		MenuLevel.WithBilling = false;
		MenuLevel.Load();
		MenuLevel.Click("open_settings");
		MenuLevel.Frames(2);
		MenuLevel.Click("control_2");
		MenuLevel.Get<UISlider>("music_volume").value = 0.25f;
		MenuLevel.Click("close_settings");
		Assert.Equal(2, PlayerPrefs.GetInt("controlls_type"));
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("music_volume"), 3);
		GuiSettings.s_music_volume = 1f;
		MenuLevel.Load();
		Assert.Equal(0.25f, GuiSettings.s_music_volume, 3);
		Assert.Equal(2, (int)player_controller.s_controlls_type);
	}

	// Job 13: the quality of the platform is applied to the level's render settings: its
	// keywords and shader LOD (clouds need LOD 470; the difficulty preview drops reflections).
	[Fact]
	public void QualityIsAppliedToTheRenderSettings()
	{
		RenderSettingsMy render = new GameObject("render").AddComponent<RenderSettingsMy>();
		render.reflection_objects = render.snow_objects = render.rain_splashes_objects = render.rain_falling_objects = new GameObject[0];
		render.dynamic_shadows_objects = render.thunder_lightning_objects = render.dynamic_clouds = render.dynamic_fog = new GameObject[0];
		render.lod_0_objects = render.lod_0_1_objects = new GameObject[0];
		render.fog_shaders = new Shader[0];
		QualityInfo quality = new QualityInfo();
		quality.disable_objects = new GameObject[0];
		quality.platform_type = QualityPlatform.PC_Mac;
		quality.use_specular = true;
		quality.use_street_reflection = true;
		quality.shader_lod_n = 300;
		GameObject go = new GameObject("quality");
		go.SetActive(false);
		go.AddComponent<QualityManager>().quality_list = new QualityInfo[] { quality };
		go.SetActive(true);
		MenuLevel.Frames(1);
		Assert.True(Shader.IsKeywordEnabled("LANVORA_SPECULAR_ON"));
		Assert.False(Shader.IsKeywordEnabled("LANVORA_CLOUDS_ON"));
		Assert.False(Shader.IsKeywordEnabled("LANVORA_STREET_REFLECTION_ON"));
		Assert.Equal(300, Shader.globalMaximumLOD);
	}

	// Job 14: the plane chosen on the plane page is saved as the last selected plane when the
	// mission starts, and chosen again by the next menu.
	[Fact]
	public void ChosenPlaneIsSavedForTheMission()
	{
		MenuLevel.WithBilling = false;
		MenuLevel.Load();
		MenuLevel.Click("open_arcade");
		MenuLevel.Click("next");
		MenuLevel.Click("next");
		MenuLevel.Click("plane_next");
		Assert.Equal(1, player_controller.s_plane_model_ix);
		Assert.Equal(PlayerPlaneType.PPT_YAK, player_controller.s_instance.GetActivePlaneModel().plane_type);
		MenuLevel.Click("next");
		Assert.Equal(1, PlayerPrefs.GetInt("last_selected_plane"));
		Assert.Equal(4, Application.loadedLevel);
		player_controller.s_plane_model_ix = 0;
		MenuLevel.Load();
		Assert.Equal(1, player_controller.s_plane_model_ix);
	}

	// Jobs 25 and 27: back from a won mission whose three goals were all reached in play, the
	// result page lists them with their stars, gives the mission's XP and the one-time 3-star
	// reward, and the next part is unlocked.
	[Fact]
	public void VictoryPageMarksGoalsAndRewards()
	{
		MenuLevel.WithBilling = false;
		for (int i = 0; i < 3; i++)
			ObscuredPrefs.SetInt("achievement_ach_berlin_2_1_" + i, 1);
		globals.s_game_finished_reason = GameFinishedReason.GFR_ARCADE_VICTORY;
		MenuLevel.Load();
		Assert.Equal(eGuiMenuPageType.GMP_ARCADE_VICTORY, Active);
		Assert.Equal("Destroyed 5 planes", MenuLevel.Get<UILabel>("result_0_text").text);
		MenuLevel.Frames(150);
		for (int i = 0; i < 3; i++)
			Assert.True(MenuLevel.Get<UIToggle>("result_" + i + "_star").value);
		Assert.True(MenuLevel.Find("reward_3_stars").activeSelf);
		Assert.True(Missions.GetMissionPartData(MissionId.BERLIN_2, 1, 0).GetReward3StarsClaimed());
		Assert.True(PlayerInventory.GetRank() > 1);
		Assert.True(Missions.IsMissionPartUnlocked(MissionId.BERLIN_2, 2, 0));
	}

	// Job 27: in the mission, the goal's kills complete it during play: it is saved as done and
	// its reward is given; an event being played counts the same kills.
	[Fact]
	public void GoalReachedInPlayIsCompletedAndRewarded()
	{
		MenuLevel.WithBilling = false;
		MenuLevel.Load();
		GameObject event_object = new GameObject("event");
		event_object.transform.parent = Achievements.s_instance.transform;
		AchievementEx played = event_object.AddComponent<AchievementEx>();
		played.identifier = "ev1";
		Achievements.s_event_playing = played;
		MenuLevel.Click("open_arcade");
		MenuLevel.Click("next");
		MenuLevel.Click("next");
		MenuLevel.Click("next");
		Application.LoadLevel(5);
		MenuLevel.Frames(2);
		for (int i = 0; i < 5; i++)
			Stats.StatsEnemyKilled(eEnemyType.NONE);
		MenuLevel.Frames(2);
		Achievement[] goals = Achievements.GetAchievementsForMission(MissionId.BERLIN_2, 1, eDifficulty.EASY, eGameMode.GM_ARCADE);
		Assert.True(goals[0].done);
		Assert.False(goals[1].done);
		Assert.Equal(1, ObscuredPrefs.GetInt("achievement_ach_berlin_2_1_0", 0));
		Assert.Equal(2000 + 100, PlayerInventory.GetCoins());
		Assert.Equal(5, played.GetAchievementProgress());
	}

	static void Tap(Rect _rect)
	{
		Input.mousePosition = new Vector3(_rect.center.x, Screen.height - _rect.center.y, 0f);
		Input.SetMouseButton(0, true);
		MenuLevel.Frames(1);
		Input.SetMouseButton(0, false);
		MenuLevel.Frames(1);
	}

	// Job 28: the older game-over screen's "Exit to menu" goes through the empty scene to the
	// menu; the older victory screen's "Continue" loads the saved checkpoint's mission.
	[Fact]
	public void OlderResultScreensLoadTheirLevels()
	{
		MenuLevel.WithBilling = false;
		Screen.width = 480;
		Screen.height = 800;
		Application.LoadLevel(2);
		MenuLevel.Frames(1);
		Tap(PlatformUtils.GuiRect(50, 420, 220, 50));
		MenuLevel.Frames(8);
		Assert.Equal(MenuLevel.MenuName, Application.loadedLevelName);
		PlayerPrefs.SetInt("level_ix", 6);
		Application.LoadLevel(3);
		MenuLevel.Frames(1);
		Tap(PlatformUtils.GuiRectFullY(40f, 430f, 240f, 40f));
		MenuLevel.Frames(1);
		Assert.Equal(6, Application.loadedLevel);
	}

	// The page history: a page reopened from the history cuts what follows it, and the "not
	// enough" page, closed by its Next, is left out of it, so Back skips it.
	[Fact]
	public void HistorySkipsTheNotEnoughPage()
	{
		PlayerInventory.AddCoins(-1000);
		MenuLevel.Load();
		MenuLevel.Click("open_coins");
		MenuLevel.Click("yak_pack");
		MenuLevel.Click("next");
		Assert.Equal(eGuiMenuPageType.GMP_SHOP_NOT_ENOUGH_COINS, Active);
		MenuLevel.Click("next");
		Assert.Equal(eGuiMenuPageType.GMP_SHOP_COINS, Active);
		MenuLevel.Click("back");
		Assert.Equal(eGuiMenuPageType.GMP_MAIN_MENU, Active);
		MenuLevel.Click("open_arcade");
		MenuLevel.Click("next");
		MenuLevel.Click("open_arcade");
		MenuLevel.Click("back");
		Assert.Equal(eGuiMenuPageType.GMP_MAIN_MENU, Active);
	}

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

	// The goals page lists the open goals of unlocked parts only; clearing them opens them all
	// again.
	[Fact]
	public void GoalsPageListsOpenGoalsOfUnlockedParts()
	{
		ObscuredPrefs.SetInt("achievement_ach_berlin_2_1_1", 1);
		MenuLevel.WithBilling = false;
		MenuLevel.Load();
		Assert.Equal(new[] { "ach_berlin_2_1_0", "ach_berlin_2_1_2" }, Array.ConvertAll(Achievements.GetScoreMpAchievements(), _a => _a.GetIdentifier()));
		Missions.UnlockAllMissionsDebug();
		Achievements.ClearAllAchievements();
		Assert.Equal(4, Achievements.GetScoreMpAchievements().Length);
		Assert.False(ObscuredPrefs.HasKey("achievement_ach_berlin_2_1_1"));
	}
}
