// globals.s_game_mode holds these as an int: 0 is arcade and 1 survival (IsArcade, IsSurvival,
// s_game_mode_sufix).
public enum eGameMode
{
	GM_ARCADE = 0,
	GM_SURVIVE = 1,
	GM_REAL_AIR = 2,
	GM_ACE = 3
}
