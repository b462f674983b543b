// A HUD button layout: GuiSettings.s_buttons_layout, 0 to 5, the index into its
// buttons_layout_list. The files name no value.
public enum eButtonLayout
{
}
