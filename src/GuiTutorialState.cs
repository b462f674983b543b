// GuiTutorial.OnAdvanceTutorial steps through these in order.
public enum GuiTutorialState
{
	GTS_START,
	GTS_CLICK_PLANE_UPGRADE,
	GTS_SHOP_POPUP_1,
	GTS_SHOP_POPUP_2,
	GTS_SHOP_CLICK_CANON,
	GTS_SHOP_CLICK_WEAPON_UPGRADE,
	GTS_END
}
