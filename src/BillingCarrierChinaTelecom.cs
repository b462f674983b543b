/*
 * Carrier that bills through the Android activity's doChinaTelecomPay call and maps the result
 * string to success or failure. For more games it opens a fixed web page.
 */
using System;
using UnityEngine;

[Serializable]
public class BillingCarrierChinaTelecom : BillingCarrierBase
{
	public BillingCarrierChinaTelecom()
	{
	}

	public override void InitializeApp()
	{
	}

	public override void DoBilling(BillingItem _billing_item)
	{
		AndroidJavaClass _unity_player_class = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject _unity_activity = _unity_player_class.GetStatic<AndroidJavaObject>("currentActivity");
		// Uses china_3_net_telecom_id when the global carrier type is BCT_CHINA_3_NET, meaning
		// BillingCarrier3Net chose this object; otherwise it uses china_telecom_id.
		_unity_activity.Call("doChinaTelecomPay", s_billing_carrier_type != BillingCarrierType.BCT_CHINA_3_NET ? _billing_item.china_telecom_id : _billing_item.china_3_net_telecom_id);
	}

	public override BillingResultType GetBillingResult(string _result)
	{
		BillingResultType _return_value = BillingResultType.BRT_FAILED;
		// Only the fixed success string is success; any other value is logged and reported as
		// failed.
		if (_result == "6378")
		{
			UnityEngine.Debug.Log("Billing Succes");
			_return_value = BillingResultType.BRT_SUCCESS;
		}
		else
		{
			UnityEngine.Debug.Log("Billing Failed");
		}
		return _return_value;
	}

	public override void ShowMoreGames()
	{
		Application.OpenURL("http://wapgame.189.cn");
	}
}
