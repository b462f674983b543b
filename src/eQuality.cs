// Stored as an int under "graphic_quality_new" (GuiSettings).
public enum eQuality
{
	QUALITY_LOW,
	QUALITY_NORMAL
}
