// EventMusicFade fades in for FadeIn and out for the other value.
public enum MusicFadeType
{
	FadeIn,
	FadeOut
}
