/*
 * Starts redeem and activation codes through Android: each call gets Unity's current activity and
 * calls a Java method on it with s_channel_redeem_id. Results are checked by the inherited base
 * methods.
 */
using System;

[Serializable]
public class RedeemCodeRennetix : RedeemCodeBase
{
    [NonSerialized]
    public static string s_channel_redeem_id = string.Empty;

    public override void InitializeApp()
    {
    }

    public override void DoRedeemCode()
    {
        UnityEngine.AndroidJavaClass UnityPlayer = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer");
        UnityEngine.AndroidJavaObject activity = UnityPlayer.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");
        // Passes s_channel_redeem_id, which stays empty unless it is assigned.
        activity.Call("doRedeemCode", s_channel_redeem_id);
    }

    public override void DoActivationCode(BillingItem _billing_item)
    {
        UnityEngine.AndroidJavaClass UnityPlayer = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer");
        UnityEngine.AndroidJavaObject activity = UnityPlayer.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");
        // _billing_item is not passed on; only the channel id reaches Java.
        activity.Call("doActivationCode", s_channel_redeem_id);
    }
}
