/*
 * Shop item component holding price, currency, rewards and per-carrier product ids. Buy checks
 * CanBuy, then deducts the price, claims the rewards and logs analytics for the first reward. When
 * the player cannot pay, it opens the not-enough page for the currency. Carriers read the id
 * fields when starting a real-money purchase.
 */
using System;
using UnityEngine;

[Serializable]
public class BillingItem : MonoBehaviour
{
	public BillingItemType item_type;

	public RewardsPackage rewards;

	public CurrencyType currency_type;

	public int price;

	public string description;

	public bool one_time;

	public string china_mobile_mm_id;

	public string china_mobile_mm_baidu_id;

	public string china_mobile_g_plus_id;

	public string china_telecom_id;

	public string china_3_net_telecom_id;

	public string china_unicom_id;

	public string redeem_code_id;

	public BillingItem()
	{
		item_type = BillingItemType.BIT_NONE;
		rewards = new RewardsPackage();
		currency_type = CurrencyType.CT_NONE;
		description = string.Empty;
	}

	public virtual bool CanBuy()
	{
		// RMB items always pass; other currencies need a balance of at least price.
		return currency_type == CurrencyType.CT_RMB ? true : price <= PlayerInventory.GetCurrency(currency_type);
	}

	public virtual void Buy()
	{
		if (CanBuy())
		{
			PlayerInventory.AddCurrency(currency_type, -price);
			rewards.ClaimRewardsPackage();
			if (currency_type == CurrencyType.CT_GEMS)
			{
				Analytics.OnBuyItemForGems(item_type.ToString(), GetFirstRewardAmount(), GetFirstRewardType().ToString(), price);
			}
			else
			{
				Analytics.OnBuyItem(item_type.ToString(), GetFirstRewardAmount(), GetFirstRewardType().ToString(), price, currency_type.ToString());
			}
		}
		else if (currency_type == CurrencyType.CT_GEMS)
		{
			// The not-enough-gems page opens only when Reward.HasFullGame() is true; otherwise
			// nothing happens.
			if (Reward.HasFullGame())
			{
				GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_SHOP_NOT_ENOUGH_GEMS);
			}
		}
		else if (currency_type == CurrencyType.CT_COINS)
		{
			GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_SHOP_NOT_ENOUGH_COINS);
		}
		else if (currency_type == CurrencyType.CT_EVENT_POINTS)
		{
			GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_SHOP_EVENT_POINTS_NOT_ENOUGH_POINTS);
		}
	}

	/// <summary>
	/// Returns 0 here, and RT_NONE in GetFirstRewardType, when there is no rewards package or its
	/// list is empty.
	/// </summary>
	public virtual int GetFirstRewardAmount()
	{
		return rewards == null || rewards.rewards_list == null || rewards.rewards_list.Length == 0 ? 0 : rewards.rewards_list[0].reward;
	}

	public virtual RewardType GetFirstRewardType()
	{
		return rewards == null || rewards.rewards_list == null || rewards.rewards_list.Length == 0 ? RewardType.RT_NONE : rewards.rewards_list[0].reward_type;
	}

	public virtual string GetCarrierId()
	{
		return null;
	}

	public virtual string GetDescription()
	{
		return description;
	}

	public virtual string GetCurrencyName()
	{
		return currency_type != CurrencyType.CT_RMB ? string.Empty : "RMB";
	}

	public virtual bool RedeemCodeIdEquals(string _compare_redeem_code_id)
	{
		// False when either id is null or empty; otherwise the ids are compared ignoring case.
		return !string.IsNullOrEmpty(redeem_code_id) && !string.IsNullOrEmpty(_compare_redeem_code_id) && string.Equals(redeem_code_id, _compare_redeem_code_id, StringComparison.OrdinalIgnoreCase);
	}
}
