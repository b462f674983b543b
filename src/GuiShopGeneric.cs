/*
 * Base class for radio-style shop pages. It collects its GuiShopGenericItem children, tracks one
 * selected item and mirrors that item's price, description and buyability into labels and the buy
 * and next buttons. Activation sets the default selection, refreshes, waits one frame and then
 * tells the selected item to switch its toggle on. Subclasses override PrepareItems and
 * OnNextButtonClick.
 */
using UnityEngine;
using VelvoNia.Objects;
using System.Collections;

/// <summary>
/// Manager for many GuiShopGenericItem items - radio buttons type only one selected at a time
/// </summary>
[System.Serializable]
public class GuiShopGeneric : MonoBehaviour
{
	public UILabel price_label;
	public UILabel description_label;
	public UIButton buy_button;
	public GameObject[] send_update_gui;

	protected bool m_buy_enabled;
	protected GuiShopGenericItem[] m_items;
	protected GuiShopGenericItem m_selected_item;

	public GuiShopGeneric()
	{
	}

	public virtual void Awake()
	{
		m_items = gameObject.GetComponentsInChildren<GuiShopGenericItem>(true);
	}
	
	public virtual void UpdateGui()
	{
		if (price_label)
			price_label.text = ! m_selected_item ? " " : m_selected_item.GetCurrencyName() + m_selected_item.GetPrice();

		if (description_label)
			description_label.text = ! m_selected_item ? " " : (Localization.Get(m_selected_item.GetDescription()) + " x" + m_selected_item.GetFirstRewardAmount());
		
		// Buying is allowed by default. Without the full game, RMB items are always blocked, and
		// gem items are blocked only when the item reports it cannot be bought.
		m_buy_enabled = false;

		m_buy_enabled = true;

		if (! Reward.HasFullGame() && m_selected_item) {
			if (m_selected_item.GetCurrencyType() == CurrencyType.CT_RMB)
				m_buy_enabled = false;
			else if (m_selected_item.GetCurrencyType() == CurrencyType.CT_GEMS && ! m_selected_item.CanBuy())
				m_buy_enabled = false;
		}

		for (int i = 0; i < m_items.Length; ++i) {
			m_items[i].UpdateGui();
		}

		if (send_update_gui != null) {
			for (int i = 0; i < send_update_gui.Length; ++i) {
				send_update_gui[i].SendMessage("UpdateGui", null, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		BuyButtonActivate(m_buy_enabled);
	}

	/// <summary>
	/// The buttons are changed only while this object is the active menu page, so a hidden page
	/// cannot alter the shared next button.
	/// </summary>
	public virtual void BuyButtonActivate(bool _activate)
	{
		GuiMenuPage _page = GuiMainMenu.GetActiveMenuPage();
		if (_page && _page.gameObject == gameObject) {
			if(GuiMainMenu.s_instance) GuiMainMenu.s_instance.EnableNextButton(_activate);
			if(buy_button) buy_button.isEnabled = _activate;
		}
	}

	public virtual void OnSelectItem(GuiShopGenericItem _item)
	{
		m_selected_item = _item;
		UpdateGui();
	}

	public virtual void PrepareItems()
	{
		// set default selection

		m_selected_item = m_items != null && m_items.Length > 0 ? m_items[0] : null;
	}

	public virtual IEnumerator OnMenuPageActivated()
	{
		PrepareItems();
		UpdateGui();
		yield return null;

		if(m_selected_item)
			m_selected_item.gameObject.SendMessage("OnToggleSetTrue", null, SendMessageOptions.DontRequireReceiver);

		BuyButtonActivate(m_buy_enabled);
	}

	public virtual void OnNextButtonClick()
	{
		OnBuyItem();
	}

	/// <summary>
	/// Does nothing unless the last refresh allowed buying and an item is selected. It refreshes
	/// afterwards to show the new state.
	/// </summary>
	public virtual void OnBuyItem()
	{
		if ( ! m_buy_enabled)
			return;
		
		if ( ! m_selected_item)
			return;

		m_selected_item.BuyItem();
		UpdateGui();
	}

	public virtual void Main()
	{
	}

}
