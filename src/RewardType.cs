// Reward keeps one persistent flag per value in 23 slots, with slot 11 for RT_FULL_GAME
// (Reward.FullGameUnlock). The names are prefs keys and are parsed from game data and from
// "condition-amount-NAME" strings with the "RT_" prefix.
public enum RewardType
{
	RT_NONE,
	RT_COINS,
	RT_GEMS,
	RT_XP,
	RT_ENERGY,
	RT_ENERGY_MAX,
	RT_PLANE_CORSAIR,
	RT_PLANE_YAK,
	RT_PLANE_SPITFIRE,
	RT_PLANE_B17,
	RT_PLANE_MUSTANG,
	RT_FULL_GAME = 11,
	RT_PLANE_P38,
	RT_PLANE_P40_TIGER_SHARK,
	RT_AMMO_SUPER_CANNON,
	RT_AMMO_TAIL_GUNNER,
	RT_AMMO_SHIELD,
	RT_AMMO_TIMEWARP,
	RT_PLANE_REAL_MODEL_1,
	RT_PLANE_REAL_MODEL_2,
	RT_PLANE_REAL_MODEL_3
}
