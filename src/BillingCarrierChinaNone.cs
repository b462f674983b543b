/*
 * Fallback carrier with no billing: DoBilling reports result "0" to BillingSystem straight away,
 * and GetBillingResult treats every result as failure.
 */
using System;
using UnityEngine;

[Serializable]
public class BillingCarrierChinaNone : BillingCarrierBase
{
	public BillingCarrierChinaNone()
	{
	}

	public override void InitializeApp()
	{
	}

	public override void DoBilling(BillingItem _billing_item)
	{
		BillingSystem.s_instance.OnBillingResult("0");
	}

	public override BillingResultType GetBillingResult(string _result)
	{
		return BillingResultType.BRT_FAILED;
	}
}
