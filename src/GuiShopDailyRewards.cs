/*
 * A daily-reward page that selects the item whose offset from BIT_DAILY_REWARD_1 equals the
 * player's reward day, and tints the icons by that offset. For example, with day 2, offsets 0 and
 * 1 get color_days_passed, offset 2 gets color_today and later offsets stay white.
 */
using UnityEngine;
using VelvoNia.Objects;

[System.Serializable]
public class GuiShopDailyRewards : GuiShopGeneric
{
	public Color color_today = new Color(0, 1, 0, 1);
	public Color color_days_passed = new Color(0, 0.75f, 0, 1);

	public override void PrepareItems()
	{
		m_selected_item = null;
		
		if (m_items != null && m_items.Length > 0) {
			for (int i = 0; i < m_items.Length; ++i) {
				int _ix = ((int)m_items[i].billing_item_type) - (int)BillingItemType.BIT_DAILY_REWARD_1;
				if (_ix == PlayerInventory.s_daily_reward_day)
					m_selected_item = m_items[i];

				UISprite _icon = (UISprite)m_items[i].GetComponent(typeof(UISprite));
				if (_icon) {
					_icon.color = (_ix < PlayerInventory.s_daily_reward_day) ? color_days_passed : ((_ix == PlayerInventory.s_daily_reward_day) ? color_today : Color.white);
				}
			}
		}
	}
	
	/// <summary>
	/// Claims the selected reward if buying is allowed, then always leaves through the special back
	/// page.
	/// </summary>
	public override void OnNextButtonClick()
	{
		if (m_buy_enabled) {
			if (m_selected_item)
				m_selected_item.BuyItem();
		}
		
		GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_SPECIAL_BACK);
	}

	public GuiShopDailyRewards()
	{
	}
	
}
