/// <summary>
/// The only value is 0.
/// </summary>
public enum eAnimEndState
{
	AES_DEFAULT
}
