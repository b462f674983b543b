/// <summary>
/// BRT_FAILED is 0, so an unset result reads as failed.
/// </summary>
public enum BillingResultType
{
	BRT_FAILED,
	BRT_SUCCESS,
	BRT_CANCELLED
}
