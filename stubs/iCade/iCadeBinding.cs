// Stand-in for iCadeBinding, the iCade game-pad plug-in. No pad is attached here: updateState reads
// no presses, and no button or joystick direction is ever down.
public static partial class iCadeBinding
{
	public static void setActive(bool active) { }

	public static void ClearState() { }

	public static void updateState() { }

	public static bool IsDownAnyButton() { return false; }
	public static bool IsDownJoystickUp() { return false; }
	public static bool IsDownJoystickDown() { return false; }
	public static bool IsDownJoystickLeft() { return false; }
	public static bool IsDownJoystickRight() { return false; }
	public static bool IsDownButtonA() { return false; }
	public static bool IsDownButtonB() { return false; }
	public static bool IsDownButtonG() { return false; }
	public static bool IsDownButtonH() { return false; }
}
