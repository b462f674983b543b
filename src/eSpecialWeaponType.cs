// Each weapon owns bit (value & 63) of PlayerSpecialWeapon's masks, so the values stay distinct
// below 64; SW_FLAG_TIMEWARP (0x1), SW_FLAG_SHIELD (0x8) and SW_FLAG_TAIL_GUNNER (0x1000000) fix
// three of them. The names are part of the upgrade prefs keys, and the values are stored as ints
// (PlayerPlaneModel), where 666 stands for a missing entry and must not be SW_NONE. The rockets,
// chain, trail, side planes and life weapons take the values after the cannons.
public enum eSpecialWeaponType
{
	SW_NONE = -1,
	SW_TIMEWARP = 0,
	SW_BOMB = 1,
	SW_LIGHTING = 2,
	SW_SHIELD = 3,
	SW_SPHERE = 4,
	SW_FLAMETHROWER = 5,
	SW_FREEZER = 6,
	SW_LASER = 7,
	SW_LASER_ARC = 8,
	SW_LASER_MULTI = 9,
	SW_DISCHARGE = 10,
	SW_SUPER_CANNON = 11,
	SW_CANNON_CORSAIR = 12,
	SW_ROCKETS = 13,
	SW_CHAIN = 14,
	SW_TRAIL = 15,
	SW_SIDE_PLANES = 16,
	SW_LIFE = 17,
	SW_TAIL_GUNNER = 24
}
