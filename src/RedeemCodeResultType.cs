/// <summary>
/// RCRT_FAILED is 0, so an unset result reads as failed.
/// </summary>
public enum RedeemCodeResultType
{
	RCRT_FAILED,
	RCRT_SUCCESS
}
