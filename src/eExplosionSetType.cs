/// <summary>
/// The only value is 0.
/// </summary>
public enum eExplosionSetType
{
	EXPLOSION_SET_NONE
}
