/// <summary>
/// BCS_NONE is 0, the value an unset field holds.
/// </summary>
public enum BillingCarrierSubversion
{
	BCS_NONE,
	BCS_CHINA_MOBILE_G_PLUS_B,
	BCS_CHINA_MOBILE_MM_BAIDU
}
