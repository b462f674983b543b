// The name is the item id GuiShop.AddPurchasedCoins matches.
public enum PurchasableItemId
{
	coins_1
}
