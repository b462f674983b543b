public enum TextID
{
	TEXT_NONE
}
