/*
 * Deactivates its game object in Awake unless at least one enabled flag matches. The debug flag
 * matches when the global debug switch is on. Each carrier flag matches when the current billing
 * carrier type, and for the two G plus flags the subversion, equals its value. Flags only ever
 * turn activation on, so an object matching no set flag is disabled.
 */
using UnityEngine;

[System.Serializable]
public class ObjectActivationFilter : MonoBehaviour
{
	public bool debug;
	public bool editor_test;
	public bool release_test;
	
	public bool rennetix_cm_g_plus;
	public bool rennetix_cm_g_plus_B;
	public bool rennetix_cm_mm;
	public bool rennetix_cm_unicom;
	public bool rennetix_cm_telecom;
	public bool rennetix_3_net;
	
	public virtual void Awake()
	{
		bool is_active = false;
		
		if( debug && globals.s_debug )
			is_active = true;
		
		BillingCarrierBase carrier_instance = BillingCarrierBase.GetInstance();
		
		// The two G plus flags split one carrier type by subversion, so at most one of them can
		// match.
		if( rennetix_cm_g_plus && BillingCarrierBase.s_billing_carrier_type == global::BillingCarrierType.BCT_CHINA_MOBILE_G_PLUS && BillingCarrierBase.s_subversion != global::BillingCarrierSubversion.BCS_CHINA_MOBILE_G_PLUS_B )
			is_active = true;
		
		if( rennetix_cm_g_plus_B && BillingCarrierBase.s_billing_carrier_type == global::BillingCarrierType.BCT_CHINA_MOBILE_G_PLUS && BillingCarrierBase.s_subversion == global::BillingCarrierSubversion.BCS_CHINA_MOBILE_G_PLUS_B )
			is_active = true;
		
		if( rennetix_cm_mm && BillingCarrierBase.s_billing_carrier_type == global::BillingCarrierType.BCT_CHINA_MOBILE_MM )
			is_active = true;
		
		if( rennetix_cm_unicom && BillingCarrierBase.s_billing_carrier_type == global::BillingCarrierType.BCT_CHINA_UNICOM )
			is_active = true;
		
		if( rennetix_cm_telecom && BillingCarrierBase.s_billing_carrier_type == global::BillingCarrierType.BCT_CHINA_TELECOM)
			is_active = true;
		
		if( rennetix_3_net && BillingCarrierBase.s_billing_carrier_type == global::BillingCarrierType.BCT_CHINA_3_NET)
			is_active = true;
		
		// The check runs once in Awake and never re-enables the object later.
		if( !is_active )
			gameObject.SetActive( false );
	}
}
