/// <summary>
/// DPT_NONE is 0, the value an unset field holds.
/// </summary>
public enum DamageProjectionType
{
	DPT_NONE,
	DPT_DAMAGE,
	DPT_GRAPHICS
}
