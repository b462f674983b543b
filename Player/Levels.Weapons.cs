using System;
using System.Linq;
using UnityEngine;

// The player's special weapons beside the cannon, bomb, shield and time warp: the laser's beams, the
// active weapons fired from a HUD slot once bought (laser arc, multi laser, discharge, lightning and
// rockets on their upgrade; flamethrower, super cannon with its R-type pod and tail gunner on ammo),
// the passive ones flown from the start once bought (sphere, trail with its mines, chain, extra
// life) and the side planes; the shop's entries for them, and the tail gunner's seat the mission
// holds beside the plane.
public static partial class Levels
{
	// The shop lists these beside the shield, time warp, laser and cannon.
	static readonly eSpecialWeaponType[] ShopActive =
	{
		eSpecialWeaponType.SW_LASER_ARC, eSpecialWeaponType.SW_LASER_MULTI, eSpecialWeaponType.SW_DISCHARGE, eSpecialWeaponType.SW_LIGHTING,
		eSpecialWeaponType.SW_ROCKETS, eSpecialWeaponType.SW_FLAMETHROWER, eSpecialWeaponType.SW_SUPER_CANNON, eSpecialWeaponType.SW_TAIL_GUNNER
	};
	static readonly eSpecialWeaponType[] ShopPassive = { eSpecialWeaponType.SW_SPHERE, eSpecialWeaponType.SW_TRAIL, eSpecialWeaponType.SW_CHAIN, eSpecialWeaponType.SW_LIFE };

	static void SpecialWeapons(player_controller controller, GameObject weaponsRoot, PlayerSpecialWeaponGeneric laser, bullet shot)
	{
		// The laser's levels after its gun: a beam, stronger a level.
		for (int i = 1; i < laser.upgrade_info.Length; i++)
			laser.upgrade_info[i].weapon_gos = new GameObject[] { Beam(laser.gameObject, "LaserBeam_" + i, 3f * i) };

		Generic(weaponsRoot, "LaserArc", eSpecialWeaponType.SW_LASER_ARC, 0, 5f, (go, _) =>
		{
			WeaponLaserArc arc = go.AddComponent<WeaponLaserArc>();
			arc.linked_transform = go.transform.root;
			arc.line_renderer = go.AddComponent<LineRenderer>();
			arc.damage = 6f;
		});
		Generic(weaponsRoot, "LaserMulti", eSpecialWeaponType.SW_LASER_MULTI, 0, 5f, (go, _) =>
		{
			WeaponLaserArc2 arc = go.AddComponent<WeaponLaserArc2>();
			arc.linked_transform = arc.root_transform = go.transform.root;
			arc.line_renderer = go.AddComponent<LineRenderer>();
			arc.damage = 6f;
		});
		// The discharge strikes the enemies about the plane: the first level with its particles, the
		// second with bolts made from its template.
		Generic(weaponsRoot, "Discharge", eSpecialWeaponType.SW_DISCHARGE, 1, 5f, (go, level) =>
		{
			if (level == 0)
			{
				go.AddComponent<ParticleEmitter>().emit = false;
				go.AddComponent<ParticleRenderer>();
				WeaponDischarge discharge = go.AddComponent<WeaponDischarge>();
				discharge.linked_transform = go.transform.root;
				discharge.max_range = 150f;
				discharge.damage = 3f;
				return;
			}
			go.layer = PlayerLayer;
			WeaponDischarge2 bolts = go.AddComponent<WeaponDischarge2>();
			bolts.lightning_template = Go("DischargeBolt", go);
			bolts.target_enemy_type = eActiveEnemyType.AET_ENEMY_ALL;
			bolts.max_range = 150f;
			bolts.damage = 3f;
			bolts.damage_delay = 0.5f;
		});

		PlayerSpecialWeaponLightning lightning = Active<PlayerSpecialWeaponLightning>(weaponsRoot, "Lightning", eSpecialWeaponType.SW_LIGHTING, -1, 2, 0f);
		lightning.special_weapon_lighting = Go("LightningBolt", lightning.gameObject, false).AddComponent<ParticleEmitter>();
		lightning.lighting_sound = lightning.gameObject.AddComponent<AudioSource>();

		PlayerSpecialWeaponRockets rockets = Active<PlayerSpecialWeaponRockets>(weaponsRoot, "Rockets", eSpecialWeaponType.SW_ROCKETS, -1, 2, 0f);
		weapons salvo = rockets.special_weapon_rockets = Gun(rockets.gameObject, "RocketSalvo", BulletPrefab("player_rocket", 80f, 5f), 1f);
		salvo.spread_cnt = 5;
		salvo.spread_angle = 40f;
		salvo.spread_rot_time = 0.4f;
		salvo.gameObject.SetActive(false);

		// Flames are particles that burn the enemies they reach.
		PlayerSpecialWeaponFlamethrower flamethrower = Active<PlayerSpecialWeaponFlamethrower>(weaponsRoot, "Flamethrower", eSpecialWeaponType.SW_FLAMETHROWER, 0, 0, 4f);
		flamethrower.ammo = eSpecialWeaponType.SW_FLAMETHROWER;
		ParticleEmitter flames = Go("Flames", flamethrower.gameObject, false).AddComponent<ParticleEmitter>();
		flames.localVelocity = new Vector3(0f, 0f, 100f);
		flames.minEnergy = flames.maxEnergy = 0.8f;
		WorldParticleCollider burn = flames.gameObject.AddComponent<WorldParticleCollider>();
		burn.sendCollisionMessage = true;
		burn.collidesWith = 1 << EnemyLayer;
		flames.gameObject.AddComponent<particle_damage_SwFlamethrower>().damage = 0.5f;
		flamethrower.flame_particle_emitters = new ParticleEmitter[] { flames };

		// The super cannon sends its R-type pod ahead, firing, and calls it back.
		PlayerSpecialWeaponGeneric superCannon = Generic(weaponsRoot, "SuperCannon", eSpecialWeaponType.SW_SUPER_CANNON, 0, 8f, (go, _) =>
		{
			WeaponRType pod = go.AddComponent<WeaponRType>();
			pod.linked_transform = go.transform.root;
			pod.attack_time = 4f;
			pod.attached_weapons = Gun(go, "PodGunAttached", shot, 0.2f).gameObject;
			pod.detached_weapons = Gun(go, "PodGunDetached", shot, 0.1f).gameObject;
		});
		superCannon.ammo = eSpecialWeaponType.SW_SUPER_CANNON;
		superCannon.upgrade = 0;

		PlayerSpecialWeaponTailGunner tailGunner = Active<PlayerSpecialWeaponTailGunner>(weaponsRoot, "TailGunnerWeapon", eSpecialWeaponType.SW_TAIL_GUNNER, 0, 0, 0f);
		tailGunner.ammo = eSpecialWeaponType.SW_TAIL_GUNNER;
		tailGunner.weapon_time = 5f;
		tailGunner.special_weapon_gos = new GameObject[] { Go("TailGunnerSight", tailGunner.gameObject, false) };

		// The sphere's fireballs burn what they touch, ahead of the plane and, with the side planes,
		// behind it.
		PlayerSpecialWeaponSphere sphere = Passive<PlayerSpecialWeaponSphere>(weaponsRoot, "Sphere", eSpecialWeaponType.SW_SPHERE, 0);
		sphere.special_weapon_gos = new GameObject[] { Fireball(sphere.gameObject, "Fireball_0", 15f), Fireball(sphere.gameObject, "Fireball_1", -15f) };

		// The trail lays mines where the plane has flown.
		PlayerSpecialWeaponTrail trail = Passive<PlayerSpecialWeaponTrail>(weaponsRoot, "Trail", eSpecialWeaponType.SW_TRAIL, 0);
		GameObject mines = Go("TrailMines", trail.gameObject, false);
		WeaponMines dropper = mines.AddComponent<WeaponMines>();
		dropper.cannon_transform = mines.transform;
		dropper.mine_bullet_mng = mines.AddComponent<BulletsManager>();
		dropper.mine_bullet_mng.bullet_prefab = BulletPrefab("player_mine", 0f, 5f);
		dropper.mine_bullet_mng.bullet_prefab.explosion_timer = 5f;
		trail.special_weapon_gos = new GameObject[] { mines };

		// The chain's links follow the plane's path, their guns firing in turn.
		PlayerSpecialWeaponChain chain = Passive<PlayerSpecialWeaponChain>(weaponsRoot, "Chain", eSpecialWeaponType.SW_CHAIN, 0);
		GameObject links = Go("ChainLinks", chain.gameObject, false);
		WeaponChain weaponChain = links.AddComponent<WeaponChain>();
		weaponChain.linked_transform = links.transform.root;
		weaponChain.shooting = true;
		weaponChain.chain_childs = Enumerable.Range(0, 4).Select(i => Gun(links, "ChainLink_" + i, shot, 0.4f).transform).ToArray();
		chain.special_weapon_gos = new GameObject[] { links };

		// The extra-life slot: its level is the spare lives less one.
		Passive<PlayerSpecialWeaponLife>(weaponsRoot, "Life", eSpecialWeaponType.SW_LIFE, 2);

		// The side planes take their levels from the left one's gun (none of their own); the right one
		// flies unarmed.
		PlayerSpecialWeaponSidePlanes sidePlanes = Weapon<PlayerSpecialWeaponSidePlanes>(weaponsRoot, "SidePlanes", eSpecialWeaponType.SW_SIDE_PLANES, eWeaponSlotType.WST_SIDE_PLANES, -1, -1);
		sidePlanes.exclusive = false;
		sidePlanes.side_plane_left = Child<SidePlane>(sidePlanes.gameObject, "SidePlaneLeft");
		sidePlanes.side_plane_right = Child<SidePlane>(sidePlanes.gameObject, "SidePlaneRight");
		PlayerSpecialWeaponGeneric sideGun = Weapon<PlayerSpecialWeaponGeneric>(sidePlanes.side_plane_left.gameObject, "SidePlaneGun", eSpecialWeaponType.SW_NONE, eWeaponSlotType.WST_ACTIVE, -1, 1);
		foreach (PlayerWeaponUpgradeInfo info in sideGun.upgrade_info)
			info.weapon_gos = new GameObject[] { ArmedGun(sideGun.gameObject, info.name + "_Gun", shot, 0.3f) };
		sidePlanes.side_plane_left.weapon_1 = sideGun;

		foreach (PlayerPlaneModel model in controller.plane_models_list)
		{
			model.weapons_pasive = new PlayerSpecialWeapon[2];
			model.side_planes = new PlayerSpecialWeaponSidePlanes[] { sidePlanes };
		}
		PlayerInventory inventory = controller.GetComponent<PlayerInventory>();
		inventory.ammo_info_list = inventory.ammo_info_list.Concat(new[] { eSpecialWeaponType.SW_FLAMETHROWER, eSpecialWeaponType.SW_SUPER_CANNON, eSpecialWeaponType.SW_TAIL_GUNNER }
			.Select(type => new AmmoInfo { weapon_type = type, ammo = 0, max_ammo = 5 })).ToArray();
	}

	// An active weapon, fired by its slot's key or HUD button; a bought one goes to the empty slot.
	static T Active<T>(GameObject parent, string name, eSpecialWeaponType type, int upgrade, int maxUpgrade, float time) where T : PlayerSpecialWeapon
	{
		T weapon = Weapon<T>(parent, name, type, eWeaponSlotType.WST_ACTIVE, upgrade, maxUpgrade);
		weapon.input_type = eWeaponSlotInput.WSI_WEAPON_3;
		weapon.attack_time = time;
		return weapon;
	}

	// A passive weapon, on from the start while it is equipped; it leaves the active ones free.
	static T Passive<T>(GameObject parent, string name, eSpecialWeaponType type, int maxUpgrade) where T : PlayerSpecialWeapon
	{
		T weapon = Weapon<T>(parent, name, type, eWeaponSlotType.WST_PASIVE, -1, maxUpgrade);
		weapon.exclusive = false;
		return weapon;
	}

	// A weapon that holds its upgrade level's object on for its time, each level's object made by
	// _level; unbought until the shop sells it (ammo weapons are owned, their ammo bought).
	static PlayerSpecialWeaponGeneric Generic(GameObject parent, string name, eSpecialWeaponType type, int maxUpgrade, float time, Action<GameObject, int> _level)
	{
		PlayerSpecialWeaponGeneric weapon = Active<PlayerSpecialWeaponGeneric>(parent, name, type, -1, maxUpgrade, time);
		for (int i = 0; i <= maxUpgrade; i++)
		{
			GameObject go = Go(name + "Level_" + i, weapon.gameObject, false);
			_level(go, i);
			weapon.upgrade_info[i].weapon_gos = new GameObject[] { go };
		}
		return weapon;
	}

	// A gun that fires while its object is on (off until its weapon holds it on).
	static GameObject ArmedGun(GameObject parent, string name, bullet shot, float interval)
	{
		weapons gun = Gun(parent, name, shot, interval);
		gun.shooting = true;
		gun.gameObject.SetActive(false);
		return gun.gameObject;
	}

	static GameObject Beam(GameObject parent, string name, float damage)
	{
		GameObject go = Go(name, parent, false);
		go.AddComponent<LineRenderer>();
		go.AddComponent<WeaponLaser>().damage = damage;
		return go;
	}

	static GameObject Fireball(GameObject parent, string name, float z)
	{
		GameObject go = Go(name, parent, false);
		go.transform.localPosition = new Vector3(0f, 0f, z);
		go.AddComponent<BoxCollider>().size = new Vector3(8f, 8f, 8f);
		go.collider.isTrigger = true;
		go.AddComponent<Rigidbody>().isKinematic = true;
		PlayerFireballDamage burn = go.AddComponent<PlayerFireballDamage>();
		burn.damage = 5f;
		burn.layer_mask = 1 << EnemyLayer;
		return go;
	}

	// The shop's entries for these weapons, the tabs of the passive weapons and the side planes, and
	// their slots.
	static void ShopWeapons(GameObject shopPage, GuiShop shop)
	{
		Button(shopPage, "PassiveWeaponTab", shop, "OnWeaponTabPasiveClicked");
		Button(shopPage, "SidePlanesTab", shop, "OnWeaponTabSidePlanesClicked");
		for (int i = 0; i < 2; i++)
			WeaponSlot(shopPage, "Slot_Passive_" + i, eWeaponSlotType.WST_PASIVE, i, shop);
		WeaponSlot(shopPage, "Slot_SidePlanes", eWeaponSlotType.WST_SIDE_PLANES, 0, shop);
		foreach (eSpecialWeaponType type in ShopActive.Concat(ShopPassive).Append(eSpecialWeaponType.SW_SIDE_PLANES))
		{
			string name = "ShopWeapon_" + type.ToString().Substring(3);
			GuiShopWeapon weapon = Child<GuiShopWeapon>(shopPage, name);
			weapon.gameObject.AddComponent<UIToggle>().group = 12;
			weapon.weapon_type = type;
			weapon.weapon_slot_type = ShopActive.Contains(type) ? eWeaponSlotType.WST_ACTIVE : ShopPassive.Contains(type) ? eWeaponSlotType.WST_PASIVE : eWeaponSlotType.WST_SIDE_PLANES;
			weapon.name_label = Child<UILabel>(weapon.gameObject, name + "_Name");
			weapon.upgrade_label = Child<UILabel>(weapon.gameObject, name + "_Upgrade");
			weapon.weapon_sprite = Child<UISprite>(weapon.gameObject, name + "_Sprite");
			weapon.equipped_mark = Go(name + "_Equipped", weapon.gameObject);
		}
	}

	// The tail gunner's seat, off until the tail gunner weapon or an EventTailGunner starts it behind
	// its screen fade; its gun fires backwards from the plane.
	static void TailGunner()
	{
		TailGunnerController seat = Go("TailGunner").AddComponent<TailGunnerController>();
		seat.screen_fade = Go("TailGunnerFade").AddComponent<EventScreenFade>();
		ParticleEmitter gun = Go("TailGun", seat.gameObject).AddComponent<ParticleEmitter>();
		gun.localVelocity = new Vector3(0f, 0f, -150f);
		gun.minEnergy = gun.maxEnergy = 1f;
		gun.minEmission = gun.maxEmission = 10f;
		particle_damage_raycast shots = gun.gameObject.AddComponent<particle_damage_raycast>();
		shots.damage = 1f;
		shots.collides_with = 1 << EnemyLayer;
	}
}
