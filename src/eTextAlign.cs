/// <summary>
/// ShadowTextSmall defaults to TA_CENTER; the other shadow text helpers default to TA_LEFT.
/// </summary>
public enum eTextAlign
{
	TA_LEFT,
	TA_CENTER,
	TA_RIGHT
}
