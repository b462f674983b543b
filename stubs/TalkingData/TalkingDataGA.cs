// Stand-in for the TalkingData Game Analytics SDK (TalkingDataGA, TDGAAccount with AccountType,
// TDGAMission, TDGAVirtualCurrency, TDGAItem): nothing is sent anywhere; every call is recorded
// in TalkingDataGA.s_events, in order, as its name followed by its arguments, so a test can see the
// events the game gave.
using System.Collections.Generic;

public partial class TalkingDataGA
{
	public static readonly List<object[]> s_events = new List<object[]>();
	/// <summary>
	/// A new random id on each run of the process; the real SDK keeps one id for the device.
	/// </summary>
	private static readonly string s_device_id = System.Guid.NewGuid().ToString("N");

	internal static void Record(string call, params object[] args)
	{
		object[] e = new object[args.Length + 1];
		e[0] = call;
		args.CopyTo(e, 1);
		s_events.Add(e);
	}

	public static void OnStart(string appId, string channelId)
	{
		Record("TalkingDataGA.OnStart", appId, channelId);
	}

	public static void OnEnd()
	{
		Record("TalkingDataGA.OnEnd");
	}

	public static string GetDeviceId() { return s_device_id; }

	public static void OnEvent(string actionId, Dictionary<string, object> parameters)
	{
		Record("TalkingDataGA.OnEvent", actionId, parameters);
	}
}

public enum AccountType
{
	ANONYMOUS
}

public partial class TDGAAccount
{
	public string accountId;

	public static TDGAAccount SetAccount(string accountId)
	{
		TalkingDataGA.Record("TDGAAccount.SetAccount", accountId);
		return new TDGAAccount { accountId = accountId };
	}

	public void SetAccountType(AccountType type)
	{
		TalkingDataGA.Record("TDGAAccount.SetAccountType", accountId, type);
	}

	public void SetLevel(int level)
	{
		TalkingDataGA.Record("TDGAAccount.SetLevel", accountId, level);
	}
}

public partial class TDGAMission
{
	public static void OnBegin(string missionId) { TalkingDataGA.Record("TDGAMission.OnBegin", missionId); }
	public static void OnCompleted(string missionId) { TalkingDataGA.Record("TDGAMission.OnCompleted", missionId); }
	public static void OnFailed(string missionId, string cause) { TalkingDataGA.Record("TDGAMission.OnFailed", missionId, cause); }
}

public partial class TDGAVirtualCurrency
{
	public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
	{
		TalkingDataGA.Record("TDGAVirtualCurrency.OnChargeRequest", orderId, iapId, currencyAmount, currencyType, virtualCurrencyAmount, paymentType);
	}

	public static void OnChargeSuccess(string orderId) { TalkingDataGA.Record("TDGAVirtualCurrency.OnChargeSuccess", orderId); }

	public static void OnReward(double virtualCurrencyAmount, string reason)
	{
		TalkingDataGA.Record("TDGAVirtualCurrency.OnReward", virtualCurrencyAmount, reason);
	}
}

public partial class TDGAItem
{
	public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
	{
		TalkingDataGA.Record("TDGAItem.OnPurchase", item, itemNumber, priceInVirtualCurrency);
	}

	public static void OnUse(string item, int itemNumber) { TalkingDataGA.Record("TDGAItem.OnUse", item, itemNumber); }
}
