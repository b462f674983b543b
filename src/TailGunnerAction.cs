/// <summary>
/// TG_START is 0, the value an unset field holds.
/// </summary>
public enum TailGunnerAction
{
	TG_START,
	TG_STOP
}
