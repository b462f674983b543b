/// <summary>
/// FFT_AUTO is 0, the value an unset field holds.
/// </summary>
public enum eFallFrequencyType
{
	FFT_AUTO,
	FFT_ALWAYS,
	FFT_NEVER
}
