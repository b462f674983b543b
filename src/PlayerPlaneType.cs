// One value a plane, as the RT_PLANE_* rewards that unlock them. The names are localization keys
// and part of prefs keys, and MissionPartData parses them from game data.
public enum PlayerPlaneType
{
	PPT_NONE,
	PPT_CORSAIR,
	PPT_YAK,
	PPT_SPITFIRE,
	PPT_B17,
	PPT_MUSTANG,
	PPT_P38,
	PPT_P40_TIGER_SHARK
}
