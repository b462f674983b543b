/*
 * Carrier wrapper that asks the Android activity which operator applies, then forwards billing to
 * a matching carrier object. InitializeApp must run before DoBilling or GetBillingResult. Until
 * then purchases are dropped and results report failure.
 */
using UnityEngine;
using System;

[Serializable]
public class BillingCarrier3Net : BillingCarrierBase
{
    [NonSerialized]
    public static bool s_is_3_net = true;

    private BillingCarrierBase m_real_carrier;

    public override void InitializeApp()
    {
        AndroidJNI.AttachCurrentThread();
        var _unity_player_class = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var _unity_activity = _unity_player_class.GetStatic<AndroidJavaObject>("currentActivity");
        // Passes s_is_3_net, which GetInstance set from the channel table, and gets back an
        // operator code. Codes 2, 4 and 5 select a carrier; anything else selects the no-op
        // carrier.
        var _opertor = _unity_activity.Call<int>("InitOperatorByImsi", s_is_3_net);
        switch (_opertor) {
               case 2:
               m_real_carrier = new BillingCarrierChinaGplus3Net();
               m_real_carrier.InitializeApp();
               break;
               case 4:
               m_real_carrier = new BillingCarrierChinaUnicom();
               break;
               case 5:
               m_real_carrier = new BillingCarrierChinaTelecom();
               break;
               default:
               m_real_carrier = new BillingCarrierChinaNone();
               break;
        }
        // Setting a redeem code handler enables the base class redeem and activation calls for
        // this carrier.
        m_redeem_code = new RedeemCodeRennetix();
    }

    public override void DoBilling(BillingItem _billing_item)
    {
        if (m_real_carrier == null) {
            return;
        }
        m_real_carrier.DoBilling(_billing_item);
    }

    public override void ExitApp()
    {
        GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_EXIT_GAME);
    }

    public override BillingResultType GetBillingResult(string _result)
    {
        return m_real_carrier == null ? BillingResultType.BRT_FAILED : m_real_carrier.GetBillingResult(_result);
    }
}
