/// <summary>
/// FDT_DAMAGE is 0, the value an unset field holds.
/// </summary>
public enum FallingDamageType
{
	FDT_DAMAGE,
	FDT_DESTROY,
	FDT_GROUND_EXPLOSION
}
