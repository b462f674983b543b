// globals.s_difficulty % 3 (GetDifficultyModulo, s_difficulty_suffix).
public enum eDifficulty
{
	EASY = 0,
	MEDIUM = 1,
	HARD = 2
}
