// Stored as an int (LastPlayedMissionPart); the names are part of the score prefs keys
// (MissionPartData.GetMissionPartId).
public enum MissionId
{
	NONE,
	BERLIN_1,
	BERLIN_2,
	BERLIN_3,
	BERLIN_4,
	ALPS_1,
	ALPS_2,
	NORMANDY_1,
	NORMANDY_2,
	JAPAN_1,
	SURVIVAL_JAPAN_1
}
