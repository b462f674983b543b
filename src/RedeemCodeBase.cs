/*
 * Default handling for redeem and activation codes: starting a code shows the billing dialog's
 * test redeem buttons, and results are checked locally. Subclasses replace the methods that start
 * a code.
 */
using System;
using UnityEngine;

[Serializable]
public class RedeemCodeBase
{
    public virtual void InitializeApp()
    {
    }

    public virtual void DoRedeemCode()
    {
        GuiBillingDialog.ShowTestRedeemButtons();
    }

    public virtual RedeemCodeResultType GetRedeemCodeResult(string _result)
    {
        // Stores the lookup result in BillingSystem.s_billing_item, so a failed code also
        // overwrites any earlier item.
        BillingSystem.s_billing_item = BillingSystem.s_instance.FindItemByRedeemCodeId(_result);
        if (BillingSystem.s_billing_item)
        {
            Debug.Log("RedeemCode Succes");
            return RedeemCodeResultType.RCRT_SUCCESS;
        }
        Debug.Log("RedeemCode Failed");
        return RedeemCodeResultType.RCRT_FAILED;
    }

    public virtual void DoActivationCode(BillingItem _billing_item)
    {
        GuiBillingDialog.ShowTestRedeemButtons();
    }

    public virtual RedeemCodeResultType GetActivationCodeResult(string _result)
    {
        RedeemCodeResultType result = RedeemCodeResultType.RCRT_FAILED;

        // Only an exact, case-sensitive match of this fixed string counts as success.
        if (_result == "ACTIVATION_CODE_PLACEHOLDER")
        {
            Debug.Log("ActivationCode Succes");
            result = RedeemCodeResultType.RCRT_SUCCESS;
        }
        else
        {
            Debug.Log("ActivationCode Failed");
        }

        return result;
    }
}
