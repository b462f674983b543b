using System;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

// The menu level's objects in their plainest working form, with the game's own scripts, for the
// menu tests (the Player's level table does not hold the menu level yet). Levels: 0 boot, 1 the
// menu, 2 and 3 the older game-over and victory screens, 4 + 2i the loading screen and 5 + 2i
// the level of mission i (Missions.s_mission_info_list; it holds globals alone), then the empty
// scene and the finished-game level.
public static class MenuLevel
{
	public const int Menu = 1;
	public const string MenuName = "AA2_Menu_China";
	// Whether the menu level holds the BillingSystem, whose Awake meets the package check (it
	// logs "Error #159" and asks to quit, as on a device with another package).
	public static bool WithBilling;

	// A clean engine with its own prefs file, the game's statics put back to a first run, and
	// the level table; builder fills the menu level.
	public static void Reset()
	{
		EngineLoop.Reset(Path.Combine(Path.GetTempPath(), "menus_" + Guid.NewGuid().ToString("N") + ".prefs"));
		Application.levelTable.Clear();
		Application.levelTable.Add(("boot", () => { }));
		Application.levelTable.Add((MenuName, Build));
		Application.levelTable.Add(("game_over", () => new GameObject("game_over").AddComponent<gui_game_over_level>()));
		Application.levelTable.Add(("victory", () => new GameObject("victory").AddComponent<gui_victory_level>()));
		foreach (MissionInfo info in Missions.s_mission_info_list)
		{
			Application.levelTable.Add(("loading_" + info.loading_screen_name, () => { }));
			Application.levelTable.Add((info.scene_filename, () => new GameObject("globals").AddComponent<globals>()));
		}
		Application.levelTable.Add(("AirAttack_2_x_Empty_Scene", () => new GameObject("empty_scene").AddComponent<GuiEmptyScene>()));
		Application.levelTable.Add(("finished", () => { }));
		globals.LevelLoaded();
		globals.s_tutorial = false;
		globals.s_game_mode = 0;
		globals.s_difficulty = 0;
		globals.s_game_finished_reason = GameFinishedReason.GFR_NONE;
		GuiMainMenu.s_first_time = true;
		Missions.s_played_first_mission = false;
		Missions.s_last_played_arcade.SetMissionPart(MissionId.BERLIN_2, 1, eDifficulty.EASY);
		Achievements.s_event_playing = null;
		GuiVictory.s_played_event = null;
		BillingSystem.s_billing_item = null;
		PlayerInventory.AddCoins(2000 - PlayerInventory.GetCoins());
		PlayerInventory.AddGems(20 - PlayerInventory.GetGems());
		PlayerInventory.AddEventPoints(-PlayerInventory.GetEventPoints());
		PlayerInventory.AddMaxEnergy(20 - PlayerInventory.GetMaxEnergy());
		PlayerInventory.AddEnergy(PlayerInventory.GetMaxEnergy());
		PlayerInventory.AddXPDirectly(1f - PlayerInventory.GetXP());
		PlayerInventory.SaveXP();
		PlayerInventory.UpdateScoreMP();
		globals.s_new_high_score_achieved = false;
		WithBilling = true;
		ObscuredPrefs.DeleteAll();
		PlayerPrefs.DeleteAll();
		// The day's reward is taken, so the menu opens on its main page.
		ObscuredPrefs.SetInt("daily_reward_last_played_day_of_year", DateTime.Now.DayOfYear);
	}

	// Loads the menu level and runs its first frames (Start and the frame after it).
	public static void Load()
	{
		Application.LoadLevel(Menu);
		Frames(3);
	}

	// Frames run on after a quit request too: the tests go on behind the package check.
	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
			EngineLoop.RunFrame();
	}

	public static GameObject Find(string name)
	{
		return GameObject.Find(name);
	}

	public static T Get<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	// A click on the named widget, then a frame.
	public static bool Click(string name)
	{
		bool delivered = UICamera.Click(GameObject.Find(name));
		Frames(1);
		return delivered;
	}

	static GameObject Wired(string name, GameObject parent, MonoBehaviour target, string method)
	{
		GameObject go = Add(name, parent);
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
		return go;
	}

	public static GameObject Add(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		if (parent)
			go.transform.parent = parent.transform;
		return go;
	}

	static GuiMenuPage Page(GameObject root, eGuiMenuPageType type, eGuiMenuPageType next)
	{
		GameObject go = Add(type.ToString(), root);
		GuiMenuPage page = go.AddComponent<GuiMenuPage>();
		page.page_type = type;
		page.next_page_type = next;
		return page;
	}

	static GameObject Button(string name, GameObject parent, eGuiMenuPageType opens)
	{
		GameObject go = Add(name, parent);
		go.AddComponent<UIButton>();
		go.AddComponent<GuiMenuButton>().activate_page_type = opens;
		return go;
	}

	static Reward Coins(int amount, int condition)
	{
		Reward reward = new Reward();
		reward.reward_type = RewardType.RT_COINS;
		reward.reward = amount;
		reward.condition = condition;
		return reward;
	}

	static void Item(GameObject parent, BillingItemType type, CurrencyType currency, int price, RewardType reward_type, int amount)
	{
		BillingItem item = Add(type.ToString(), parent).AddComponent<BillingItem>();
		item.item_type = type;
		item.currency_type = currency;
		item.price = price;
		Reward reward = Coins(amount, 0);
		reward.reward_type = reward_type;
		item.rewards.rewards_list = new Reward[] { reward };
	}

	// The menu level: mission parts, achievements, billing items, the player's plane and the
	// menu pages the jobs walk through.
	static void Build()
	{
		GameObject missions = new GameObject("Missions");
		string[] parts = { "BERLIN_2 1", "BERLIN_2 2", "BERLIN_4 1" };
		for (int i = 0; i < parts.Length; i++)
		{
			MissionPartData data = Add("part_" + i, missions).AddComponent<MissionPartData>();
			data.mission_part = new MissionPart((MissionId)Enum.Parse(typeof(MissionId), parts[i].Split(' ')[0]), int.Parse(parts[i].Split(' ')[1]), 0);
			data.energy_cost = 3;
			data.experience_gain = 30;
		}
		missions.AddComponent<Missions>();

		GameObject achievements = new GameObject("Achievements");
		for (int i = 0; i < 3; i++)
		{
			Achievement achievement = Add("ach_berlin_2_1_" + i, achievements).AddComponent<Achievement>();
			achievement.mission_id = MissionId.BERLIN_2;
			achievement.text_1 = "Destroy " + (i + 1) * 5 + " planes";
			achievement.text_2 = "Destroyed " + (i + 1) * 5 + " planes";
			achievement.condition_cnt = (i + 1) * 5;
			achievement.rewards_list = new Reward[] { Coins(100, 0) };
		}
		Add("ach_berlin_4_1", achievements).AddComponent<Achievement>().mission_id = MissionId.BERLIN_4;
		achievements.AddComponent<Achievements>();

		if (WithBilling)
		{
			GameObject billing = new GameObject("BillingSystem");
			for (int d = 0; d < 7; d++)
				Item(billing, BillingItemType.BIT_DAILY_REWARD_1 + d, CurrencyType.CT_COINS, 0, RewardType.RT_COINS, 100 * (d + 1));
			Item(billing, BillingItemType.BIT_PACKAGE_2, CurrencyType.CT_COINS, 1500, RewardType.RT_PLANE_YAK, 1);
			Item(billing, BillingItemType.BIT_ACTIVATE_FULL_GAME, CurrencyType.CT_RMB, 6, RewardType.RT_GEMS, 60);
			billing.AddComponent<BillingSystem>();
		}

		BuildPlayer();

		GameObject gui = new GameObject("gui");
		GuiMainMenu menu = gui.AddComponent<GuiMainMenu>();
		GameObject next = Button("next", gui, eGuiMenuPageType.GMP_SPECIAL_NEXT);
		Add("next_label", next).AddComponent<UILabel>();
		Button("back", gui, eGuiMenuPageType.GMP_SPECIAL_BACK);
		Button("open_arcade", gui, eGuiMenuPageType.GMP_ARCADE_MAP);
		Button("open_survival", gui, eGuiMenuPageType.GMP_SURVIVAL_MAP);
		Button("open_exit", gui, eGuiMenuPageType.GMP_EXIT_GAME);
		Button("open_energy", gui, eGuiMenuPageType.GMP_SHOP_ENERGY);
		Button("open_coins", gui, eGuiMenuPageType.GMP_SHOP_COINS);
		Button("open_weapons", gui, eGuiMenuPageType.GMP_SHOP_WEAPONS);
		Button("open_planes", gui, eGuiMenuPageType.GMP_PLANE_SELECTION);
		Button("open_redeem", gui, eGuiMenuPageType.GMP_SPECIAL_REDEEM_CODE);
		Button("buy", gui, eGuiMenuPageType.GMP_SPECIAL_BUY_ITEM);

		Page(gui, eGuiMenuPageType.GMP_MAIN_MENU, eGuiMenuPageType.GMP_NONE);
		Page(gui, eGuiMenuPageType.GMP_EXIT_GAME, eGuiMenuPageType.GMP_MAIN_MENU);
		Page(gui, eGuiMenuPageType.GMP_SHOP_ENERGY, eGuiMenuPageType.GMP_MAIN_MENU);
		Page(gui, eGuiMenuPageType.GMP_SHOP_NOT_ENOUGH_COINS, eGuiMenuPageType.GMP_SHOP_COINS);
		Page(gui, eGuiMenuPageType.GMP_SHOP_NOT_ENOUGH_GEMS, eGuiMenuPageType.GMP_SHOP_GEMS);
		Page(gui, eGuiMenuPageType.GMP_SHOP_GEMS, eGuiMenuPageType.GMP_SPECIAL_BUY_ITEM);
		Page(gui, eGuiMenuPageType.GMP_SURVIVAL_MAP, eGuiMenuPageType.GMP_SPECIAL_LOAD_MISSION);

		GameObject map = Page(gui, eGuiMenuPageType.GMP_ARCADE_MAP, eGuiMenuPageType.GMP_ARCADE_OBJECTIVES).gameObject;
		for (int i = 0; i < parts.Length; i++)
		{
			GameObject go = Add("mission_" + i, map);
			go.AddComponent<UIButton>();
			GuiMissionItem item = go.AddComponent<GuiMissionItem>();
			item.mission_id = (MissionId)Enum.Parse(typeof(MissionId), parts[i].Split(' ')[0]);
			item.mission_part = int.Parse(parts[i].Split(' ')[1]);
		}

		GameObject objectives = Page(gui, eGuiMenuPageType.GMP_ARCADE_OBJECTIVES, eGuiMenuPageType.GMP_PLANE_SELECTION).gameObject;
		menu.gui_achievements_for_mission = objectives.AddComponent<GuiAchievementsForMission>();
		AchievementRows(objectives, "objective_");

		GameObject victory = Page(gui, eGuiMenuPageType.GMP_ARCADE_VICTORY, eGuiMenuPageType.GMP_MAIN_MENU).gameObject;
		GuiVictory result = victory.AddComponent<GuiVictory>();
		result.rank_level_up_panel = Add("rank_up", victory);
		result.reward_3_stars = Add("reward_3_stars", victory);
		AchievementRows(victory, "result_");

		GameObject daily = Page(gui, eGuiMenuPageType.GMP_SHOP_DAILY_REWARD, eGuiMenuPageType.GMP_MAIN_MENU).gameObject;
		daily.AddComponent<GuiShopDailyRewards>();
		for (int d = 0; d < 7; d++)
			Add("day_" + d, daily).AddComponent<GuiShopGenericItem>().billing_item_type = BillingItemType.BIT_DAILY_REWARD_1 + d;

		GameObject coins = Page(gui, eGuiMenuPageType.GMP_SHOP_COINS, eGuiMenuPageType.GMP_SPECIAL_BUY_ITEM).gameObject;
		coins.AddComponent<GuiShopGeneric>();
		Add("yak_pack", coins).AddComponent<GuiShopGenericItem>().billing_item_type = BillingItemType.BIT_PACKAGE_2;
		Add("gems_pack", coins).AddComponent<GuiShopGenericItem>().billing_item_type = BillingItemType.BIT_ACTIVATE_FULL_GAME;

		GameObject dialog = Add("billing_dialog", gui);
		menu.gui_billing_dialog = dialog.AddComponent<GuiBillingDialog>();
		dialog.GetComponent<GuiBillingDialog>().buy_button = Add("billing_buy", dialog);
		dialog.GetComponent<GuiBillingDialog>().cancel_button = Add("billing_cancel", dialog);
		dialog.SetActive(false);

		GameObject tutorial = Add("tutorial", gui);
		GuiTutorial steps = menu.gui_tutorial = tutorial.AddComponent<GuiTutorial>();
		steps.plane_upgrade_button = Wired("tutorial_plane_upgrade", tutorial, steps, "OnAdvanceTutorial").AddComponent<UIWidget>();
		steps.pop_up_1 = Wired("tutorial_popup_1", tutorial, steps, "OnClickPopup");
		steps.pop_up_2 = Wired("tutorial_popup_2", tutorial, steps, "OnClickPopup");
		steps.canon_button = Wired("tutorial_canon", tutorial, steps, "OnClickCanonButton");
		steps.weapon_upgrade_button = Wired("tutorial_weapon_upgrade", tutorial, steps, "OnAdvanceTutorial").AddComponent<UIWidget>();
		foreach (Transform step in tutorial.transform)
			step.gameObject.SetActive(false);
		tutorial.SetActive(false);

		GameObject settings = Add("settings", gui);
		GuiMenuPage settings_page = settings.AddComponent<GuiMenuPage>();
		GuiSettings options = settings.AddComponent<GuiSettings>();
		options.music_volume_ui_slider = Add("music_volume", settings).AddComponent<UISlider>();
		options.music_volume_ui_slider.onChange.Add(new EventDelegate(options, "OnMusicVolumeSliderValueChanged"));
		options.control_type_buttons = new UIButton[4];
		string[] controls = { "OnTouchButtonClick", "OnTiltButtonClick", "OnRelativeButtonClick", "OnJoypadButtonClick" };
		for (int i = 0; i < 4; i++)
			options.control_type_buttons[i] = Wired("control_" + i, settings, options, controls[i]).GetComponent<UIButton>();
		Wired("close_settings", settings, settings_page, "DeactivatePage");
		Wired("open_settings", gui, settings_page, "ActivatePage");

		GameObject activation = Add("activate_full_game", gui);
		GuiActivateFullGame activate = activation.AddComponent<GuiActivateFullGame>();
		activate.first_confirm_dialog = Add("activate_confirm", activation);
		activate.second_confirm_dialog = Add("activate_confirm_2", activation);
		activate.post_activation_info = Add("activate_done", activation);
		activate.post_activation_info.SetActive(false);
		Wired("activate_code", activation, activate, "OnRedeemCodeFullGame");

		BuildShopPages(gui);
	}

	static PlayerSpecialWeapon Weapon(GameObject parent, eSpecialWeaponType type, eWeaponSlotType slot, int upgrade)
	{
		GameObject go = Add(type.ToString(), parent);
		go.AddComponent<UISprite>();
		PlayerSpecialWeapon weapon = go.AddComponent<PlayerSpecialWeapon>();
		weapon.weapon_type = type;
		weapon.slot_type = slot;
		weapon.upgrade = upgrade;
		weapon.max_upgrade = 2;
		weapon.gui_name = type.ToString();
		weapon.upgrade_info = new PlayerWeaponUpgradeInfo[3];
		for (int i = 0; i < 3; i++)
		{
			weapon.upgrade_info[i] = Add(type + "_upgrade_" + i, go).AddComponent<PlayerWeaponUpgradeInfo>();
			weapon.upgrade_info[i].price = 100 * (i + 1);
		}
		return weapon;
	}

	// The player: its inventory of weapons (main cannon owned, laser not yet, shield on ammo) and
	// two planes, the second one sold for coins.
	static void BuildPlayer()
	{
		GameObject player = new GameObject("player");
		GameObject corsair = Add("plane_corsair", player);
		PlayerPlaneModel first = corsair.AddComponent<PlayerPlaneModel>();
		first.plane_type = PlayerPlaneType.PPT_CORSAIR;
		PlayerSpecialWeapon cannon = Weapon(corsair, eSpecialWeaponType.SW_CANNON_CORSAIR, eWeaponSlotType.WST_MAIN, 0);
		PlayerSpecialWeapon shield = Weapon(corsair, eSpecialWeaponType.SW_SHIELD, eWeaponSlotType.WST_ACTIVE, 0);
		shield.ammo = eSpecialWeaponType.SW_SHIELD;
		Weapon(corsair, eSpecialWeaponType.SW_LASER, eWeaponSlotType.WST_ACTIVE, -1);
		first.weapons_main = new PlayerSpecialWeapon[] { cannon };
		first.weapons_active = new PlayerSpecialWeapon[] { null, shield, null };
		PlayerPlaneModel second = Add("plane_yak", player).AddComponent<PlayerPlaneModel>();
		second.plane_type = PlayerPlaneType.PPT_YAK;
		second.billing_item_type = BillingItemType.BIT_PACKAGE_2;
		second.weapons_main = new PlayerSpecialWeapon[] { cannon };
		second.weapons_active = new PlayerSpecialWeapon[] { null, null, null };
		PlayerInventory inventory = player.AddComponent<PlayerInventory>();
		AmmoInfo ammo = new AmmoInfo();
		ammo.weapon_type = eSpecialWeaponType.SW_SHIELD;
		ammo.ammo = 1;
		ammo.max_ammo = 5;
		inventory.ammo_info_list = new AmmoInfo[] { ammo };
		player.AddComponent<player_controller>().plane_models_list = new PlayerPlaneModel[] { first, second };
	}

	// The plane selection and the weapons shop: a weapon list, two active slots and the upgrade
	// panel.
	static void BuildShopPages(GameObject gui)
	{
		GameObject planes = Page(gui, eGuiMenuPageType.GMP_PLANE_SELECTION, eGuiMenuPageType.GMP_SPECIAL_LOAD_MISSION).gameObject;
		GuiPlaneSelection selection = planes.AddComponent<GuiPlaneSelection>();
		Wired("plane_next", planes, selection, "OnSelectNextPlane");
		Wired("plane_buy", planes, selection, "BuyItem");
		GameObject shop = Page(gui, eGuiMenuPageType.GMP_SHOP_WEAPONS, eGuiMenuPageType.GMP_SPECIAL_BUY_ITEM).gameObject;
		GuiShop gui_shop = shop.AddComponent<GuiShop>();
		Wired("equip", shop, gui_shop, "AddWeaponToEmptySlot");
		foreach (eSpecialWeaponType type in new[] { eSpecialWeaponType.SW_SHIELD, eSpecialWeaponType.SW_LASER })
		{
			GameObject go = Add("shop_" + type, shop);
			go.AddComponent<UIToggle>().group = 1;
			GuiShopWeapon weapon = go.AddComponent<GuiShopWeapon>();
			weapon.weapon_type = type;
			weapon.upgrade_label = Add("shop_" + type + "_upgrade", go).AddComponent<UILabel>();
		}
		for (int i = 1; i < 3; i++)
		{
			GameObject go = Add("slot_active_" + i, shop);
			GuiShopWeaponSlot slot = go.AddComponent<GuiShopWeaponSlot>();
			slot.slot_ix = i;
			slot.ui_toggle = go.AddComponent<UIToggle>();
			slot.ui_toggle.group = 2;
			slot.price_label = Add("slot_active_" + i + "_price", go).AddComponent<UILabel>();
		}
		GuiShopWeaponUpgradeInfo info = Add("upgrade_info", shop).AddComponent<GuiShopWeaponUpgradeInfo>();
		info.price_label = Add("upgrade_price", info.gameObject).AddComponent<UILabel>();
	}

	static void AchievementRows(GameObject page, string prefix)
	{
		for (int i = 0; i < 3; i++)
		{
			GameObject row = Add(prefix + i, page);
			GuiAchievementItem item = row.AddComponent<GuiAchievementItem>();
			item.info_label = Add(prefix + i + "_text", row).AddComponent<UILabel>();
			item.star_ui_toggle = Add(prefix + i + "_star", row).AddComponent<UIToggle>();
		}
	}
}
