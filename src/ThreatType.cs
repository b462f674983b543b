// Indexes the kill counters of Stats (stats_killed), as GuiPlayerInfo's star count does.
public enum ThreatType
{
	THR_STAR_1
}
