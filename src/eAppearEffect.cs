/// <summary>
/// The only value is 0.
/// </summary>
public enum eAppearEffect
{
	AE_NONE
}
