/*
 * Carrier that starts a purchase through the Android activity's doChinaMMPay call and maps the
 * result string to success or failure.
 */
using System;
using UnityEngine;

[Serializable]
public class BillingCarrierChinaMM : BillingCarrierBase
{
	public BillingCarrierChinaMM()
	{
	}

	public override void InitializeApp()
	{
	}

	public override void DoBilling(BillingItem _billing_item)
	{
		AndroidJavaClass _unity_player_class = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject _unity_activity = _unity_player_class.GetStatic<AndroidJavaObject>("currentActivity");
		// Sends china_mobile_mm_baidu_id when the global subversion is BCS_CHINA_MOBILE_MM_BAIDU,
		// and china_mobile_mm_id otherwise.
		_unity_activity.Call("doChinaMMPay", s_subversion != BillingCarrierSubversion.BCS_CHINA_MOBILE_MM_BAIDU?_billing_item.china_mobile_mm_id:_billing_item.china_mobile_mm_baidu_id);
	}

	public override BillingResultType GetBillingResult(string _result)
	{
		// Only the fixed success string counts as success; other values are logged as failed.
		BillingResultType _return_value = BillingResultType.BRT_FAILED;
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
}
