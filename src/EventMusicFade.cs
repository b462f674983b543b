/*
 * Fades the current GuiSettings music in or out over fade_time once the game is unpaused. While
 * paused, and for a fade-in during an optional silent lead time, it holds the volume at zero. At
 * the end it sets the volume to full or zero.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class EventMusicFade : MonoBehaviour
{
	public MusicFadeType fade_type;
	public float fade_time;
	public float fade_in_silence_time;

	public EventMusicFade()
	{
		fade_type = MusicFadeType.FadeIn;
		fade_time = 1f;
	}

	public virtual void OnRunEvent()
	{
		if (!enabled)
			return;
		if (GuiSettings.GetMusic())
			StartCoroutine_Auto(MusicFadeCR());
	}

	public virtual IEnumerator MusicFadeCR()
	{
		while (player_controller.s_paused)
		{
			if (fade_type == MusicFadeType.FadeIn)
				GuiSettings.s_instance.SetMusicVolume(0);
			yield return null;
		}
		if (fade_type == MusicFadeType.FadeIn && !(fade_in_silence_time <= 0))
		{
			GuiSettings.s_instance.SetMusicVolume(0);
			yield return new WaitForSeconds(fade_in_silence_time);
		}
		float timer = fade_time;
		while (timer > 0)
		{
			if (Time.timeScale != 0)
			{
				// fade_value falls from 1 to 0 as timer runs down, and a fade-in inverts it: with
				// fade_time 2 and 0.5 s left it is 0.25 out or 0.75 in.
				float fade_value = timer / fade_time;
				if (fade_type == MusicFadeType.FadeIn)
					fade_value = 1f - fade_value;
				GuiSettings.s_instance.SetMusicVolume(Mathf.Lerp(0, GuiSettings.GetMusicVolume(), fade_value));
				timer -= Time.deltaTime / Time.timeScale;
			}
			yield return null;
		}
		GuiSettings.s_instance.SetMusicVolume(fade_type != MusicFadeType.FadeIn ? 0 : GuiSettings.GetMusicVolume());
	}

	public virtual void Main()
	{
	}
}
