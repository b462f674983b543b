using UnityEngine;

// The player's plane as the menu (its preview) and the missions hold it: player_controller and
// PlayerInventory on the root, the plane models, and the weapons they share (a main cannon with
// three upgrade levels, the bomb, a shield and a time warp on ammo, a laser still to buy, and the
// special weapons of Levels.Weapons.cs).
public static partial class Levels
{
	// A bullet asset: the player's shots or an enemy's.
	// The player's bullets are on the player's side (layer 10) and hit enemies (layer 9); an enemy's
	// hit the player.
	static bullet BulletPrefab(string name, float speed, float damage, bool player = true)
	{
		GameObject go = Prefab(name);
		go.layer = player ? PlayerLayer : EnemyLayer;
		bullet b = go.AddComponent<bullet>();
		// A one-bit mask, so a bullet only hits the opposing side's layer.
		b.layer_mask = player ? 1 << EnemyLayer : 1 << PlayerLayer;
		b.speed = speed;
		b.damage = damage;
		b.hit_radius = 2f;
		b.renderer_obj = Go(name + "_Mesh", go).AddComponent<MeshRenderer>();	// hidden while a hit plays out
		return b;
	}

	// A gun firing from its own object.
	static weapons Gun(GameObject parent, string name, bullet bulletPrefab, float interval)
	{
		weapons gun = Child<weapons>(parent, name);
		gun.bullet_prefab = bulletPrefab;
		gun.fire_interval = interval;
		gun.cannons = new Transform[] { gun.transform };
		return gun;
	}

	/// <summary>
	/// Builds maxUpgrade + 1 levels, numbered 0 to maxUpgrade. With maxUpgrade 2 they are
	/// "Shield_0" to "Shield_2", shown as "Shield 1" to "Shield 3", and every text reuses the
	/// weapon's name.
	/// </summary>
	static T Weapon<T>(GameObject parent, string name, eSpecialWeaponType type, eWeaponSlotType slot, int upgrade, int maxUpgrade) where T : PlayerSpecialWeapon
	{
		T weapon = Child<T>(parent, name);
		weapon.weapon_type = type;
		weapon.slot_type = slot;
		weapon.upgrade = upgrade;
		weapon.max_upgrade = maxUpgrade;
		weapon.gui_name = name;
		weapon.gui_description = name;
		weapon.gui_sprite = weapon.gameObject.AddComponent<UISprite>();
		weapon.price_min = 100;
		weapon.price_max = 500;
		// Sized maxUpgrade + 1 because the loop below includes maxUpgrade itself.
		weapon.upgrade_info = new PlayerWeaponUpgradeInfo[maxUpgrade + 1];
		for (int i = 0; i <= maxUpgrade; i++)
		{
			PlayerWeaponUpgradeInfo info = Child<PlayerWeaponUpgradeInfo>(weapon.gameObject, name + "_" + i);
			info.item_name = name + " " + (i + 1);
			info.description = name;
			info.item_texture = Tex(name + "_" + i);
			weapon.upgrade_info[i] = info;
		}
		return weapon;
	}

	static PlayerPlaneModel PlaneModel(GameObject root, string name, PlayerPlaneType type, BillingItemType billing)
	{
		PlayerPlaneModel model = Child<PlayerPlaneModel>(root, name);
		model.plane_type = type;
		model.plane_name = type.ToString();
		model.billing_item_type = billing;
		model.plane_renderer = model.gameObject.AddComponent<MeshRenderer>();
		model.material_hit = new Material((Shader)null);
		// The shadow hangs from the root, not from the model.
		model.shadow = Go(name + "_shadow", root).transform;
		model.shield = Go(name + "_shield", model.gameObject, false);
		model.selection_texture = Tex(name);
		model.max_speed = 60f;
		return model;
	}

	static player_controller Player(Vector3 position)
	{
		GameObject root = Go("Player");
		root.tag = "Player";
		root.layer = PlayerLayer;
		root.transform.position = position;
		// The inventory comes first: its saved upgrades and ammo are loaded before the plane models
		// arm their weapons.
		PlayerInventory inventory = root.AddComponent<PlayerInventory>();
		bullet shot = BulletPrefab("player_bullet", 150f, 1f);
		bullet bomb = BulletPrefab("player_bomb", 40f, 20f);
		BombBlast(bomb);

		GameObject weaponsRoot = Go("PlayerWeapons", root);
		PlayerSpecialWeaponCannon cannon = Child<PlayerSpecialWeaponCannon>(weaponsRoot, "Cannon");
		cannon.weapon_type = eSpecialWeaponType.SW_CANNON_CORSAIR;
		cannon.slot_type = eWeaponSlotType.WST_MAIN;
		cannon.upgrade = 0;
		cannon.exclusive = false;
		cannon.gui_name = "Cannon";
		cannon.gui_sprite = cannon.gameObject.AddComponent<UISprite>();
		// Three main-cannon levels share the same shot. They fire every 0.2, 0.15 and 0.1 seconds
		// and cost 0, 200 and 400.
		for (int i = 0; i < 3; i++)
		{
			weapons gun = Gun(cannon.gameObject, "Cannon_" + i, shot, 0.2f - 0.05f * i);
			PlayerWeaponUpgradeInfo info = gun.gameObject.AddComponent<PlayerWeaponUpgradeInfo>();
			info.item_name = "Cannon " + (i + 1);
			info.price = 200 * i;
			info.item_texture = Tex("cannon_" + i);
		}

		PlayerSpecialWeaponBomb bombWeapon = Weapon<PlayerSpecialWeaponBomb>(weaponsRoot, "Bomb", eSpecialWeaponType.SW_BOMB, eWeaponSlotType.WST_ACTIVE, 0, 1);
		bombWeapon.exclusive = false;
		bombWeapon.special_weapon_gos = new GameObject[0];
		// Each bomb level gets its own gun, firing the shared bomb from that level's object. The
		// same object is the one the level switches on.
		foreach (PlayerWeaponUpgradeInfo info in bombWeapon.upgrade_info)
		{
			weapons gun = info.gameObject.AddComponent<weapons>();
			gun.bullet_prefab = bomb;
			gun.cannons = new Transform[] { info.transform };
			gun.bomb_reload_time = 1f;
			info.weapon_gos = new GameObject[] { info.gameObject };
		}
		// bomb_weapons takes the gun of level 0.
		bombWeapon.bomb_weapons = bombWeapon.upgrade_info[0].GetComponent<weapons>();

		PlayerSpecialWeaponShield shield = Weapon<PlayerSpecialWeaponShield>(weaponsRoot, "Shield", eSpecialWeaponType.SW_SHIELD, eWeaponSlotType.WST_ACTIVE, 0, 2);
		shield.ammo = eSpecialWeaponType.SW_SHIELD;
		shield.input_type = eWeaponSlotInput.WSI_WEAPON_1;
		shield.player_invulnerable = true;
		shield.attack_time = 5f;
		shield.shield_sound = shield.gameObject.AddComponent<AudioSource>();

		PlayerSpecialWeaponTimewarp timewarp = Weapon<PlayerSpecialWeaponTimewarp>(weaponsRoot, "Timewarp", eSpecialWeaponType.SW_TIMEWARP, eWeaponSlotType.WST_ACTIVE, 0, 2);
		timewarp.ammo = eSpecialWeaponType.SW_TIMEWARP;
		timewarp.input_type = eWeaponSlotInput.WSI_WEAPON_2;
		timewarp.attack_time = 5f;
		timewarp.timewarp_sound = timewarp.gameObject.AddComponent<AudioSource>();

		// Starts at upgrade -1, one below the first level 0.
		PlayerSpecialWeaponGeneric laser = Weapon<PlayerSpecialWeaponGeneric>(weaponsRoot, "Laser", eSpecialWeaponType.SW_LASER, eWeaponSlotType.WST_ACTIVE, -1, 2);
		laser.input_type = eWeaponSlotInput.WSI_WEAPON_3;
		laser.attack_time = 5f;
		laser.special_weapon_gos = new GameObject[0];
		// Only level 0 of the laser gets a gun.
		laser.upgrade_info[0].weapon_gos = new GameObject[] { ArmedGun(laser.gameObject, "LaserGun", shot, 0.1f) };
		laser.attack_2_weapon_gos = new GameObject[0];

		PlayerPlaneModel corsair = PlaneModel(root, "1_Corsair", PlayerPlaneType.PPT_CORSAIR, BillingItemType.BIT_NONE);
		PlayerPlaneModel yak = PlaneModel(root, "2_Yak", PlayerPlaneType.PPT_YAK, BillingItemType.BIT_PACKAGE_2);
		// Both planes hold the same weapon objects, so an upgrade made on one shows on the other.
		foreach (PlayerPlaneModel model in new[] { corsair, yak })
		{
			model.weapons_main = new PlayerSpecialWeapon[] { cannon };
			// The fourth active slot is left null.
			model.weapons_active = new PlayerSpecialWeapon[] { bombWeapon, shield, timewarp, null };
		}
		yak.armor = 8f;
		yak.price_coins = 1000;

		// Only the shield and the time warp are listed, the two weapons given an ammo type. Each
		// starts at 2 of 5.
		inventory.ammo_info_list = new AmmoInfo[]
		{
			new AmmoInfo { weapon_type = eSpecialWeaponType.SW_SHIELD, ammo = 2, max_ammo = 5 },
			new AmmoInfo { weapon_type = eSpecialWeaponType.SW_TIMEWARP, ammo = 2, max_ammo = 5 }
		};
		// Added last, once the models, weapons and inventory are set up.
		player_controller controller = root.AddComponent<player_controller>();
		controller.plane_models_list = new PlayerPlaneModel[] { corsair, yak };
		SpecialWeapons(controller, weaponsRoot, laser, shot);
		return controller;
	}
}
