using System;
using UnityEngine;
using VelvoNia;
using VelvoNia.UIParts;

// The menu level ("AA2_Menu_China", index 1): the persistent game objects (Missions with its mission
// parts, Achievements with the goals, BillingSystem with its items, SocialEx), globals, the player's
// plane for the preview, and GuiMainMenu with a GuiMenuPage for each page it opens and those pages'
// scripts. Clickable objects have unique names: "Next", "Back", "Arcade", "Survival", ...
public static partial class Levels
{
	// The mission parts in play order (their objects' names sort in this order).
	public static readonly MissionPart[] MenuMissionParts =
	{
		new MissionPart(MissionId.BERLIN_2, 1, 0),
		new MissionPart(MissionId.BERLIN_2, 2, 0),
		new MissionPart(MissionId.BERLIN_4, 1, 0),
		new MissionPart(MissionId.BERLIN_3, 1, 0),
		new MissionPart(MissionId.BERLIN_2, 1, 1),
	};

	static void Menu()
	{
		MenuMissions();
		MenuAchievements();
		MenuBilling();
		Go("globals").AddComponent<globals>();
		MenuSocial();
		Player(new Vector3(0f, 0f, 0f));
		MenuCamera();

		// GuiMainMenu is on the root: the pages send it their messages through transform.root.
		GameObject gui = UiRoot("UI Root (Menu)");
		GuiMainMenu menu = gui.AddComponent<GuiMainMenu>();
		menu.mission_select_airplane_icon = Tex("mission_airplane");
		menu.mission_select_locked_icon = Tex("mission_locked");
		menu.mission_select_play_sound = gui.AddComponent<UIPlaySound>();

		GameObject next = MenuButton(gui, "Next", eGuiMenuPageType.GMP_SPECIAL_NEXT);
		// The label is localized under the key "NEXT".
		Child<UILabel>(next, "NextLabel").gameObject.AddComponent<UILocalize>().key = "NEXT";
		MenuButton(gui, "Back", eGuiMenuPageType.GMP_SPECIAL_BACK);
		// There is one info widget per value of GuiPlayerInfoType. A new value adds a widget
		// "PlayerInfo_<value>" with "_Label", "_Slider" and "_ProgressLabel" children.
		foreach (GuiPlayerInfoType type in Enum.GetValues(typeof(GuiPlayerInfoType)))
		{
			GuiPlayerInfo info = Child<GuiPlayerInfo>(gui, "PlayerInfo_" + type);
			info.info_type = type;
			info.info_label = Child<UILabel>(info.gameObject, "PlayerInfo_" + type + "_Label");
			info.info_progress_slider = Child<UISlider>(info.gameObject, "PlayerInfo_" + type + "_Slider");
			info.info_progress_label = Child<UILabel>(info.gameObject, "PlayerInfo_" + type + "_ProgressLabel");
		}
		menu.gui_plane_icon = Child<GuiShopPlaneIcon>(gui, "PlaneIcon");
		menu.gui_plane_icon.plane_sprite = menu.gui_plane_icon.gameObject.AddComponent<UISprite>();

		// MainPage must run before EventPages and OtherPages, because they look up
		// "Page_MAIN_MENU" and add their buttons to it.
		MainPage(menu, gui);
		MapPages(menu, gui);
		PlaneAndWeaponPages(menu, gui);
		ShopPages(menu, gui);
		ResultPages(gui);
		EventPages(gui);
		OtherPages(menu, gui);
		MenuExtras(gui);
	}

	static GuiMenuPage Page(GameObject gui, eGuiMenuPageType type, eGuiMenuPageType next, bool active = true)
	{
		// The name drops the first four characters of the enum name, so GMP_MAIN_MENU becomes
		// "Page_MAIN_MENU", the name FindChild looks up. A type name shorter than four characters
		// would make Substring throw.
		GuiMenuPage page = Child<GuiMenuPage>(gui, "Page_" + type.ToString().Substring(4), active);
		page.page_type = type;
		page.next_page_type = next;
		return page;
	}

	static GameObject MenuButton(GameObject parent, string name, eGuiMenuPageType opens)
	{
		GameObject go = Go(name, parent);
		go.AddComponent<UIButton>();
		go.AddComponent<GuiMenuButton>().activate_page_type = opens;
		return go;
	}

	static Reward NewReward(RewardType type, int amount)
	{
		return new Reward { reward_type = type, reward = amount };
	}

	// ---- persistent objects ----

	static void MenuMissions()
	{
		GameObject missions = Go("Missions");
		// The arcade parts, then survival's part (last in the sorted list), whose result page
		// GuiMainMenu opens.
		MissionPart survival = new MissionPart(MissionId.SURVIVAL_JAPAN_1, 1, 0);
		// The bound is <= on purpose. The extra pass, at i equal to the array's length, builds
		// survival's part. With five arcade parts, i runs 0 to 5 and survival gets index 05.
		for (int i = 0; i <= MenuMissionParts.Length; i++)
		{
			MissionPart part = i < MenuMissionParts.Length ? MenuMissionParts[i] : survival;
			// The index is zero-padded to two digits so the names sort in build order: the first
			// part becomes "00_BERLIN_2_1_..." and survival "05_SURVIVAL_JAPAN_1_1_...". Past 99
			// entries the padding no longer keeps that order.
			MissionPartData data = Child<MissionPartData>(missions, string.Format("{0:00}_{1}_{2}_{3}", i, part.mission_id, part.mission_part, part.difficulty));
			data.mission_part = new MissionPart(part.mission_id, part.mission_part, (int)part.difficulty);
			data.energy_cost = 3;
			data.experience_gain = 30;
			data.experience_gain_repeated = 10;
			data.spawn_bonus = new BonusManagerInfo();
		}
		// The component is added only after every mission part exists, so the parts are in place
		// when Unity runs its Awake.
		missions.AddComponent<Missions>();
	}

	static void MenuAchievements()
	{
		GameObject achievements = Go("Achievements");
		for (int i = 0; i < 3; i++)
		{
			// The names run "BERLIN_2_1_goal_1" to "BERLIN_2_1_goal_3".
			Achievement achievement = Child<Achievement>(achievements, "BERLIN_2_1_goal_" + (i + 1));
			achievement.mission_id = MissionId.BERLIN_2;
			achievement.mission_part = 1;
			achievement.condition_cnt = i + 1;	// the wave has three fighters
			// The first goal reads "Destroy 1 plane"; the others read "Destroy 2 planes" and
			// "Destroy 3 planes".
			achievement.text_1 = "Destroy " + achievement.condition_cnt + (i == 0 ? " plane" : " planes");
			achievement.text_2 = achievement.text_1;
			achievement.icon = Tex("goal_icon");
			// Rewards grow with the goal: 100, 200 and 300 coins for 1, 2 and 3 planes.
			achievement.rewards_list = new Reward[] { NewReward(RewardType.RT_COINS, 100 * (i + 1)) };
		}
		// As with Missions, the goals exist before the component is added.
		achievements.AddComponent<Achievements>();
	}

	static void BillingItemOf(GameObject billing, BillingItemType type, CurrencyType currency, int price, params Reward[] rewards)
	{
		BillingItem item = Child<BillingItem>(billing, type.ToString());
		item.item_type = type;
		item.currency_type = currency;
		item.price = price;
		item.description = type.ToString();
		item.rewards = new RewardsPackage { rewards_list = rewards };
		// The redeem code id is the item type's numeric value as text.
		item.redeem_code_id = ((int)type).ToString();
	}

	static void MenuBilling()
	{
		GameObject billing = Go("BillingSystem");
		// Seven daily items, all priced 0. Days 1 to 6 give 100 to 600 coins and day 7 gives 5
		// gems. Adding the day to BIT_DAILY_REWARD_1 assumes the seven values are consecutive in
		// the enum.
		for (int day = 0; day < 7; day++)
			BillingItemOf(billing, BillingItemType.BIT_DAILY_REWARD_1 + day, CurrencyType.CT_COINS, 0,
				day == 6 ? NewReward(RewardType.RT_GEMS, 5) : NewReward(RewardType.RT_COINS, 100 * (day + 1)));
		BillingItemOf(billing, BillingItemType.BIT_PACKAGE_2, CurrencyType.CT_COINS, 1500, NewReward(RewardType.RT_PLANE_YAK, 1));
		BillingItemOf(billing, BillingItemType.BIT_ACTIVATE_FULL_GAME, CurrencyType.CT_RMB, 6,
			NewReward(RewardType.RT_FULL_GAME, 1), NewReward(RewardType.RT_GEMS, 60));
		BillingItemOf(billing, BillingItemType.BIT_PACKAGE_1, CurrencyType.CT_GEMS, 15, NewReward(RewardType.RT_AMMO_SHIELD, 3));
		BillingItemOf(billing, BillingItemType.BIT_PACKAGE_3, CurrencyType.CT_EVENT_POINTS, 3, NewReward(RewardType.RT_GEMS, 10));
		// The items exist before the component is added.
		billing.AddComponent<BillingSystem>();
	}

	static SocialPlayerGUI PlayerLine(GameObject parent, string name)
	{
		SocialPlayerGUI line = Child<SocialPlayerGUI>(parent, name);
		line.ChallengeButton = Child<UIButton>(line.gameObject, name + "_Challenge");
		line.PhotoSprite = Child<UITexture>(line.gameObject, name + "_Photo");
		line.NameLabel = Child<UILabel>(line.gameObject, name + "_Name");
		line.ScoreLabel = Child<UILabel>(line.gameObject, name + "_Score");
		line.OrderLabel = Child<UILabel>(line.gameObject, name + "_Order");
		return line;
	}

	static void MenuSocial()
	{
		SocialEx social = Go("SocialEx").AddComponent<SocialEx>();
		// The container is built inactive, so the three player lines stay hidden.
		GameObject lines = Go("SocialLines", social.gameObject, false);
		social.loggedPlayerLine = PlayerLine(lines, "LoggedPlayerLine");
		social.playingFriendLine = PlayerLine(lines, "PlayingFriendLine");
		social.inviteFriendLine = PlayerLine(lines, "InviteFriendLine");
		social.waitingPanel = Child<UIPanel>(social.gameObject, "SocialWaiting", false);
	}

	// The preview camera of the plane selection (gui_airplane) and the scene's main camera.
	static void MenuCamera()
	{
		GameObject main = Go("Main Camera");
		// Camera.main finds the camera by this tag.
		main.tag = "MainCamera";
		main.AddComponent<Camera>();
		main.AddComponent<AudioListener>();
		GameObject airplane = Go("AirplaneCamera");
		gui_airplane preview = airplane.AddComponent<gui_airplane>();
		preview.airplane_camera = airplane.AddComponent<Camera>();
		// The preview camera starts disabled, so only the main camera renders until it is enabled.
		preview.airplane_camera.enabled = false;
		Music("Music");
	}

	// ---- pages ----

	static void MainPage(GuiMainMenu menu, GameObject gui)
	{
		GameObject page = Page(gui, eGuiMenuPageType.GMP_MAIN_MENU, eGuiMenuPageType.GMP_NONE).gameObject;
		menu.arcade_tab_button = MenuButton(page, "Arcade", eGuiMenuPageType.GMP_ARCADE_MAP).GetComponent<UIButton>();
		// Both fields hold the one survival button.
		menu.gui_survival_button = menu.survival_tab_button = MenuButton(page, "Survival", eGuiMenuPageType.GMP_SURVIVAL_MAP).GetComponent<UIButton>();
		// Besides opening GMP_SURVIVAL_MAP through its GuiMenuButton, the button calls
		// OnSurvivalSelected on click.
		menu.survival_tab_button.onClick.Add(new EventDelegate(menu, "OnSurvivalSelected"));
		menu.survival_notification_badge_icon = Go("SurvivalBadge", page);
		menu.gui_event_button = MenuButton(page, "Events", eGuiMenuPageType.GMP_EVENTS).GetComponent<UIButton>();
		menu.gui_event_unlocked_effect = Go("EventUnlockedEffect", page, false);
		menu.shop_button_root = MenuButton(page, "Weapons", eGuiMenuPageType.GMP_SHOP_WEAPONS);
		MenuButton(page, "Planes", eGuiMenuPageType.GMP_PLANE_SELECTION);
		menu.gui_coins_shop_button = MenuButton(page, "Coins", eGuiMenuPageType.GMP_SHOP_COINS).GetComponent<UIButton>();
		menu.gui_gems_shop_button = MenuButton(page, "Gems", eGuiMenuPageType.GMP_SHOP_GEMS).GetComponent<UIButton>();
		menu.gui_gems_2_shop_button = MenuButton(page, "Gems2", eGuiMenuPageType.GMP_SHOP_GEMS).GetComponent<UIButton>();
		MenuButton(page, "Energy", eGuiMenuPageType.GMP_SHOP_ENERGY);
		MenuButton(page, "EventPoints", eGuiMenuPageType.GMP_SHOP_EVENT_POINTS);
		MenuButton(page, "Redeem", eGuiMenuPageType.GMP_SPECIAL_REDEEM_CODE);
		MenuButton(page, "Exit", eGuiMenuPageType.GMP_EXIT_GAME);
		menu.energy_message_root = Go("EnergyMessage", page, false);
		Button(page, "MoreGames", menu, "OnShowMoreGames");
		Button(page, "Tutorial", menu, "OnLoadTutorialMission");
	}

	static void MapPages(GuiMainMenu menu, GameObject gui)
	{
		GameObject map = Page(gui, eGuiMenuPageType.GMP_ARCADE_MAP, eGuiMenuPageType.GMP_ARCADE_OBJECTIVES).gameObject;
		for (int i = 0; i < MenuMissionParts.Length; i++)
		{
			MissionPart part = MenuMissionParts[i];
			// Map items count from 1 ("Mission_01" to "Mission_05"), while the Missions objects
			// count from 00. Item i shows MenuMissionParts[i].
			GameObject go = Go(string.Format("Mission_{0:00}", i + 1), map);
			go.AddComponent<UIButton>();
			// Group 10 makes the mission items exclusive: turning one on turns the others off.
			// Each list in this menu uses its own group number, so a choice in one list never
			// clears another.
			go.AddComponent<UIToggle>().group = 10;
			GuiMissionItem item = go.AddComponent<GuiMissionItem>();
			item.mission_id = part.mission_id;
			item.mission_part = part.mission_part;
			item.difficulty = part.difficulty;
			item.mission_name_ui_label = Child<UILabel>(go, go.name + "_Name");
			item.mission_locked_ui_root = Go(go.name + "_Locked", go);
			item.mission_selection_ui_sprite = Child<UISprite>(go, go.name + "_Selection");
			item.mission_selection_ui_sprite.gameObject.AddComponent<TweenAlpha>();
			item.mission_ui_sprite = go.AddComponent<UISprite>();
			item.airplane_ui_root = Go(go.name + "_Airplane", go);
			item.airplane_ui_texture = Child<UITexture>(item.airplane_ui_root, go.name + "_AirplaneTexture");
			item.ach_star_1 = Child<UISprite>(go, go.name + "_Star1");
			item.ach_star_2 = Child<UISprite>(go, go.name + "_Star2");
			item.ach_star_3 = Child<UISprite>(go, go.name + "_Star3");
		}
		GameObject mapObjectives = Go("MapObjectives", map);
		menu.gui_achievements_for_mission = mapObjectives.AddComponent<GuiAchievementsForMission>();
		menu.gui_achievements_for_mission.score_label = Child<UILabel>(mapObjectives, "MapObjectivesScore");
		menu.gui_achievements_for_mission.mission_name_label = Child<UILabel>(mapObjectives, "MapObjectivesMissionName");
		menu.gui_achievements_for_mission.recommended_plane_label = Child<UILabel>(mapObjectives, "MapObjectivesRecommendedPlane");
		AchievementRows(mapObjectives, "MapObjective");
		menu.gui_mission_energy_info = Child<GuiMissionEnergyInfo>(map, "MissionEnergyInfo");
		menu.gui_mission_energy_info.gameObject.AddComponent<UIWidget>();
		menu.gui_mission_energy_info.energy_label = Child<UILabel>(menu.gui_mission_energy_info.gameObject, "MissionEnergyLabel");

		GameObject objectives = Page(gui, eGuiMenuPageType.GMP_ARCADE_OBJECTIVES, eGuiMenuPageType.GMP_PLANE_SELECTION).gameObject;
		GuiAchievementsForMission goals = objectives.AddComponent<GuiAchievementsForMission>();
		goals.score_label = Child<UILabel>(objectives, "ObjectivesScore");
		goals.mission_name_label = Child<UILabel>(objectives, "ObjectivesMissionName");
		goals.recommended_plane_label = Child<UILabel>(objectives, "ObjectivesRecommendedPlane");
		AchievementRows(objectives, "Objective");

		Page(gui, eGuiMenuPageType.GMP_SURVIVAL_MAP, eGuiMenuPageType.GMP_SURVIVAL_OBJECTIVES);
		// The distance page opens inactive (its OnEnable takes the last run's distance); its flag
		// and plane come before the script that starts them, so their own OnEnable runs first.
		GameObject survival = Page(gui, eGuiMenuPageType.GMP_SURVIVAL_OBJECTIVES, eGuiMenuPageType.GMP_PLANE_SELECTION, false).gameObject;
		AnimatedObject flag = AnimatedThing(survival, "SurvivalFlag");
		AnimatedObject plane = AnimatedThing(survival, "SurvivalPlane");
		SurvivalAnimPageGUI anim = Child<SurvivalAnimPageGUI>(survival, "SurvivalDistance");
		anim.flag = flag;
		anim.plane = plane;
		anim.playerNameLabel = Child<UILabel>(survival, "SurvivalPlayerName");
		anim.endDistance = 1000f;	// one lap of the plane's clip
		GameObject scoreGoals = Go("Goals", survival);
		scoreGoals.AddComponent<GuiGoals>();
		for (int i = 0; i < 3; i++)
		{
			GuiScoreMpGoalItem item = Child<GuiScoreMpGoalItem>(scoreGoals, "Goal_" + (i + 1));
			item.info_label = Child<UILabel>(item.gameObject, "Goal_" + (i + 1) + "_Label");
			item.icon_ui_texture = Child<UITexture>(item.gameObject, "Goal_" + (i + 1) + "_Icon");
		}
	}

	static AnimatedObject AnimatedThing(GameObject parent, string name)
	{
		AnimatedObject thing = Child<AnimatedObject>(parent, name);
		thing.animation = thing.gameObject.AddComponent<Animation>();
		// The clip is also registered under the object's name, so it can be played by that name.
		thing.animation.clip = Clip(name, 2f);
		thing.animation.AddClip(thing.animation.clip, name);
		thing.centerUIObject = Child<UICenterOnChild>(thing.gameObject, name + "_Center");
		thing.stars = new System.Collections.Generic.List<UISprite>();
		for (int i = 0; i < 3; i++)
			thing.stars.Add(Child<UISprite>(thing.gameObject, name + "_Star" + (i + 1)));
		return thing;
	}

	/// <summary>
	/// Three rows are named from the prefix, e.g. "MapObjective_1" with "_Label", "_Icon" and
	/// "_Star" children. Each caller passes its own prefix, which keeps the names unique across
	/// pages.
	/// </summary>
	static void AchievementRows(GameObject page, string prefix)
	{
		for (int i = 0; i < 3; i++)
		{
			GuiAchievementItem item = Child<GuiAchievementItem>(page, prefix + "_" + (i + 1));
			item.info_label = Child<UILabel>(item.gameObject, prefix + "_" + (i + 1) + "_Label");
			item.icon_ui_texture = Child<UITexture>(item.gameObject, prefix + "_" + (i + 1) + "_Icon");
			item.star_ui_toggle = Child<UIToggle>(item.gameObject, prefix + "_" + (i + 1) + "_Star");
		}
	}

	static void PlaneAndWeaponPages(GuiMainMenu menu, GameObject gui)
	{
		GameObject planes = Page(gui, eGuiMenuPageType.GMP_PLANE_SELECTION, eGuiMenuPageType.GMP_SPECIAL_LOAD_MISSION).gameObject;
		GuiPlaneSelection selection = planes.AddComponent<GuiPlaneSelection>();
		selection.weapon_preview_list = new WeaponPreviewInfo[]
		{
			new WeaponPreviewInfo { slot_type = eWeaponSlotType.WST_MAIN, weapon_ix = 0 },
			new WeaponPreviewInfo { slot_type = eWeaponSlotType.WST_ACTIVE, weapon_ix = 1 }
		};
		selection.plane_selection_scroll_center = Child<UICenterOnChild>(planes, "PlaneScroll");
		// Two entries, matching the two plane items the loop builds.
		selection.toggle_list = new UIToggle[2];
		for (int i = 0; i < 2; i++)
		{
			UIToggle toggle = Child<UIToggle>(selection.plane_selection_scroll_center.gameObject, (i + 1) + "_PlaneItem");
			toggle.group = 11;
			// PPT_CORSAIR + i takes PPT_CORSAIR and the value after it in the enum.
			toggle.gameObject.AddComponent<GuiPlaneItem>().plane_type = PlayerPlaneType.PPT_CORSAIR + i;
			selection.toggle_list[i] = toggle;
		}
		selection.buy_button_root = MenuButton(planes, "BuyPlane", eGuiMenuPageType.GMP_SPECIAL_BUY_ITEM);
		selection.upgrade_button_root = MenuButton(planes, "UpgradePlane", eGuiMenuPageType.GMP_SHOP_WEAPONS);
		selection.locked_root = Go("PlaneLocked", planes);
		selection.label_price = Child<UILabel>(planes, "PlanePrice");
		selection.label_rmb_price = Child<UILabel>(planes, "PlaneRmbPrice");
		selection.icon_coins = Go("PlanePriceCoins", planes);
		selection.icon_gems = Go("PlanePriceGems", planes);
		selection.prev_button = Button(planes, "PrevPlane", selection, "OnSelectPrevPlane").gameObject;
		selection.next_button = Button(planes, "NextPlane", selection, "OnSelectNextPlane").gameObject;
		selection.buttons_position_tween = planes.AddComponent<TweenAlpha>();

		GameObject shopPage = Page(gui, eGuiMenuPageType.GMP_SHOP_WEAPONS, eGuiMenuPageType.GMP_SPECIAL_LOAD_MISSION).gameObject;
		GuiShop shop = shopPage.AddComponent<GuiShop>();
		shop.play_tween_fade_in = shopPage.AddComponent<UIPlayTween>();
		shop.equip_button = Button(shopPage, "Equip", shop, "OnEquipItem").gameObject.AddComponent<UIToggle>();
		shop.shop_tab_ui_toggle = Button(shopPage, "ShopTab", shop, "OnShopTabClicked").gameObject.AddComponent<UIToggle>();
		shop.main_weapon_ui_toggle = Button(shopPage, "MainWeaponTab", shop, "OnWeaponTabMainClicked").gameObject.AddComponent<UIToggle>();
		Button(shopPage, "ActiveWeaponTab", shop, "OnWeaponTabActiveClicked");
		shop.coins_ui_toggle = Button(shopPage, "CoinsTab", shop, "OnCoinsTabClicked").gameObject.AddComponent<UIToggle>();
		shop.debug_buy_ui_toggle = Child<UIToggle>(shopPage, "DebugBuyTab", false);
		shop.buy_plane = Go("ShopBuyPlane", shopPage);	// shown while the plane is not owned
		Button(shop.buy_plane, "BuyPlaneInShop", shop, "OnBuyPlane");
		shop.plane_price_label = Child<UILabel>(shop.buy_plane, "ShopPlanePrice");
		shop.buy_item_effect_root = Go("BuyItemEffect", shopPage, false);
		shop.plane_icons = new GuiShopPlaneIconData[]
		{
			new GuiShopPlaneIconData { plane_type = PlayerPlaneType.PPT_CORSAIR, sprite = Child<UISprite>(shopPage, "ShopIconCorsair") },
			new GuiShopPlaneIconData { plane_type = PlayerPlaneType.PPT_YAK, sprite = Child<UISprite>(shopPage, "ShopIconYak") }
		};
		GameObject box = Go("ShopMessageBox", shopPage, false);
		shop.message_box = box.AddComponent<GuiMessageBox>();
		shop.message_box.message_box = Go("ShopMessage", box);
		shop.message_box.message_label = Child<UILabel>(shop.message_box.message_box, "ShopMessageLabel");
		Button(box, "ShopMessageOK", shop.message_box, "OnClickOK");
		// Buy pays the selected weapon's next upgrade or ammo; then a bought weapon not on the plane
		// goes into the first free slot, also when there is nothing left to buy.
		GameObject buy = Go("BuyWeapon", shopPage);
		buy.AddComponent<GuiMenuButton>().activate_page_type = eGuiMenuPageType.GMP_SPECIAL_BUY_ITEM;
		buy.AddComponent<UIButton>().onClick.Add(new EventDelegate(shop, "AddWeaponToEmptySlot"));
		foreach (eSpecialWeaponType type in new[] { eSpecialWeaponType.SW_SHIELD, eSpecialWeaponType.SW_TIMEWARP, eSpecialWeaponType.SW_LASER })
		{
			// Dropping "SW_" turns SW_SHIELD into "ShopWeapon_SHIELD".
			string name = "ShopWeapon_" + type.ToString().Substring(3);
			GuiShopWeapon weapon = Child<GuiShopWeapon>(shopPage, name);
			// Group 12 is shared with the cannon below, so the list's four weapons form one
			// choice.
			weapon.gameObject.AddComponent<UIToggle>().group = 12;
			EquipOnClick(weapon, shop);
			weapon.weapon_type = type;
			weapon.name_label = Child<UILabel>(weapon.gameObject, name + "_Name");
			weapon.upgrade_label = Child<UILabel>(weapon.gameObject, name + "_Upgrade");
			weapon.weapon_sprite = Child<UISprite>(weapon.gameObject, name + "_Sprite");
			weapon.equipped_mark = Go(name + "_Equipped", weapon.gameObject);
		}
		// The cannon is built apart. Its name is "ShopWeapon_CANNON" rather than one taken from
		// SW_CANNON_CORSAIR, and it is the only list weapon with a main slot type.
		GuiShopWeapon main = Child<GuiShopWeapon>(shopPage, "ShopWeapon_CANNON");
		main.gameObject.AddComponent<UIToggle>().group = 12;
		EquipOnClick(main, shop);
		main.weapon_type = eSpecialWeaponType.SW_CANNON_CORSAIR;
		main.weapon_slot_type = eWeaponSlotType.WST_MAIN;
		main.name_label = Child<UILabel>(main.gameObject, "ShopWeapon_CANNON_Name");
		main.upgrade_label = Child<UILabel>(main.gameObject, "ShopWeapon_CANNON_Upgrade");
		main.weapon_sprite = Child<UISprite>(main.gameObject, "ShopWeapon_CANNON_Sprite");
		main.equipped_mark = Go("ShopWeapon_CANNON_Equipped", main.gameObject);
		// Four active slots, ix 0 to 3, then the main slot with ix 0. None of them is side planes,
		// so all five get an Unequip button.
		for (int i = 0; i < 4; i++)
			WeaponSlot(shopPage, "Slot_" + i, eWeaponSlotType.WST_ACTIVE, i, shop);
		WeaponSlot(shopPage, "Slot_Main", eWeaponSlotType.WST_MAIN, 0, shop);
		ShopWeapons(shopPage, shop);
		GuiShopWeaponUpgradeInfo upgrade = Child<GuiShopWeaponUpgradeInfo>(shopPage, "UpgradeInfo");
		upgrade.name_label = Child<UILabel>(upgrade.gameObject, "UpgradeName");
		upgrade.description_label = Child<UILabel>(upgrade.gameObject, "UpgradeDescription");
		upgrade.price_label = Child<UILabel>(upgrade.gameObject, "UpgradePrice");
		upgrade.upgrade_label = Child<UILabel>(upgrade.gameObject, "UpgradeLevel");

		GameObject tutorial = Go("MenuTutorial", gui, false);
		GuiTutorial steps = menu.gui_tutorial = tutorial.AddComponent<GuiTutorial>();
		steps.plane_upgrade_button = Button(tutorial, "TutorialPlaneUpgrade", steps, "OnAdvanceTutorial", false).gameObject.AddComponent<UIWidget>();
		steps.pop_up_1 = Button(tutorial, "TutorialPopup1", steps, "OnClickPopup", false).gameObject;
		steps.pop_up_2 = Button(tutorial, "TutorialPopup2", steps, "OnClickPopup", false).gameObject;
		steps.canon_button = Button(tutorial, "TutorialCanon", steps, "OnClickCanonButton", false).gameObject;
		steps.weapon_upgrade_button = Button(tutorial, "TutorialWeaponUpgrade", steps, "OnAdvanceTutorial", false).gameObject.AddComponent<UIWidget>();
	}

	// A tap on a weapon of the list selects it, then puts it into the selected slot of its type.
	static void EquipOnClick(GuiShopWeapon weapon, GuiShop shop)
	{
		weapon.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(shop, "OnEquipItemHack"));
	}

	// The slot's toggle comes first, so a tap has turned it on when the slot shows its Unequip. The
	// side planes' slot has none: the plane model flies its side planes entry (once bought) and
	// never an empty one.
	static void WeaponSlot(GameObject shopPage, string name, eWeaponSlotType type, int ix, GuiShop shop)
	{
		UIToggle toggle = Child<UIToggle>(shopPage, name);
		// Group 13 covers every slot of the page, main and active, so one slot is selected at a
		// time.
		toggle.group = 13;
		GuiShopWeaponSlot slot = toggle.gameObject.AddComponent<GuiShopWeaponSlot>();
		slot.weapon_slot_type = type;
		slot.slot_ix = ix;
		slot.ui_toggle = toggle;
		if (type != eWeaponSlotType.WST_SIDE_PLANES)
			slot.unequip_button = Button(slot.gameObject, name + "_Unequip", shop, "OnUnequipItem").gameObject;
		slot.weapon_sprite = Child<UISprite>(slot.gameObject, name + "_Sprite");
		slot.upgrade_label = Child<UILabel>(slot.gameObject, name + "_Upgrade");
		slot.price_label = Child<UILabel>(slot.gameObject, name + "_Price");
	}

	static GuiShopGeneric Shop<T>(GameObject gui, eGuiMenuPageType type, eGuiMenuPageType next, params BillingItemType[] items) where T : GuiShopGeneric
	{
		GameObject page = Page(gui, type, next).gameObject;
		string name = type.ToString().Substring(4);
		T shop = page.AddComponent<T>();
		shop.price_label = Child<UILabel>(page, name + "_Price");
		shop.description_label = Child<UILabel>(page, name + "_Description");
		// The buy button moves on with GMP_SPECIAL_NEXT.
		shop.buy_button = MenuButton(page, name + "_Buy", eGuiMenuPageType.GMP_SPECIAL_NEXT).GetComponent<UIButton>();
		shop.send_update_gui = new GameObject[0];
		foreach (BillingItemType itemType in items)
		{
			// The item name joins the page name and the item type, each without its four-character
			// prefix: GMP_SHOP_COINS with BIT_PACKAGE_2 gives "SHOP_COINS_PACKAGE_2".
			GuiShopGenericItem item = Child<GuiShopGenericItem>(page, name + "_" + itemType.ToString().Substring(4));
			item.gameObject.AddComponent<UISprite>();
			// Every page built by Shop uses group 14, so one item is on across all of those pages.
			item.gameObject.AddComponent<UIToggle>().group = 14;
			item.billing_item_type = itemType;
			// Children add a suffix to the item name, e.g. "SHOP_COINS_PACKAGE_2_Amount".
			item.reward_amount_label = Child<UILabel>(item.gameObject, item.name + "_Amount");
			item.price_label = Child<UILabel>(item.gameObject, item.name + "_Price");
			item.check_mark = Child<UISprite>(item.gameObject, item.name + "_Check");
			GuiRewardItem reward = Child<GuiRewardItem>(item.gameObject, item.name + "_Reward");
			reward.reward_amount_label = Child<UILabel>(reward.gameObject, item.name + "_RewardAmount");
			reward.reward_name_label = Child<UILabel>(reward.gameObject, item.name + "_RewardName");
			reward.reward_sprite = Child<UISprite>(reward.gameObject, item.name + "_RewardSprite");
		}
		return shop;
	}

	static void ShopPages(GuiMainMenu menu, GameObject gui)
	{
		Shop<GuiShopGeneric>(gui, eGuiMenuPageType.GMP_SHOP_COINS, eGuiMenuPageType.GMP_SPECIAL_BUY_ITEM, BillingItemType.BIT_PACKAGE_2);
		Shop<GuiShopGeneric>(gui, eGuiMenuPageType.GMP_SHOP_GEMS, eGuiMenuPageType.GMP_SPECIAL_BUY_ITEM, BillingItemType.BIT_ACTIVATE_FULL_GAME, BillingItemType.BIT_PACKAGE_1);
		BillingItemType[] days = new BillingItemType[7];
		for (int d = 0; d < 7; d++)
			days[d] = BillingItemType.BIT_DAILY_REWARD_1 + d;
		Shop<GuiShopDailyRewards>(gui, eGuiMenuPageType.GMP_SHOP_DAILY_REWARD, eGuiMenuPageType.GMP_MAIN_MENU, days);
		// Shop returns the base type, but the object is the GuiShopEventPoints it added, so the
		// cast holds.
		GuiShopEventPoints points = (GuiShopEventPoints)Shop<GuiShopEventPoints>(gui, eGuiMenuPageType.GMP_SHOP_EVENT_POINTS, eGuiMenuPageType.GMP_SPECIAL_BUY_ITEM, BillingItemType.BIT_PACKAGE_3);
		points.waitingPanel = Child<UIPanel>(points.gameObject, "EventPointsWaiting", false);
		// These four pages are pop-ups. The not-enough pages lead on to the coins shop, the gems
		// shop and the events.
		Page(gui, eGuiMenuPageType.GMP_SHOP_ENERGY, eGuiMenuPageType.GMP_MAIN_MENU).pop_up = true;
		Page(gui, eGuiMenuPageType.GMP_SHOP_NOT_ENOUGH_COINS, eGuiMenuPageType.GMP_SHOP_COINS).pop_up = true;
		Page(gui, eGuiMenuPageType.GMP_SHOP_NOT_ENOUGH_GEMS, eGuiMenuPageType.GMP_SHOP_GEMS).pop_up = true;
		Page(gui, eGuiMenuPageType.GMP_SHOP_EVENT_POINTS_NOT_ENOUGH_POINTS, eGuiMenuPageType.GMP_EVENTS).pop_up = true;

		// The contact page names itself as its next page.
		GameObject contact = Page(gui, eGuiMenuPageType.GMP_SHOP_EVENT_PLAYER_CONTACT, eGuiMenuPageType.GMP_SHOP_EVENT_PLAYER_CONTACT).gameObject;
		PlayerAddressPageGUI address = contact.AddComponent<PlayerAddressPageGUI>();
		address.NameInput = Input(contact, "AddressName");
		address.PhoneInput = Input(contact, "AddressPhone");
		address.AddressInput = Input(contact, "AddressAddress");
		address.PostInput = Input(contact, "AddressPost");
		address.WrongPhoneLabel = Child<UILabel>(contact, "AddressWrongPhone", false);
		address.waitingPanel = Child<UIPanel>(contact, "AddressWaiting", false);
		Page(gui, eGuiMenuPageType.GMP_SHOP_EVENT_CONTACT_APPROVED, eGuiMenuPageType.GMP_MAIN_MENU);

		GameObject dialog = Go("BillingDialog", gui, false);
		GuiBillingDialog billing = menu.gui_billing_dialog = dialog.AddComponent<GuiBillingDialog>();
		billing.buy_button = Button(dialog, "BillingBuy", billing, "OnBuyClick").gameObject;
		billing.cancel_button = Button(dialog, "BillingCancel", billing, "OnCancelClick").gameObject;
		billing.redeem_code_ui_input = Input(dialog, "RedeemCode");
	}

	static UIInput Input(GameObject parent, string name)
	{
		UIInput input = Child<UIInput>(parent, name);
		input.label = Child<UILabel>(input.gameObject, name + "_Label");
		return input;
	}

	static void ResultPages(GameObject gui)
	{
		ResultPage(gui, eGuiMenuPageType.GMP_ARCADE_VICTORY);
		ResultPage(gui, eGuiMenuPageType.GMP_GAME_OVER);
		ResultPage(gui, eGuiMenuPageType.GMP_SURVIVAL_VICTORY);
		ResultPage(gui, eGuiMenuPageType.GMP_EVENT_VICTORY);
	}

	// A result page is built inactive: it starts when GuiMainMenu opens it after a play.
	static void ResultPage(GameObject gui, eGuiMenuPageType type)
	{
		GameObject page = Page(gui, type, eGuiMenuPageType.GMP_MAIN_MENU, false).gameObject;
		// The names drop "GMP_", giving e.g. "ARCADE_VICTORY_Continue" and goal rows
		// "ARCADE_VICTORY_Goal_1" to "_3".
		string name = type.ToString().Substring(4);
		GuiVictory result = page.AddComponent<GuiVictory>();
		result.event_name = Child<UILabel>(page, name + "_EventName");
		result.event_description = Child<UILabel>(page, name + "_EventDescription");
		result.event_counter_label = Child<UILabel>(page, name + "_EventCounter");
		result.distance_label = Child<UILabel>(page, name + "_Distance");
		result.enemy_destroyed_label = Child<UILabel>(page, name + "_EnemyDestroyed");
		result.money_earned_label = Child<UILabel>(page, name + "_Money");
		result.score_rank_label = Child<UILabel>(page, name + "_ScoreRank");
		result.score_label = Child<UILabel>(page, name + "_Score");
		result.achievement_sound = page.AddComponent<AudioSource>();
		result.counting_sound = Go(name + "_CountingSound", page).AddComponent<AudioSource>();
		result.continue_button = MenuButton(page, name + "_Continue", eGuiMenuPageType.GMP_SPECIAL_NEXT);
		result.score_mp = Child<GuiScoreMp>(page, name + "_ScoreMp");
		result.score_mp.score_mp_label = Child<UILabel>(result.score_mp.gameObject, name + "_ScoreMpLabel");
		result.score_mp.score_mp_progress_slider = Child<UISlider>(result.score_mp.gameObject, name + "_ScoreMpSlider");
		result.score_mp_label = Child<UILabel>(page, name + "_ScoreMpValue");
		result.score_rank_waitingPanel = Child<UIWidget>(page, name + "_RankWaiting");
		result.rank_level_up_panel = Go(name + "_RankUp", page, false);
		result.rank_level_up_energy_label = Child<UILabel>(result.rank_level_up_panel, name + "_RankUpEnergy");
		result.rank_level_up_score_mp_label = Child<UILabel>(result.rank_level_up_panel, name + "_RankUpScoreMp");
		result.reward_3_stars = Go(name + "_Reward3Stars", page, false);
		AchievementRows(page, name + "_Goal");
	}

	static void EventPages(GameObject gui)
	{
		PlayerNickNamePageGUI nick = NickNamePage(gui);
		InternetErrorGUI error = ErrorPage(gui);

		GameObject events = Page(gui, eGuiMenuPageType.GMP_EVENTS, eGuiMenuPageType.GMP_NONE).gameObject;
		GuiEvents list = events.AddComponent<GuiEvents>();
		list.internetErrorPage = error;
		list.waitingPanel = Child<UIPanel>(events, "EventsWaiting", false);
		list.event_icons = new EventIcon[] { new EventIcon { icon = Tex("event_airship"), enemy_type = eEnemyType.AIRSHIP } };
		list.reward_icons = new RewardIcon[] { new RewardIcon { icon = Tex("reward_coins"), reward_type = RewardType.RT_COINS }, new RewardIcon { icon = Tex("reward_gems"), reward_type = RewardType.RT_GEMS } };
		list.airplane_icons = new AirplaneIcon[] { new AirplaneIcon { icon = Tex("airplane_corsair"), airplane_type = PlayerPlaneType.PPT_CORSAIR } };
		Child<UITable>(events, "EventsTable");
		// These details sit on a plain child of the events page and use the prefix "Event". The
		// details page below uses "Details", so the two sets of names never clash.
		EventDetails(Go("EventDetails", events), "Event", nick);

		// The details of an event opened from its row: Next plays an active event or claims a
		// finished one's rewards, then goes back to the events.
		EventDetails(Page(gui, eGuiMenuPageType.GMP_EVENT_DETAILS, eGuiMenuPageType.GMP_EVENTS).gameObject, "Details", nick);
		GameObject board = Page(gui, eGuiMenuPageType.GMP_EVENT_LEADERBOARD, eGuiMenuPageType.GMP_NONE).gameObject;
		EventLeaderboardPageGUI leaderboard = board.AddComponent<EventLeaderboardPageGUI>();
		leaderboard.playerLine = PlayerLine(board, "EventPlayerLine");
		leaderboard.otherPlayerLine = PlayerLine(board, "EventOtherPlayerLine");
		// Only the player's own line shows at first; the other player's line starts hidden.
		leaderboard.otherPlayerLine.gameObject.SetActive(false);
		leaderboard.waitingPanel = Child<UIPanel>(board, "EventLeaderboardWaiting", false);
		leaderboard.noPlayersLabel = Child<UILabel>(board, "EventNoPlayers", false);
		leaderboard.leaderboardTable = Table(board, "EventLeaderboardTable");

		GameObject globalBoard = Go("GlobalLeaderboard", gui, false);
		GlobalLeaderboardPageGUI global = globalBoard.AddComponent<GlobalLeaderboardPageGUI>();
		global.campaignPlayerLine = PlayerLine(globalBoard, "CampaignPlayerLine");
		global.campaignOtherPlayerLine = PlayerLine(globalBoard, "CampaignOtherPlayerLine");
		global.campaignOtherPlayerLine.gameObject.SetActive(false);
		global.campaignNoPlayersLabel = Child<UILabel>(globalBoard, "CampaignNoPlayers", false);
		global.campaignLeaderboardTable = Table(globalBoard, "CampaignTable");
		global.survivalPlayerLine = PlayerLine(globalBoard, "SurvivalPlayerLine");
		global.survivalOtherPlayerLine = PlayerLine(globalBoard, "SurvivalOtherPlayerLine");
		global.survivalOtherPlayerLine.gameObject.SetActive(false);
		global.survivalNoPlayersLabel = Child<UILabel>(globalBoard, "SurvivalNoPlayers", false);
		global.survivalLeaderboardTable = Table(globalBoard, "SurvivalTable");
		global.pilotToggle = Child<UIToggle>(globalBoard, "PilotTab");
		global.thisTogle = Child<UIToggle>(globalBoard, "LeaderboardTab");
		// Both tabs join group 16 in Tab, so only one leaderboard table shows at a time.
		global.campaignTogle = Tab(globalBoard, "CampaignTab", global, "OpenCampaignTab", global.campaignLeaderboardTable.gameObject);
		global.survivalTogle = Tab(globalBoard, "SurvivalTab", global, "OpenSurvivalTab", global.survivalLeaderboardTable.gameObject);
		global.waitingPanel = Child<UIPanel>(globalBoard, "LeaderboardWaiting", false);
		global.nickNamePage = nick;
		global.internetErrorPage = error;
		// This finds the main page only because MainPage built it earlier in Menu. The search
		// includes inactive children, and a name that is not there gives null.
		GameObject mainPage = FindChild(gui, "Page_MAIN_MENU");
		// The leaderboard object gets its GuiMenuPage here, after its contents. The main page's
		// "Leaderboards" button calls that page's ActivatePage.
		Button(mainPage, "Leaderboards", globalBoard.AddComponent<GuiMenuPage>(), "ActivatePage").gameObject.AddComponent<InternetDepButton>();
		MenuButton(globalBoard, "CloseLeaderboards", eGuiMenuPageType.GMP_MAIN_MENU);

		GameObject pilotTab = Go("Pilot", gui, false);
		PilotTabGUI pilot = pilotTab.AddComponent<PilotTabGUI>();
		pilot.NameLabel = Child<UILabel>(pilotTab, "PilotName");
		pilot.ChangeNameButton = Child<UIButton>(pilotTab, "PilotChangeName");
		pilot.nickNamePage = nick;
		pilot.internetErrorPage = error;
		pilot.waitingPanel = Child<UIPanel>(pilotTab, "PilotWaiting", false);
		pilot.oneChancePanel = Child<UIPanel>(pilotTab, "PilotOneChance", false);
		pilot.oneChancePanel.gameObject.AddComponent<NickNameChangeOnlyOnceGUI>().OKButton = Child<UIButton>(pilot.oneChancePanel.gameObject, "PilotOneChanceOK");
		// The pilot tab opens the same way, through ActivatePage on its own GuiMenuPage, from a
		// button on the main page.
		Button(mainPage, "PilotTab", pilotTab.AddComponent<GuiMenuPage>(), "ActivatePage");
		MenuButton(pilotTab, "ClosePilot", eGuiMenuPageType.GMP_MAIN_MENU);
	}

	// An event's name, goals, prizes, time and buttons, as a row of the events page and as the
	// details page show them.
	static GuiEventDetails EventDetails(GameObject go, string prefix, PlayerNickNamePageGUI nick)
	{
		GuiEventDetails details = go.AddComponent<GuiEventDetails>();
		details.name_label = Child<UILabel>(go, prefix + "Name");
		details.description_label = Child<UILabel>(go, prefix + "Description");
		details.icon_ui_texture = Child<UITexture>(go, prefix + "Icon");
		details.icon_cornered = Child<UITexture>(go, prefix + "IconCornered");
		details.progress_slider = Child<UISlider>(go, prefix + "Progress");
		// Three goal elements and three leaderboard elements, each with children suffixed "_1" to
		// "_3".
		details.gui_event_elements = EventElements(go, prefix + "Element", 3);
		details.gui_leaderboards_elements = EventElements(go, prefix + "LeaderboardElement", 3);
		details.participate_button = Button(go, prefix + "Participate", details, "OnParticipate").gameObject;
		details.play_button = Button(go, prefix + "Play", details, "OnPlayEvent").gameObject;
		details.claim_reward_button = Button(go, prefix + "Claim", details, "OnClaimReward").gameObject;
		Button(go, prefix + "Leaderboards", details, "OnShowLeaderboards");
		details.time_slider = Child<UISlider>(go, prefix + "Time");
		details.time_label = Child<UILabel>(go, prefix + "TimeLabel");
		details.nickNamePage = nick;
		details.waiting_panel = Go(prefix + "Waiting", go, false);
		details.real_model_label_icon = Go(prefix + "RealModel", go, false);
		return details;
	}

	// A leaderboard's tab: one of the page's group, its table shown only while it is on.
	static UIToggle Tab(GameObject page, string name, MonoBehaviour target, string method, GameObject table)
	{
		UIToggle tab = Button(page, name, target, method).gameObject.AddComponent<UIToggle>();
		tab.group = 16;
		// The lambda reads tab.value each time the toggle changes, so the table follows every
		// switch on and off.
		tab.onChange.Add(new EventDelegate(() => table.SetActive(tab.value)));
		// Every table starts hidden and shows only once its tab turns on.
		table.SetActive(false);
		return tab;
	}

	// A leaderboard's table of rows, scrolled by its scroll view.
	static UITable Table(GameObject page, string name)
	{
		UITable table = Child<UITable>(page, name);
		table.gameObject.AddComponent<UIScrollView>();
		return table;
	}

	static GameObject FindChild(GameObject parent, string name)
	{
		// GetComponentsInChildren includes the parent itself and, with true, inactive objects. The
		// first match found is returned.
		foreach (Transform t in parent.GetComponentsInChildren<Transform>(true))
			if (t.name == name)
				return t.gameObject;
		return null;
	}

	static GuiEventElements[] EventElements(GameObject parent, string name, int count)
	{
		GuiEventElements[] list = new GuiEventElements[count];
		for (int i = 0; i < count; i++)
		{
			GameObject go = Go(name + "_" + (i + 1), parent);
			list[i] = new GuiEventElements
			{
				condition_label = Child<UILabel>(go, go.name + "_Condition"),
				reward_label = Child<UILabel>(go, go.name + "_Reward"),
				reward_icon = Child<UITexture>(go, go.name + "_RewardIcon"),
				background_sprite = Child<UISprite>(go, go.name + "_Highlight", false)
			};
		}
		return list;
	}

	static PlayerNickNamePageGUI NickNamePage(GameObject gui)
	{
		GameObject page = Go("NickName", gui, false);
		PlayerNickNamePageGUI nick = page.AddComponent<PlayerNickNamePageGUI>();
		nick.NameInput = Input(page, "NickNameInput");
		nick.NameExistsLabel = Child<UILabel>(page, "NickNameExists", false);
		nick.ConfirmButton = Child<UIButton>(page, "NickNameConfirm");
		nick.CancelButton = Child<UIButton>(page, "NickNameCancel");
		nick.waitingPanel = Child<UIPanel>(page, "NickNameWaiting", false);
		nick.oneChancePanel = Child<UIPanel>(page, "NickNameOneChance", false);
		nick.blockedWords = page.AddComponent<BlockedWords>();
		nick.blockedWords.list = new System.Collections.Generic.List<string> { "darn" };
		return nick;
	}

	static InternetErrorGUI ErrorPage(GameObject gui)
	{
		GameObject page = Go("InternetError", gui, false);
		InternetErrorGUI error = page.AddComponent<InternetErrorGUI>();
		error.TryAgainButton = Child<UIButton>(page, "InternetTryAgain");
		error.BackButton = Child<UIButton>(page, "InternetBack");
		return error;
	}

	static void OtherPages(GuiMainMenu menu, GameObject gui)
	{
		Page(gui, eGuiMenuPageType.GMP_EXIT_GAME, eGuiMenuPageType.GMP_MAIN_MENU).pop_up = true;

		GameObject settings = Go("Settings", gui, false);
		GuiMenuPage page = settings.AddComponent<GuiMenuPage>();
		page.pop_up = true;
		SettingsControls(settings);
		MenuButton(settings, "CloseSettings", eGuiMenuPageType.GMP_MAIN_MENU);
		// Settings also opens through ActivatePage on its own GuiMenuPage, from a button on the
		// main page.
		Button(FindChild(gui, "Page_MAIN_MENU"), "OpenSettings", page, "ActivatePage");

		GameObject messages = Go("MessageBox", gui, false);
		GuiMessageBox box = messages.AddComponent<GuiMessageBox>();
		box.message_box = Go("Message", messages);
		box.message_label = Child<UILabel>(box.message_box, "MessageLabel");
		Button(messages, "MessageOK", box, "OnClickOK");
	}

	static void SettingsArt(GuiSettings options)
	{
		options.plane_front = Tex("plane_front");
		options.white_texture = Tex("white");
		options.calibrate_slide_bar = Tex("calibrate_slide_bar");
		options.button_sound = options.gameObject.AddComponent<AudioSource>();
		options.chain_texture = Tex("chain");
		options.check_mark = Tex("check_mark");
		options.bomb_btn_texture = Tex("bomb_button");
		options.buttons_layout_list = new Texture[6];	// the layouts 0 to 5
		for (int i = 0; i < options.buttons_layout_list.Length; i++)
			options.buttons_layout_list[i] = Tex("layout_" + i);
	}
}
