/*
 * One selectable shop entry bound to a BillingItemType. Each getter looks the item up in
 * BillingSystem on every call and falls back to 0, a blank string or CT_NONE when the lookup
 * fails. Awake binds the item's rewards to child GuiRewardItem widgets. UpdateGui redraws the
 * price, first reward amount, check mark and rewards, and OnClick reports the selection to the
 * parent GuiShopGeneric.
 */
using UnityEngine;

[System.Serializable]
public class GuiShopGenericItem : MonoBehaviour
{
	// data
	public BillingItemType billing_item_type = BillingItemType.BIT_NONE;

	// gui components
	public UILabel reward_amount_label;
	public UILabel price_label;
	public UISprite check_mark;

	private bool m_buy_enabled;
	private bool m_checked;
	private GuiRewardItem[] m_rewards;

	public virtual void Awake()
	{
		// Without the include-inactive flag, only active child widgets are collected.
		m_rewards = this.GetComponentsInChildren<GuiRewardItem>();

		BillingItem _billing_item = BillingSystem.GetItem(billing_item_type);
		if (m_rewards != null && _billing_item && _billing_item.rewards != null && _billing_item.rewards.rewards_list != null) {
			// Each reward goes to the first widget that claims it. A widget with a reward_type
			// matches by type; a widget with RT_NONE matches by the reward's index. For example,
			// reward index 1 binds to an earlier widget of the same type, otherwise to an RT_NONE
			// widget with reward_ix 1. One widget can receive several rewards.
			for (int _r_i = 0; _r_i < _billing_item.rewards.rewards_list.Length; ++_r_i) {
				Reward _reward = _billing_item.rewards.rewards_list[_r_i];
				for (int _gui_r_i = 0; _gui_r_i < m_rewards.Length; ++_gui_r_i) {
					if (m_rewards[_gui_r_i].reward_type != RewardType.RT_NONE) {
						if (m_rewards[_gui_r_i].reward_type == _reward.reward_type) {
							m_rewards[_gui_r_i].SetReward(_reward);
							break;
						}
					} else {
						if (m_rewards[_gui_r_i].reward_ix == _r_i) {
							m_rewards[_gui_r_i].SetReward(_reward);
							break;
						}
					}
				}
			}
		}
	}
	
	public virtual void UpdateGui()
	{
		if (price_label)
			price_label.text = GetCurrencyName() + GetPrice();

		if (reward_amount_label)
			reward_amount_label.text = GetFirstRewardAmount().ToString();

		if (check_mark)
			check_mark.gameObject.SetActive(m_checked);

		if (m_rewards != null) {
			for (int i = 0; i < m_rewards.Length; ++i) {
				m_rewards[i].UpdateGui();
			}
		}
	}

	public virtual void OnClick()
	{
		GuiShopGeneric _shop_generic = (GuiShopGeneric)this.gameObject.GetComponentInParent(typeof(GuiShopGeneric));
		if (_shop_generic)
			_shop_generic.OnSelectItem(this);
	}
	
	public virtual int GetPrice()
	{
		BillingItem _billing_item = BillingSystem.GetItem(billing_item_type);
		return ! _billing_item ? 0 : _billing_item.price;
	}
	
	/// <summary>
	/// Returns "RMB " only for RMB items and a single space otherwise; callers put it directly
	/// before the price.
	/// </summary>
	public virtual string GetCurrencyName()
	{
		BillingItem _billing_item = BillingSystem.GetItem(billing_item_type);
		return ! (_billing_item && _billing_item.currency_type == CurrencyType.CT_RMB) ? " " : "RMB ";
	}
	
	public virtual CurrencyType GetCurrencyType()
	{
		BillingItem _billing_item = BillingSystem.GetItem(billing_item_type);
		return ! _billing_item ? CurrencyType.CT_NONE : _billing_item.currency_type;
	}
	
	public virtual int GetFirstRewardAmount()
	{
		BillingItem _billing_item = BillingSystem.GetItem(billing_item_type);
		return ! _billing_item ? 0 : _billing_item.GetFirstRewardAmount();
	}
	
	public virtual string GetDescription()
	{
		BillingItem _billing_item = BillingSystem.GetItem(billing_item_type);
		return ! _billing_item ? " " : _billing_item.GetDescription();
	}

	/// <summary>
	/// False when the billing item lookup fails.
	/// </summary>
	public virtual bool CanBuy()
	{
		BillingItem _billing_item = BillingSystem.GetItem(billing_item_type);
		return _billing_item && _billing_item.CanBuy();
	}

	public virtual void BuyItem()
	{
		BillingSystem.BuyItem(billing_item_type);
	}

	/// <summary>
	/// Changing the check state immediately redraws the check mark.
	/// </summary>
	public virtual void SetChecked(bool _checked)
	{
		m_checked = _checked;
		UpdateGui();
	}

	public virtual void Main()
	{
	}

}
