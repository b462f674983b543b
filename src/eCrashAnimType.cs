/// <summary>
/// Values 0 to 2 in declaration order; serialized fields store the number.
/// </summary>
public enum eCrashAnimType
{
	CAT_U_TURN,
	CAT_LEFT,
	CAT_RIGHT
}
