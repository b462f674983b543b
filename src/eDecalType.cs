/// <summary>
/// The only value is 0.
/// </summary>
public enum eDecalType
{
	DECAL_NORMAL
}
