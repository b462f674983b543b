// Stored as an int (GuiSettings.m_controlls_type, "controlls_type"); the settings grid shows
// relative touch second and tilt third, swapping 1 and 2 back (GuiSettings).
public enum eControllsType
{
	UT_TOUCH = 0,
	UT_TILT = 1,
	UT_RELATIVE_TOUCH = 2,
	UT_JOYTOUCH = 3
}
