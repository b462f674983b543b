/// <summary>
/// Values 0 to 2 in declaration order; serialized fields store the number.
/// </summary>
public enum eCameraScreenType
{
	CST_Portrait,
	CST_WideMobile,
	CST_WideMac
}
