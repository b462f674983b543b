/*
 * Pairs a player plane type with the UI sprite that shows it in the shop.
 */
using UnityEngine;

[System.Serializable]
public class GuiShopPlaneIconData
{
  public PlayerPlaneType plane_type = PlayerPlaneType.PPT_NONE;
  public UISprite sprite;
}
