/*
 * When enabled and run, sets the music's playback time to music_time.
 */
using System;
using UnityEngine;

[Serializable]
public class EventMusicTime : EventBase
{
	public float music_time;

	public virtual void OnRunEvent()
	{
		if (!enabled)
			return;
		GuiSettings.SetMusicTime(music_time);
	}
}
