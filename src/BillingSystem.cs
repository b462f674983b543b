/*
 * A single persistent MonoBehaviour holds the purchasable items found under its GameObject and
 * routes each purchase either to an immediate in-game buy or to a carrier-driven flow that
 * finishes later. Awake keeps the first instance and initializes the carrier. Start waits for game
 * data, then either uploads the item definitions or overwrites them with the stored values. The
 * static entry points store an optional callback in a shared field and forward to the instance.
 * The On...Result handlers claim rewards for the pending s_billing_item, call and clear the
 * callback, and hide the dialog.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;
using VelvoNia.Objects;
using VelvoNia.Helpers;

[Serializable]
public class BillingSystem : MonoBehaviour {
	/// <summary>
	/// When true, Start writes the scene's item definitions to game data; when false, Start
	/// replaces them with the stored values.
	/// </summary>
	public bool				UploadData;

	/// <summary>
	/// Set by the first Awake; every static entry point does nothing while it is null.
	/// </summary>
	[NonSerialized]	public static BillingSystem s_instance;
	/// <summary>
	/// The item waiting for a carrier result; while it is set, new real-money and activation
	/// requests are dropped.
	/// </summary>
	[NonSerialized]	public static BillingItem s_billing_item;
    /// <summary>
    /// Shared by all request kinds, so starting a second request replaces the first caller's
    /// callback.
    /// </summary>
    [NonSerialized] public static Action<bool> on_buy_finished_cb;

    private BillingItem[] m_billing_items;

	public BillingSystem() {}

	public virtual void Awake () {
        if (s_instance)
			Destroy(gameObject);
		else {
			s_instance = this;
            DontDestroyOnLoad(gameObject);
			// The true argument includes inactive children, so disabled items are still in the
			// catalog.
			m_billing_items = gameObject.GetComponentsInChildren<BillingItem>(true);

			// Only the surviving instance reaches this, so the carrier is initialized once.
			BillingCarrierBase.GetInstance().InitializeApp();
        }
	}

    public virtual IEnumerator Start ()
    {
        // Checks once per frame until game data has loaded, so the read branch does not look up
        // items too early.
        while (!GameDataWrapper.LoadingFinished)
        {
            yield return null;
        }

        if (UploadData)
        {
            for (var i = 0; i < m_billing_items.Length; i++)
            {
                var item = new GameDataItem();
                // The key is the item type's name, which is the same key the read branch below
                // looks items up by.
                item.Key = m_billing_items[i].item_type.ToString();
                item.Values["Currency_Type"] = m_billing_items[i].currency_type.ToString();
                item.Values["Price"] = m_billing_items[i].price;
                item.Values["Description"] = m_billing_items[i].description;
                item.Values["Rewards"] = Reward.SerializeRewards(m_billing_items[i].rewards.rewards_list);
                GameDataWrapper.SaveItem("Shop_14_08_27", item);
            }
        }
        else
        {
            for (var i = 0; i < m_billing_items.Length; i++)
            {
                var item = GameDataWrapper.GetItem(m_billing_items[i].item_type.ToString());
                // An item with no stored entry keeps its inspector values, and its type name is
                // logged.
                if (item == null)
                {
                    VelvoNia.Helpers.Logger.LogInfo(m_billing_items[i].item_type.ToString() + " ... item is null");
                    continue;
                }

                m_billing_items[i].currency_type = LanvoraJSON.parseEnum<CurrencyType>(Convert.ToString(item.Values["Currency_Type"]));
                m_billing_items[i].price = Convert.ToInt32(item.Values["Price"]);
                m_billing_items[i].description = Convert.ToString(item.Values["Description"]);
                var rewards = Reward.DeserializeRewards(item.Values["Rewards"].ToString());
                m_billing_items[i].rewards.rewards_list = rewards.ToArray();
            }
        }
    }

    public static void BuyItem(BillingItemType _item_type)
	{
        // This overload clears any callback left from an earlier request, so that callback cannot
        // fire for this purchase.
        on_buy_finished_cb = null;
		if (s_instance)
            s_instance.BuyItemInternal(_item_type);
	}


    public static void BuyItem(BillingItemType _item_type, Action<bool> _callback)
    {
        on_buy_finished_cb = _callback;
        if (s_instance)
            s_instance.BuyItemInternal(_item_type);
    }

    void BuyItemInternal(BillingItemType _item_type)
    {
        var item = GetItem(_item_type);

        if (item == null)
            return;

        // CT_RMB items finish asynchronously in OnBillingResult; any other currency is bought at
        // once and reports success.
        if (item.currency_type == CurrencyType.CT_RMB)
        {
            // If another real-money purchase is pending, this request is dropped and no callback
            // is made.
            if (s_billing_item == null)
            {
                s_billing_item = item;
                GuiBillingDialog.ShowDialog();
                BillingCarrierBase.GetInstance().DoBilling(item);
            }
        }
        else
        {
            item.Buy();
            // The callback fires with true and is then cleared so it runs only once.
            if (on_buy_finished_cb != null)
            {
                on_buy_finished_cb(true);
                on_buy_finished_cb = null;
            }
        }
    }

    public virtual void OnBillingResult (string _result)
    {
        var result = BillingCarrierBase.GetInstance().GetBillingResult(_result);

        // Rewards are claimed only on BRT_SUCCESS while an item is pending.
        if (result == BillingResultType.BRT_SUCCESS && s_billing_item != null)
        {
            s_billing_item.rewards.ClaimRewardsPackage();

            // Financial Analytics
            Analytics.OnBuyItemForRealMoney(s_billing_item.item_type.ToString(), 
                                            s_billing_item.GetFirstRewardAmount(), 
                                            s_billing_item.price);
        }

        // Cleared for every outcome so the next purchase can start.
        s_billing_item = null;


        if (on_buy_finished_cb != null)
        {
            on_buy_finished_cb(result == BillingResultType.BRT_SUCCESS);
            on_buy_finished_cb = null;
        }

        // The dialog is hidden for every outcome.
        GuiBillingDialog.HideDialog();
    }

    public static void ActivationCodeItem(BillingItemType _item_type)
    {
        on_buy_finished_cb = null;
        if (s_instance)
            s_instance.ActivationCodeItemInternal(_item_type);
    }

    public static void ActivationCodeItem(BillingItemType _item_type, Action<bool> _callback)
    {
        on_buy_finished_cb = _callback;
        if (s_instance)
            s_instance.ActivationCodeItemInternal(_item_type);
    }

    void ActivationCodeItemInternal(BillingItemType _item_type)
    {
        var item = GetItem(_item_type);

        if (item == null)
            return;

        // The request is ignored if an item is pending or the carrier has redeem codes disabled.
        if (s_billing_item == null && BillingCarrierBase.GetInstance().IsRedeemCodeEnabled())
        {
            s_billing_item = item;
            GuiBillingDialog.ShowDialog();
            BillingCarrierBase.GetInstance().DoActivationCode(item);
        }
    }

    public virtual void OnActivationCodeResult (string _result)
    {
        var result = BillingCarrierBase.GetInstance().GetActivationCodeResult(_result);

        if (result == RedeemCodeResultType.RCRT_SUCCESS && s_billing_item != null)
        {
            s_billing_item.rewards.ClaimRewardsPackage();

            // Financial Analytics
            Analytics.OnReward("ActivationCode_" + s_billing_item.item_type.ToString(), 20);
        }

        s_billing_item = null;

        if (on_buy_finished_cb != null)
        {
            on_buy_finished_cb(result == RedeemCodeResultType.RCRT_SUCCESS);
            on_buy_finished_cb = null;
        }

        GuiBillingDialog.HideDialog();
    }

    /// <summary>
    /// Unlike ActivationCodeItem, this takes no item type or callback and leaves s_billing_item
    /// unset.
    /// </summary>
    public static void RedeemCodeItem ()
    {
        on_buy_finished_cb = null;
        if (s_billing_item == null && BillingCarrierBase.GetInstance().IsRedeemCodeEnabled())
        {
            GuiBillingDialog.ShowDialog();
            BillingCarrierBase.GetInstance().DoRedeemCode();
        }
    }

    public virtual void OnRedeemCodeResult (string _result)
    {
        var result = BillingCarrierBase.GetInstance().GetRedeemCodeResult(_result);

        // Rewards are claimed only on RCRT_SUCCESS while an item is pending.
        if (result == RedeemCodeResultType.RCRT_SUCCESS && s_billing_item != null)
        {
            s_billing_item.rewards.ClaimRewardsPackage();

            // Financial Analytics
            Analytics.OnReward("RedeemCode_" + s_billing_item.item_type.ToString(), 
                                s_billing_item.GetFirstRewardAmount());
        }

        s_billing_item = null;

        if (on_buy_finished_cb != null)
        {
            on_buy_finished_cb(result == RedeemCodeResultType.RCRT_SUCCESS);
            on_buy_finished_cb = null;
        }

        GuiBillingDialog.HideDialog();
    }

	public static BillingItem GetItem ( BillingItemType _item_type)
	{
        // Returns null before Awake has set an instance.
        return s_instance ? s_instance.GetItemInternal(_item_type) : null;
	}

    private BillingItem GetItemInternal ( BillingItemType _item_type)
    {
        if (m_billing_items != null)
        {
            // The first item with a matching type wins if types repeat.
            for (var i = 0; i < m_billing_items.Length; i++)
            {
                if (m_billing_items[i].item_type == _item_type)
                   return m_billing_items[i];
            }
        }
        return null;
    }

    public virtual BillingItem FindItemByRedeemCodeId (string _redeem_code_id)
    {
        if (m_billing_items != null)
        {
            for (var i = 0; i < m_billing_items.Length; i++)
            {
                // The comparison is done by each item's RedeemCodeIdEquals; the method returns
                // null when nothing matches or the catalog is unset.
                if (m_billing_items[i].RedeemCodeIdEquals(_redeem_code_id))
                    return m_billing_items[i];
            }
        }
        return null;
    }
}
