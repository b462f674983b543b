/*
 * A shop page whose prices come from loaded game data. PrepareItems disables buying and shows a
 * waiting panel, and Update polls until loading finishes. It then makes one pass that writes each
 * item's Price value into its BillingSystem entry and logs ids with no data. Finally it re-enables
 * the buy and next buttons, refreshes and hides the panel.
 */
using UnityEngine;
using VelvoNia.Objects;

[System.Serializable]
public class GuiShopEventPoints : GuiShopGeneric
{
	public UIPanel waitingPanel;
	
	/// <summary>
	/// Reset by PrepareItems, so the price pass runs again each time the page is prepared.
	/// </summary>
	private bool items_prepared;

	public override void PrepareItems()
	{
		items_prepared = false;
		m_selected_item = null;
		BuyButtonActivate(false);
		waitingPanel.gameObject.SetActive(true);
	}

	public virtual void Update()
	{
		if (!items_prepared)
		{
			bool _temp = VelvoNia.Objects.GameDataWrapper.LoadingFinished;

			if (_temp == true)
			{
				items_prepared = true;
				if (m_items != null && m_items.Length > 0) {
					for (int i = 0; i < m_items.Length; ++i) {
						// The game data item is looked up by the billing item type's enum name.
						string _gem_id = m_items[i].billing_item_type.ToString();
						GameDataItem _gameDataItem = VelvoNia.Objects.GameDataWrapper.GetItem(_gem_id);
						
						if (_gameDataItem != null)
						{
							int _gem_price = System.Convert.ToInt32(_gameDataItem.Values["Price"]);
							BillingSystem.GetItem(m_items[i].billing_item_type).price = _gem_price;
						}
						else
						{
							VelvoNia.Helpers.Logger.LogInfo(_gem_id + "  .......................................................");
						}
					}
				}
				
				BuyButtonActivate(true);
				
				if(GuiMainMenu.s_instance) GuiMainMenu.s_instance.EnableNextButton(true);
				UpdateGui();
				
				waitingPanel.gameObject.SetActive(false);
			}
		}
	}
	
	public override void OnNextButtonClick()
	{
		if (m_buy_enabled) {
			if (m_selected_item)
				m_selected_item.BuyItem();
		}
		
		GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_SPECIAL_BACK);
	}

	public GuiShopEventPoints()
	{
	}
	
}
