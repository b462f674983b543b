/// <summary>
/// ApplyQuality falls back from iPad3 through iPad2, iPhone4S, iPhone4 and iPad5Air, then to
/// PC_Mac.
/// </summary>
public enum QualityPlatform
{
	PC_Mac,
	iPhone4,
	iPhone4S,
	iPad2,
	iPad3,
	iPad5Air
}
