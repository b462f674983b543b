// PlayerPlaneModel.HandleInput asks for the key of active slot i as (eWeaponSlotInput)(i - 1), so
// the slot keys come first, from 0.
public enum eWeaponSlotInput
{
	WSI_WEAPON_1,
	WSI_WEAPON_2,
	WSI_WEAPON_3,
	WSI_WEAPON_1_2,
	WSI_NONE
}
