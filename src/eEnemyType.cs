// Indexes the kill counters of Stats (stats_killed).
public enum eEnemyType
{
	NONE,
	AIRSHIP,
	FORMATION
}
