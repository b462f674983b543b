/// <summary>
/// The only value is 0.
/// </summary>
public enum eShopMenu
{
	SM_MAIN
}
