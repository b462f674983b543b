/*
 * Copies the active plane's icon sprite name from the shop's plane_icons table into its own
 * sprite, then moves itself to the selected mission item's position.
 */
using UnityEngine;

[System.Serializable]
public class GuiShopPlaneIcon : MonoBehaviour
{
	public UISprite plane_sprite;

	public GuiShopPlaneIcon()
	{
	}

	public virtual void UpdateGui()
	{
		UISprite sprite =  GuiShop.GetInstance().FindPlaneIconSprite(player_controller.s_instance.GetActivePlaneModel().plane_type);

		if (sprite) {
			if (plane_sprite)
				plane_sprite.spriteName = sprite.spriteName;
		}

		GuiMissionItem selected = GuiMainMenu.s_instance.GetSelectedMisionItem();
		if (selected)
			transform.position = selected.transform.position;
	}

	public virtual void Main()
	{
	}

}
