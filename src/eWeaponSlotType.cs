// Indexes GuiShop's slot data (9 entries); the names are part of PlayerPlaneModel's prefs keys.
public enum eWeaponSlotType
{
	WST_MAIN,
	WST_ACTIVE,
	WST_PASIVE,
	WST_SIDE_PLANES
}
