using UnityEngine;

/// <summary>
/// The keys and pad buttons that fire the special weapon slots: 1, 2 and 3 (or the pad's B, G
/// and H buttons) for the three slots, Tab (or pad button 3) to switch the main gun.
/// </summary>
public class InputMy
{
	public static bool GetSpecialWeaponKey(eWeaponSlotInput _slot_input)
	{
		switch (_slot_input)
		{
		case eWeaponSlotInput.WSI_WEAPON_1:
			return Input.GetKeyDown(KeyCode.Alpha1) || iCadeBinding.IsDownButtonB();
		case eWeaponSlotInput.WSI_WEAPON_2:
			return Input.GetKeyDown(KeyCode.Alpha2) || iCadeBinding.IsDownButtonG();
		case eWeaponSlotInput.WSI_WEAPON_3:
			return Input.GetKeyDown(KeyCode.Alpha3) || iCadeBinding.IsDownButtonH();
		case eWeaponSlotInput.WSI_WEAPON_1_2:
			return Input.GetKeyDown(KeyCode.Tab) || Input.GetKeyDown(KeyCode.JoystickButton3);
		}
		return false;
	}

	// Forgets the pad presses not yet read, so a press made for a menu fires nothing afterwards.
	public static void ClearState()
	{
		iCadeBinding.ClearState();
	}
}
