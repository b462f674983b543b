using System;
using System.IO;
using UnityEngine;

// A mission level's objects in their plainest working form, with the game's own scripts, for the
// tests that set up their own mission (MissionTests load the Player's): globals, the world
// clipper and the camera with one trigger, the player with its inventory, one plane model, a main
// gun of two upgrade levels and a special weapon using ammo, one enemy, and the HUD with a weapon
// slot, the revive page and the pause page. Level 5 is the first mission's slot (4 + 2i + 1).
public static class MissionLevel
{
	public const int Mission = 5;
	public const int EnemyLayer = 9;
	public const eSpecialWeaponType SpecialAmmo = eSpecialWeaponType.SW_LASER_MULTI;

	// A clean engine with its own prefs file, a portrait screen, and a mission started from the
	// menu (as GuiMainMenu does before it loads one).
	public static void Reset()
	{
		EngineLoop.Reset(Path.Combine(Path.GetTempPath(), "plane_" + Guid.NewGuid().ToString("N") + ".prefs"));
		Screen.width = 720;
		Screen.height = 1280;
		Application.levelTable.Clear();
		for (int i = 0; i < Mission; i++)
			Application.levelTable.Add(("level_" + i, () => { }));
		Application.levelTable.Add(("mission_1", Build));
		Application.levelTable.Add(("AirAttack_2_x_Empty_Scene", () => { }));
		globals.ClearAllStaticData(false);
		globals.LevelLoaded();
		globals.s_tutorial = false;
		globals.s_game_mode = 0;
		globals.s_difficulty = 0;
		globals.s_game_finished_reason = GameFinishedReason.GFR_NONE;
		gui_main_menu.s_initialized = true;
		player_controller.s_plane_model_ix = 0;
		player_controller.SetControllsType((int)eControllsType.UT_TOUCH);
		PlayerInventory.AddGems(20 - PlayerInventory.GetGems());
		PlayerInventory.AddXPDirectly(1f - PlayerInventory.GetXP());
		PlayerInventory.UpdateScoreMP();
		globals.OnGameStartedFromMainMenu();
	}

	// Loads the mission and runs its first frame (the Starts).
	public static void Load()
	{
		Application.LoadLevel(Mission);
		EngineLoop.RunFrame();
	}

	public static GameObject Find(string name)
	{
		return GameObject.Find(name);
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	static GameObject Button(GameObject parent, string name, MonoBehaviour target, string method)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
		return go;
	}

	static weapons Gun(GameObject go, bullet bullet_prefab, float fire_interval)
	{
		weapons gun = go.AddComponent<weapons>();
		gun.bullet_prefab = bullet_prefab;
		gun.fire_interval = fire_interval;
		return gun;
	}

	static PlayerWeaponUpgradeInfo UpgradeInfo(GameObject go, params GameObject[] weapon_gos)
	{
		PlayerWeaponUpgradeInfo info = go.AddComponent<PlayerWeaponUpgradeInfo>();
		info.weapon_gos = weapon_gos;
		info.weapon_2_gos = new GameObject[0];
		return info;
	}

	static void Build()
	{
		new GameObject("globals").AddComponent<globals>();

		GameObject clipper = new GameObject("world_clipper");
		clipper.tag = "Cell";
		clipper.transform.position = new Vector3(0, 0, -1000);
		WorldClipper world_clipper = clipper.AddComponent<WorldClipper>();
		world_clipper.renderer_list_check_in = new MyRendererInfo[0];
		world_clipper.renderer_list_check_out = new MyRendererInfo[0];

		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		camera_movement cam_move = cam.AddComponent<camera_movement>();
		cam_move.speed = 10;
		cam_move.camera_normal = new CameraInfo { pos = new Vector3(0, 130, -60), rotation_x = 50 };
		cam_move.camera_widescreen = new CameraInfo();
		cam_move.camera_mac = new CameraInfo { use_default = true };

		// A trigger 20 units ahead of the camera: passing it shows the marker.
		GameObject marker = new GameObject("passed_marker");
		marker.SetActive(false);
		GameObject trigger = new GameObject("trigger_1");
		trigger.layer = 19;
		trigger.transform.position = new Vector3(0, 0, -40);
		trigger.AddComponent<Trigger>();
		trigger.AddComponent<EventActivate>().activate_objects = new[] { marker };

		GameObject bullet_go = EngineLoop.CreatePrefab("player_bullet");
		bullet bullet_prefab = bullet_go.AddComponent<bullet>();
		bullet_prefab.speed = 300;
		bullet_prefab.damage = 10;
		bullet_prefab.layer_mask = 1 << EnemyLayer;

		GameObject player = new GameObject("player");
		player.transform.position = new Vector3(0, 100, 0);
		PlayerInventory inventory = player.AddComponent<PlayerInventory>();
		inventory.ammo_info_list = new[] { new AmmoInfo { weapon_type = SpecialAmmo, ammo = 2, max_ammo = 5 } };
		PlayerPlaneModel plane = Child(player, "plane").AddComponent<PlayerPlaneModel>();
		plane.plane_type = PlayerPlaneType.PPT_CORSAIR;
		plane.armor = 1;
		plane.max_speed = 60;

		// The main gun: level 1 fires twice as often as level 0.
		PlayerSpecialWeaponCannon cannon = Child(plane.gameObject, "cannon").AddComponent<PlayerSpecialWeaponCannon>();
		cannon.weapon_type = eSpecialWeaponType.SW_SUPER_CANNON;
		cannon.slot_type = eWeaponSlotType.WST_MAIN;
		cannon.exclusive = false;
		cannon.upgrade = 0;
		for (int i = 0; i < 2; i++)
		{
			GameObject level = Child(cannon.gameObject, "level_" + i);
			Gun(level, bullet_prefab, i == 0 ? 0.2f : 0.1f);
			UpgradeInfo(level);
		}

		// A special weapon in HUD slot 1 (key 1): a fast gun for 3 seconds, one ammo a use; the
		// main gun rests meanwhile.
		PlayerSpecialWeaponGeneric special = Child(plane.gameObject, "special").AddComponent<PlayerSpecialWeaponGeneric>();
		special.weapon_type = SpecialAmmo;
		special.ammo = SpecialAmmo;
		special.input_type = eWeaponSlotInput.WSI_WEAPON_1;
		special.upgrade = 0;
		special.attack_time = 3;
		special.cannons_enabled = false;
		special.special_weapon_gos = new GameObject[0];
		special.attack_2_weapon_gos = new GameObject[0];
		GameObject special_level = Child(special.gameObject, "level_0");
		GameObject special_gun = Child(special_level, "special_gun");
		Gun(special_gun, bullet_prefab, 0.05f).shooting = true;
		UpgradeInfo(special_level, special_gun);

		plane.weapons_main = new PlayerSpecialWeapon[] { cannon };
		plane.weapons_active = new PlayerSpecialWeapon[] { null, special };
		plane.weapons_pasive = new PlayerSpecialWeapon[0];
		plane.side_planes = new PlayerSpecialWeaponSidePlanes[0];
		player.AddComponent<player_controller>().plane_models_list = new[] { plane };

		GameObject enemy = new GameObject("enemy");
		enemy.layer = EnemyLayer;
		enemy.transform.position = new Vector3(0, 100, 150);
		enemy.AddComponent<BoxCollider>().size = new Vector3(40, 40, 10);
		enemy.AddComponent<destroyable>().health = 1e6f;

		GameObject hud_go = new GameObject("hud");
		GuiHud hud = hud_go.AddComponent<GuiHud>();
		hud.score_label = Child(hud_go, "score").AddComponent<UILabel>();
		hud.lifes_label = Child(hud_go, "lifes").AddComponent<UILabel>();
		hud.health_progress = Child(hud_go, "health").AddComponent<UISlider>();
		GameObject slot_go = Child(hud_go, "slot_1");
		GuiHudWeaponSlot slot = slot_go.AddComponent<GuiHudWeaponSlot>();
		slot.slot_ix = 1;
		slot.weapon_sprite = Child(slot_go, "sprite").AddComponent<UISprite>();
		slot.upgrade_label = Child(slot_go, "ammo").AddComponent<UILabel>();
		slot.button_glow = Child(slot_go, "glow");
		slot_go.AddComponent<UIButton>().onClick.Add(new EventDelegate(slot, "OnWeaponClick"));
		hud.super_weapon_ammo = Child(hud_go, "ammo_dialog");
		Button(hud.super_weapon_ammo, "buy_ammo_button", hud, "OnBuyWeaponAmmoConfirmed");
		hud.super_weapon_ammo.SetActive(false);

		GameObject revive_go = Child(hud_go, "revive");
		GuiRevive revive = revive_go.AddComponent<GuiRevive>();
		revive.countdown_progress = Child(revive_go, "countdown").AddComponent<UISlider>();
		revive.revive_label = Child(revive_go, "revive_label").AddComponent<UILabel>();
		Button(revive_go, "revive_button", revive, "OnReviveClick");
		revive_go.SetActive(false);
		hud.gui_revive = revive;

		GameObject pause_go = Child(hud_go, "pause_page");
		GuiPauseMenu pause_menu = pause_go.AddComponent<GuiPauseMenu>();
		pause_menu.use_ngui = true;
		Button(pause_go, "resume_button", pause_menu, "OnResumeClick");
		pause_go.SetActive(false);
		hud.gui_pause_menu = pause_menu;
		Button(hud_go, "pause_button", pause_menu, "OnPauseClick");
	}
}
