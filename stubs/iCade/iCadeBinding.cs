// Stand-in for iCadeBinding, the iCade game-pad plug-in. No pad is attached here: nothing is ever
// down unless a test presses a button with iCadeBinding.Press. As with the plug-in, updateState
// reads the presses since the last update while the binding is active (setActive), and the
// IsDown* calls answer from that update; ClearState forgets them.
public enum iCadeButton
{
	JoystickUp = 1,
	JoystickDown = 2,
	JoystickLeft = 4,
	JoystickRight = 8,
	ButtonA = 16,
	ButtonB = 32,
	ButtonG = 64,
	ButtonH = 128
}

public static partial class iCadeBinding
{
	private const int k_buttons = (int)(iCadeButton.ButtonA | iCadeButton.ButtonB | iCadeButton.ButtonG | iCadeButton.ButtonH);

	private static bool s_active;
	private static int s_pressed;
	private static int s_down;

	// A press on the pad; called by a test only.
	public static void Press(iCadeButton button) { s_pressed |= (int)button; }

	public static void setActive(bool active) { s_active = active; }

	public static void ClearState() { s_pressed = s_down = 0; }

	public static void updateState()
	{
		s_down = s_active ? s_pressed : 0;
		s_pressed = 0;
	}

	private static bool IsDown(iCadeButton button) { return (s_down & (int)button) != 0; }

	public static bool IsDownAnyButton() { return (s_down & k_buttons) != 0; }
	public static bool IsDownJoystickUp() { return IsDown(iCadeButton.JoystickUp); }
	public static bool IsDownJoystickDown() { return IsDown(iCadeButton.JoystickDown); }
	public static bool IsDownJoystickLeft() { return IsDown(iCadeButton.JoystickLeft); }
	public static bool IsDownJoystickRight() { return IsDown(iCadeButton.JoystickRight); }
	public static bool IsDownButtonA() { return IsDown(iCadeButton.ButtonA); }
	public static bool IsDownButtonB() { return IsDown(iCadeButton.ButtonB); }
	public static bool IsDownButtonG() { return IsDown(iCadeButton.ButtonG); }
	public static bool IsDownButtonH() { return IsDown(iCadeButton.ButtonH); }
}
