/*
 * Shows one coin pack with its coin amount and a two-decimal price, and starts its purchase.
 * OnBuyCoins locks the button and shows a dimmed modal. Coins are credited at once only in
 * buy-debug mode, through GuiShop.AddPurchasedCoins with the enum name as the item id.
 */
using UnityEngine;
using VelvoNia.Objects;

[System.Serializable]
public class GuiShopCoins : MonoBehaviour
{
	public PurchasableItemId item_id = PurchasableItemId.coins_1;
	public int coins;
	public float price;
	public UILabel coins_label;
	public GameObject buy_button_root;
	public UILabel price_label;

	private bool m_buy_enabled;

	public GuiShopCoins()
	{
	}


	public virtual void UpdateGui()
	{
		string _coins = "+ " + coins;
		if (coins_label)
			coins_label.text = _coins;
		if(price_label) price_label.text = "$ " + price.ToString("f2");

		// Each refresh re-enables buying, which undoes the lock set by OnBuyCoins.
		m_buy_enabled = true;
		BuyButtonActivate(m_buy_enabled);
	}

	public virtual void BuyButtonActivate(bool _activate)
	{
		if(buy_button_root)
				buy_button_root.SetActive(_activate);
	}

	public virtual void OnDowngradeItemDEBUG()
	{
	}

	public virtual void OnBuyCoins()
	{
		if ( ! m_buy_enabled)
			return;

		Debug.Log("Buy Coins " + coins);

		m_buy_enabled = false;
		BuyButtonActivate(m_buy_enabled);

		GuiMessageBox.ShowModalDimed();

		if (globals.s_buy_debug)
			GuiShop.AddPurchasedCoins(item_id.ToString(), coins.ToString());

	}

	public virtual void Main()
	{
	}

}
