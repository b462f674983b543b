/*
 * Base class and factory for the billing carriers. GetInstance picks one carrier type from the
 * application package name, matching it against a fixed list of names or against a base name plus
 * a suffix from s_channels_info. It then sets the shared static type and subversion flags and
 * creates a single cached instance. The base methods supply defaults that subclasses override:
 * test buttons instead of real billing, and music always on. The redeem and activation calls do
 * nothing and report failure unless m_redeem_code is set.
 */
using UnityEngine;
using System;

[Serializable]
public class BillingCarrierChannelInfo
{
    /// <summary>
    /// Appended to the base package name to form a full package name that GetInstance compares
    /// against.
    /// </summary>
    public string package_suffix;
    /// <summary>
    /// Copied into RedeemCodeRennetix.s_channel_redeem_id when this channel matches.
    /// </summary>
    public string redeem_id;
    /// <summary>
    /// Copied into BillingCarrier3Net.s_is_3_net, which is later passed to the activity when the
    /// operator is chosen.
    /// </summary>
    public bool is_3_net;

    public BillingCarrierChannelInfo(string _package_suffix, string _redeem_id, bool _is_3_net)
    {
        package_suffix = _package_suffix;
        redeem_id = _redeem_id;
        is_3_net = _is_3_net;
    }
}

[Serializable]
public class BillingCarrierBase
{
    [NonSerialized]
    private static BillingCarrierBase s_instance;
    /// <summary>
    /// Set inside GetInstance and read by carriers. For example, the telecom carrier picks its item
    /// id by whether this is BCT_CHINA_3_NET.
    /// </summary>
    [NonSerialized]
    public static BillingCarrierType s_billing_carrier_type = (BillingCarrierType.BCT_NONE);
    /// <summary>
    /// Only set for two package names; stays BCS_NONE otherwise.
    /// </summary>
    [NonSerialized]
    public static BillingCarrierSubversion s_subversion = (BillingCarrierSubversion.BCS_NONE);

    /// <summary>
    /// Searched in order and the first match wins, so a repeated suffix has no effect.
    /// </summary>
    [NonSerialized]
    public static BillingCarrierChannelInfo[] s_channels_info = new BillingCarrierChannelInfo[] { new BillingCarrierChannelInfo("_oppo", "9", true), new BillingCarrierChannelInfo("_coolpad", "10", true), new BillingCarrierChannelInfo("_gionee", "29", false),
                                                                                                   new BillingCarrierChannelInfo("_HUAWEI", "15", true), new BillingCarrierChannelInfo("_vivo", "30", false), new BillingCarrierChannelInfo("_mi", "8", true), new BillingCarrierChannelInfo("_lenovo", "18", true),
                                                                                                   new BillingCarrierChannelInfo("_tencent", "31", true), new BillingCarrierChannelInfo("_aiqiyi", "32", true), new BillingCarrierChannelInfo("_tianyida", "33", false), new BillingCarrierChannelInfo("_tianyida1", "33", false),
                                                                                                   new BillingCarrierChannelInfo("_360", "1", true), new BillingCarrierChannelInfo("_baidu2", "7", true), new BillingCarrierChannelInfo("_baidu2", "7", true), new BillingCarrierChannelInfo("_baidumm", "7", true), 
                                                                                                   new BillingCarrierChannelInfo("_uc", "6", true), new BillingCarrierChannelInfo("_wdj", "11", true), new BillingCarrierChannelInfo("_gomarket", "3", true), new BillingCarrierChannelInfo("_qianchi", "16", true),  
                                                                                                   new BillingCarrierChannelInfo("_jinshan", "22", true), new BillingCarrierChannelInfo("_4399", "34", true), new BillingCarrierChannelInfo("_sgliulanqi", "35", true), new BillingCarrierChannelInfo("_sougou", "36", true),
                                                                                                   new BillingCarrierChannelInfo("_sgsrf", "37", true), new BillingCarrierChannelInfo("_sgss", "38", true), new BillingCarrierChannelInfo("_sougousc", "39", true), new BillingCarrierChannelInfo("_sgyxdt", "40", true),
                                                                                                   new BillingCarrierChannelInfo("_kugou", "41", true) };
    /// <summary>
    /// Null unless a subclass assigns it. When null, the redeem and activation methods do nothing
    /// or report RCRT_FAILED.
    /// </summary>
    protected RedeemCodeBase m_redeem_code = null;

    /// <summary>
    /// Detection only runs while no instance exists; the package name is lowercased and compared
    /// ignoring case. A package with no match leaves the type BCT_NONE, which logs an error and
    /// quits the application. In that case s_instance stays null, so null is returned and detection
    /// repeats on the next call.
    /// </summary>
    public static BillingCarrierBase GetInstance()
    {
        if (s_instance == null) {
            var _package_name = PlatformUtils.GetPackageName().ToLower();
            if (string.Equals(_package_name, "com.talroren.airattack2_10086", StringComparison.OrdinalIgnoreCase)) {
                s_billing_carrier_type = BillingCarrierType.BCT_CHINA_MOBILE_G_PLUS;
            } else if (string.Equals(_package_name, "com.talroren.airattack2_10086b", StringComparison.OrdinalIgnoreCase)) {
                s_billing_carrier_type = BillingCarrierType.BCT_CHINA_MOBILE_G_PLUS;
                s_subversion = BillingCarrierSubversion.BCS_CHINA_MOBILE_G_PLUS_B;
            } else if (string.Equals(_package_name, "com.talroren.airattack2_10010", StringComparison.OrdinalIgnoreCase)) {
                s_billing_carrier_type = BillingCarrierType.BCT_CHINA_UNICOM;
            } else if (string.Equals(_package_name, "com.talroren.airattack2.10000", StringComparison.OrdinalIgnoreCase) || string.Equals(_package_name, "com.talroren.airattack2_10000", StringComparison.OrdinalIgnoreCase)) {
                s_billing_carrier_type = BillingCarrierType.BCT_CHINA_TELECOM;
            } else if (string.Equals(_package_name, "com.talroren.airattack2_mmrlw", StringComparison.OrdinalIgnoreCase)) {
                s_billing_carrier_type = BillingCarrierType.BCT_CHINA_MOBILE_MM;
            } else if (string.Equals(_package_name, "com.talroren.airattack2_baidu_mm", StringComparison.OrdinalIgnoreCase)) {
                s_billing_carrier_type = BillingCarrierType.BCT_CHINA_MOBILE_MM;
                s_subversion = BillingCarrierSubversion.BCS_CHINA_MOBILE_MM_BAIDU;
            } else {
                for (var _channel = 0; _channel < s_channels_info.Length; ++_channel) {
                    if (string.Equals(_package_name, (("com.talroren.airattack2" + s_channels_info[_channel].package_suffix)), StringComparison.OrdinalIgnoreCase)) {
                        RedeemCodeRennetix.s_channel_redeem_id = s_channels_info[_channel].redeem_id;
                        BillingCarrier3Net.s_is_3_net = s_channels_info[_channel].is_3_net;
                        // The channel id is the suffix without its leading character plus "_Free";
                        // for example, suffix "_abc" gives "abc_Free".
                        Analytics.s_channel_ID = s_channels_info[_channel].package_suffix.Substring(1);
                        Analytics.s_channel_ID = Analytics.s_channel_ID + "_Free";
                        s_billing_carrier_type = BillingCarrierType.BCT_CHINA_3_NET;
                        break;
                    }
                }
            }
            // Only the carrier type picks the class; the subversion is read later by the carrier
            // itself.
            switch (s_billing_carrier_type) {
                   case BillingCarrierType.BCT_CHINA_MOBILE_G_PLUS:
                   s_instance = new BillingCarrierChinaMobileGPlus();
                   break;
                   case BillingCarrierType.BCT_CHINA_UNICOM:
                   s_instance = new BillingCarrierChinaUnicom();
                   break;
                   case BillingCarrierType.BCT_CHINA_TELECOM:
                   s_instance = new BillingCarrierChinaTelecom();
                   break;
                   case BillingCarrierType.BCT_CHINA_MOBILE_MM:
                   s_instance = new BillingCarrierChinaMM();
                   break;
                   case BillingCarrierType.BCT_CHINA_3_NET :
                   s_instance = new BillingCarrier3Net();
                   break;
                   default:
                   Debug.Log("Error #159");
                   Application.Quit();
                   break;                
            }
        }
        return s_instance;
    }

    public virtual void InitializeApp()
    {
    }

    /// <summary>
    /// Default billing for carriers that do not override it: stores the item for BillingSystem and
    /// shows test buttons rather than contacting a store.
    /// </summary>
    public virtual void DoBilling(BillingItem _billing_item)
    {
        BillingSystem.s_billing_item = _billing_item;
        GuiBillingDialog.ShowTestButtons();
    }

    public virtual void ShowMoreGames()
    {
    }

    /// <summary>
    /// Defaults: music is on and its volume is controlled by the game.
    /// </summary>
    public virtual bool IsMusicEnabled()
    {
        return true;
    }

    public virtual bool IsMusicVolumeControlledByCarrier()
    {
        return false;
    }

    public virtual void ExitApp()
    {
        GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_EXIT_GAME);
    }

    /// <summary>
    /// Success only for an exact match with this fixed result string. Any other value, including
    /// null, is a failure.
    /// </summary>
    public virtual BillingResultType GetBillingResult(string _result)
    {
        if (_result == "6378") {
            return BillingResultType.BRT_SUCCESS;
        }
        return BillingResultType.BRT_FAILED;
    }

    public virtual void DoRedeemCode()
    {
        if (m_redeem_code != null) {
            m_redeem_code.DoRedeemCode();
        }
    }

    public virtual RedeemCodeResultType GetRedeemCodeResult(string _result)
    {
        return m_redeem_code == null ? RedeemCodeResultType.RCRT_FAILED : m_redeem_code.GetRedeemCodeResult(_result);
    }

    public virtual void DoActivationCode(BillingItem _billing_item)
    {
        if (m_redeem_code != null) {
            m_redeem_code.DoActivationCode(_billing_item);
        }
    }

    public virtual RedeemCodeResultType GetActivationCodeResult(string _result)
    {
        return m_redeem_code == null ? RedeemCodeResultType.RCRT_FAILED : m_redeem_code.GetActivationCodeResult(_result);
    }

    /// <summary>
    /// Redeem codes are enabled exactly when a handler was assigned.
    /// </summary>
    public virtual bool IsRedeemCodeEnabled()
    {
        return m_redeem_code != null;
    }

    public virtual void Main()
    {
    }
}
