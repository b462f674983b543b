using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using VelvoNia.Helpers;


/// <summary>
/// Lazily created singleton that forwards game events to TalkingData and to the Google Analytics
/// collect endpoint; it must be a MonoBehaviour so the HTTP posts can run as coroutines.
/// </summary>
public class Analytics : MonoBehaviour
{
    private const string s_tracking_ID = "UA-XXXXXXXX-X";
    private const string s_property_ID = "AirAttack_2_RENNETIX";
    private const string s_app_version = "1_0_0";

    private const string s_talking_data_ID = "YOUR_TALKINGDATA_APP_ID";

    // The setting ANALYTICS_COLLECT_URL (environment) replaces the fixed collect address.
    private static readonly string s_collect_url = System.Environment.GetEnvironmentVariable("ANALYTICS_COLLECT_URL") ?? "http://www.google-analytics.com/collect";

    private static Analytics s_instance = null;						// singleton
    private static TDGAAccount s_tdga_account = null;				// talkingdata account



    public static string s_channel_ID = string.Empty;
    private static string s_mission_name = string.Empty;
    private static string s_game_mode_name = string.Empty;
    private static string s_difficulty_name = string.Empty;



    // Singleton object
    public static Analytics Instance
    {
        get {
            // Unity's overloaded bool check is false once the object is destroyed, so a destroyed
            // instance is also recreated here.
            if(!s_instance)
            {
                GameObject go = new GameObject("0_Analytics");
                s_instance = go.AddComponent<Analytics>();
                // Keeps the object across scene loads; otherwise pending post coroutines would
                // stop on the next scene change.
                GameObject.DontDestroyOnLoad(go);
            }
            return s_instance;
        }
    }




    // Mission info
    public static void SetMissionInfo(string _mission_name)
    {
        // Every later mission event reads this static name, so it must be set before
        // OnMissionBegin runs.
        s_mission_name = _mission_name;

        OnMissionBegin();
    }





    // //////////////////////////////////////////////////////////////////////////////////////////
    // Global event
    // 
    // Platform             : TalkingData Game Analysis

    public static void OnGameStarted()
    {
        // for unity bug
        AndroidJNI.AttachCurrentThread();

        // global start
        TalkingDataGA.OnStart(s_talking_data_ID, s_channel_ID);
        Debug.Log("TalkingDataGA.OnStart");
        
        // set account
        s_tdga_account = TDGAAccount.SetAccount(TalkingDataGA.GetDeviceId());
        // Account calls are guarded because OnSetRankLevel may run before OnGameStarted has set
        // the account.
        if(s_tdga_account != null) {
            s_tdga_account.SetAccountType(AccountType.ANONYMOUS);
        }
    }

    public static void OnSetRankLevel(int _rank)
    {
        // set account
        if(s_tdga_account != null) {
            s_tdga_account.SetLevel(_rank);
        }
    }

    public static void OnUpdateRankLevel(int _rank)
    {
        OnSetRankLevel(_rank);

		PostEvent("Rank", "Rank", "x", _rank);
		// Posts twice, once under a shared action and once per rank, for example "Rank_7" for rank
		// 7.
		PostEvent("Rank", "Rank_" + _rank, "x", _rank);
    }



    /// <summary>
    /// Unity calls this on pause and resume; the TalkingData session is ended and restarted to
    /// match.
    /// </summary>
    public void OnApplicationPause(bool _pause)
    {
        if(_pause) {
            TalkingDataGA.OnEnd();
        }
        else {
            TalkingDataGA.OnStart(s_talking_data_ID, s_channel_ID);
        }
    }

    public static void OnGameExit()
    {
        TalkingDataGA.OnEnd();
    }





    // //////////////////////////////////////////////////////////////////////////////////////////
    // Mission
    // 
    // Platform             : TalkingData and GA

    public static void OnMissionBegin()
    {
        TDGAMission.OnBegin(s_mission_name);
        
		PostMissionEvent("Mission", "Start", 1);

        // for GA
        PostScreen(s_mission_name);
    }

    public static void OnMissionCompleted()
    {
        TDGAMission.OnCompleted(s_mission_name);

		// The success label is fixed, while failures pass their reason as the label.
		PostMissionEvent("Mission", "GFR_ARCADE_VICTORY", 1);
    }

    public static void OnMissionFailed(string _reason)
    {
        TDGAMission.OnFailed(s_mission_name, _reason);

		PostMissionEvent("Mission", _reason, 1);
    }



    // //////////////////////////////////////////////////////////////////////////////////////////
    // Purchase

    public static void OnBuyItemForRealMoney(
        string _item_id, int _virtual_currency_amount, int _real_money_price)
    {
        // GUID
        string order_ID = GuidMaker.GetUniqueID();

        // Request and success are reported back to back with the same order ID, so every call
        // counts as a completed charge.
        TDGAVirtualCurrency.OnChargeRequest(
            order_ID, _item_id, _real_money_price, "CNY", _virtual_currency_amount, "SMS");
        TDGAVirtualCurrency.OnChargeSuccess(order_ID);


		PostMissionEvent("Buy_" + _item_id, "RMB", _real_money_price);
		PostMissionEvent("Get_" + _item_id, "Gems", _virtual_currency_amount);
    }

    public static void OnReward(string _reason_with_item_id, int _virtual_currency_amount)
    {
        TDGAVirtualCurrency.OnReward(_virtual_currency_amount, _reason_with_item_id);

		PostMissionEvent(_reason_with_item_id, "Gems", _virtual_currency_amount);
    }


    public static void OnBuyItemForGems( // by diamond
        string _item_id, int _item_amount, string _item_currency, int _virtual_currency_price)
    {
        TDGAItem.OnPurchase(
            _item_currency, _item_amount, 
            _item_amount > 0 ? ((double) _virtual_currency_price) / _item_amount : 1.0);

		PostMissionEvent("Buy_" + _item_id, "Gems", _virtual_currency_price);
		PostMissionEvent("Get_" + _item_id, _item_currency, _item_amount);
    }

    public static void OnUseItem(string _item_currency, int _item_amount)
    {
        TDGAItem.OnUse(_item_currency, _item_amount);
    }

    public static void OnBuyItem(
        string _item_id, int _item_amount, string _item_currency_name,
        int _virtual_currency_price, string virtual_currency_name)
    {
        Dictionary<string, object> gaData = new Dictionary<string, object>();
        gaData.Add("Item_id", _item_id);
        gaData.Add("get_ammount", _item_amount);
        gaData.Add("get_currency", _item_currency_name);
        gaData.Add("spend_ammount", _virtual_currency_price);
        gaData.Add("spend_currency", virtual_currency_name);

        TalkingDataGA.OnEvent("Buy", gaData);

        // Spending under the "CT_COINS" name is also reported as use of "RT_COINS".
        if(virtual_currency_name == "CT_COINS") {
            OnUseItem("RT_COINS", _virtual_currency_price);
        }

		PostMissionEvent("Buy_" + _item_id, virtual_currency_name, _virtual_currency_price);
		PostMissionEvent("Get_" + _item_id, _item_currency_name, _item_amount);
    }

    public static void OnGetMissionCoins(int coins_ammount)
    {
        Dictionary<string, object> gaData = new Dictionary<string, object>();
        gaData.Add("mission", s_mission_name);
        gaData.Add("coins", coins_ammount);

        TalkingDataGA.OnEvent("MissionCoins", gaData);

		PostMissionEvent("Get_Mission_Coins", "RT_COINS", coins_ammount);
    }






    // //////////////////////////////////////////////////////////////////////////////////////////
    // Custom event

    // group event
    public static void PostMissionEventGroupBy(
        string _event_action, int _event_value, int _group_size,
        bool _create_zero_group, bool _post_normal_event)
    {
        if(_post_normal_event) {
            PostMissionEvent(_event_action, _event_value);
        }

        // A group size of zero or less posts no grouped event, which also keeps the division below
        // from dividing by zero.
        if(_group_size <= 0) {
            return;
        }

        int grouped_value = 0;

        if(_event_value > 0 || !_create_zero_group) {
            // Rounds up to the next multiple, above exact multiples too: value 25 with size 10
            // gives 30, and 30 gives 40. Value 0 stays in group 0 only when zero groups are
            // requested.
            grouped_value = (_event_value / _group_size + 1) * _group_size;
        }
        
        PostMissionEvent(_event_action + "_Group_" + grouped_value, _event_value);
    }



    public static void PostMissionEvent(string _event_category, int _event_value)
    {
        PostMissionEvent(_event_category, "x", _event_value);
    }

    public static void PostMissionEvent(string _event_category, string _event_label, int _event_value)
    {
        // Every mission event uses "Mission_" plus the current mission name as its action, so
        // mission events group by mission.
        PostEvent(_event_category, "Mission_" + s_mission_name, _event_label, _event_value);
    }

    public static void PostEvent(string _event_category, string _event_action, string _event_label, int _event_value)
    {
        Instance.StartCoroutine(Instance.PostEventCR(_event_category, _event_action, _event_label, _event_value));
    }

    private IEnumerator PostEventCR(
        string _event_category, string _event_action, string _event_label, int _event_value)
    {
        // Parameters are added without URL escaping, so values containing '&', '=' or spaces
        // change the query.
        string www_request =
            s_collect_url +
            "?payload_data" +
            "&v=1" +
            "&tid=" + s_tracking_ID +
            "&cid=" + PlatformUtils.GetDeviceID() + "&an=" + s_property_ID + "&av=" + s_app_version + "&aid=" + PlatformUtils.GetPackageName() +
            "&t=event" +
            "&ec=" + _event_category +
            "&ea=" + _event_action +
            "&el=" + _event_label +
            "&ev=" + _event_value;
        
        WWW www_game_stats = new WWW(www_request);
        // Waits for the request to finish; the response is not examined.
        yield return www_game_stats;
    }



    public static void PostScreen(string _screen_name)
    {
        Instance.StartCoroutine(Instance.PostScreenCR(_screen_name));
    }

    private IEnumerator PostScreenCR(string _screen_name)
    {
        string www_request =
            s_collect_url +
            "?payload_data" +
            "&v=1" +
            "&tid=" + s_tracking_ID +
            "&cid=" + PlatformUtils.GetDeviceID() + "&an=" + s_property_ID + "&av=" + s_app_version + "&aid=" + PlatformUtils.GetPackageName() +
            "&t=appview" +
            "&cd=" + _screen_name;
        
        WWW www_game_stats = new WWW(www_request);
        yield return www_game_stats;
    }




    public static void RegisterPlayerAsExperimentParticipant(string player_id, string experiment_name, string variant)
    {
        Logger.LogInfo("RegisterPlayerAsExperimentParticipant .. " + player_id + " " + experiment_name + " " + variant);

        // The user ID joins player and experiment, so the same player counts once for each
        // experiment.
        string playerExperimentID = player_id + "_" + experiment_name; // log experiment case for each player
        string experimentActionName = experiment_name + "_Experiment_Participants";
        string variantLabel = experiment_name + "_Variant_" + variant;

        var url =
            s_collect_url +
            "?payload_data" +
            "&v=1" +
            "&tid=" + s_tracking_ID +
            "&cid=" + player_id +
            "&uid=" + playerExperimentID +
            "&an=" + s_property_ID + // app name
            "&t=event" +           // event tracking
            "&ec=Experiments" +    // event category dimension
            "&ea=" + experimentActionName +
            "&el=" + variantLabel +     		// event label dimension
            "&ev=" + "0";          // event value

        // Sent without waiting on or checking the response.
        var www = new WWW(url);

    }

	/// <summary>
	/// Sends a zero-value event under the experiment action with a fixed label, marking the player
	/// as still active in that experiment.
	/// </summary>
	public static void KeepPlayerAsActive(string player_id, string experiment_name) 
	{
		Logger.LogInfo("KeepPlayerAsActive .. " + player_id + " " + experiment_name);

		string playerExperimentID = player_id + "_" + experiment_name; // log experiment case for each player
		string experimentActionName = experiment_name + "_Experiment_Participants";
		string totalTimeLable = "__Player_Total_Time";
		
		var url =
			s_collect_url +
				"?payload_data" +
				"&v=1" +
				"&tid=" + s_tracking_ID +
				"&cid=" + player_id +
				"&uid=" + playerExperimentID +
				"&an=" + s_property_ID + // app name
				"&t=event" +           // event tracking
				"&ec=Experiments" +    // event category dimension
				"&ea=" + experimentActionName +
				"&el=" + totalTimeLable +     		// event label dimension
				"&ev=" + "0";          // event value
		
		var www = new WWW(url);

	}

	/// <summary>
	/// money_spent is put into the value field as given, so it should be an integer string.
	/// </summary>
	public static void TrackPlayerPurchase(string player_id, string experiment_name, string money_spent) 
	{
		Logger.LogInfo("KeepPlayerAsActive .. " + player_id + " " + experiment_name);
		
		string playerExperimentID = player_id + "_" + experiment_name; // log experiment case for each player
		string experimentActionName = experiment_name + "_Experiment_Participants";
		string moneySpentLabel = "__Money_Spent";
		
		var url =
			s_collect_url +
				"?payload_data" +
				"&v=1" +
				"&tid=" + s_tracking_ID +
				"&cid=" + player_id +
				"&uid=" + playerExperimentID +
				"&an=" + s_property_ID + // app name
				"&t=event" +           // event tracking
				"&ec=Experiments" +    // event category dimension
				"&ea=" + experimentActionName +
				"&el=" + moneySpentLabel +     		// event label dimension
				"&ev=" + money_spent;          // event value
		
		var www = new WWW(url);
		
	}


}
