/*
 * Carrier that hands billing, more-games, music and exit requests to the CmBillingAndroid
 * singleton. It parses the '|'-separated result that billing reports back.
 */
using System;
using UnityEngine;

[Serializable]
public class BillingCarrierChinaMobileGPlus : BillingCarrierBase
{
	/// <summary>
	/// Real time of the last accepted exit request; starts at 0.
	/// </summary>
	private float m_inside_quit_last_time;

	public BillingCarrierChinaMobileGPlus()
	{
	}

	public override void InitializeApp()
	{
		CmBillingAndroid.Instance.InitializeApp();
	}

	public override void DoBilling(BillingItem _billing_item)
	{
		// The last two strings name the receiver object and the method that get the billing
		// result.
		CmBillingAndroid.Instance.DoBilling(true, !_billing_item.one_time, _billing_item.china_mobile_g_plus_id, (string)null, "0_BillingSystem", "OnBillingResult");
	}

	public override void ShowMoreGames()
	{
		CmBillingAndroid.Instance.ShowMoreGames();
	}

	public override bool IsMusicEnabled()
	{
		return CmBillingAndroid.Instance.IsMusicEnabled();
	}

	public override bool IsMusicVolumeControlledByCarrier()
	{
		return true;
	}

	public override void ExitApp()
	{
		// Exit requests within 3 seconds of the last accepted one are ignored. Requests in the
		// first 3 seconds after startup are ignored too, since the field starts at 0.
		if (m_inside_quit_last_time + 3f < Time.realtimeSinceStartup)
		{
			m_inside_quit_last_time = Time.realtimeSinceStartup;
			CmBillingAndroid.Instance.ExitWithUI();
		}
	}

	public override BillingResultType GetBillingResult(string _result)
	{
		BillingResultType _return_value = BillingResultType.BRT_FAILED;
		Debug.Log("BillingResult = " + _result);
		string[] _result_list = _result.Split(new char[]
		{
			'|'
		}[0]);
		// Reads the second field: "1" is success and "3" is cancelled. Anything else, or fewer
		// than two fields, is failure; for example, "x|1" succeeds.
		if (_result_list.Length > 1)
		{
			if ("3" == _result_list[1])
			{
				_return_value = BillingResultType.BRT_CANCELLED;
			}
			else if ("1" == _result_list[1])
			{
				_return_value = BillingResultType.BRT_SUCCESS;
			}
			else if ("0" == _result_list[1])
			{
				_return_value = BillingResultType.BRT_FAILED;
            }
            else if ("2" == _result_list[1])
            {
                _return_value = BillingResultType.BRT_FAILED;
            }
		}
		return _return_value;
	}
}
