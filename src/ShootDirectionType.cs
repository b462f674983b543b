/// <summary>
/// The only value is 0.
/// </summary>
public enum ShootDirectionType
{
	WEAPON_DEFINED
}
