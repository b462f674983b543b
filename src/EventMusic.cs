/*
 * Switches the playing music to this object's AudioSource. It starts the new source nearly silent,
 * at a resynced or fixed time if one is set, then crossfades the current music down while raising
 * the new one over crossfade_time. At the end it pauses the old track and registers the new one
 * with GuiSettings.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class EventMusic : MonoBehaviour
{
	public AudioSource music;
	public float seek_time;
	public float crossfade_time;
	public bool resync;
	private float m_orig_music_volume;

	public EventMusic()
	{
		crossfade_time = 3f;
	}

	public virtual void Awake()
	{
		if (music)
			m_orig_music_volume = music.volume;
	}

	public virtual void OnRunEvent()
	{
		if (!enabled)
			return;
		if (music && music != GuiSettings.GetMusic())
			StartCoroutine_Auto(MusicCrossfade());
	}

	public virtual IEnumerator MusicCrossfade()
	{
		music.ignoreListenerVolume = true;
		music.volume = 0.01f;
		music.minDistance = 20000f;
		music.maxDistance = 20000f;
		if (resync)
		{
			// Resync time is the camera's travel since its start position divided by camera speed,
			// wrapped to the clip length; e.g. 900 units at speed 10 on a 60 s clip gives 90 % 60
			// = 30 s.
			float resync_time = Mathf.Max(0, (camera_movement.s_camera_transform.position.z - player_controller.cam_start_position.z) / camera_movement.s_speed % music.clip.length);
			if (globals.s_debug)
			{
				int resync_time_int = (int) resync_time;
				print("MUSIC RESYNC - Time: " + Mathf.Ceil((float) (resync_time_int / 60)).ToString() + ":" + (resync_time_int % 60).ToString("d2"));
			}
			music.time = resync_time;
		}
		else if (seek_time != 0)
			music.time = seek_time;
		music.Play();
		float fade_timer = crossfade_time;
		float new_volume;
		while (fade_timer > 0)
		{
			if (Time.timeScale != 0)
			{
				new_volume = Mathf.Lerp(0, GuiSettings.GetMusicVolume(), fade_timer / crossfade_time);
				GuiSettings.s_instance.SetMusicVolume(new_volume);
				new_volume = Mathf.Lerp(GuiSettings.GetMusicVolume(), 0, fade_timer / crossfade_time);
				music.volume = new_volume * m_orig_music_volume;
				// Dividing by timeScale makes the fade run in unscaled time; the check above skips
				// this step while time is stopped, which also avoids dividing by zero.
				fade_timer -= Time.deltaTime / Time.timeScale;
			}
			yield return null;
		}
		GuiSettings.GetMusic().Pause();
		GuiSettings.SetMusic(music);
		GuiSettings.SetOriginalMusicVolume(m_orig_music_volume);
		GuiSettings.s_instance.SetMusicVolume(GuiSettings.GetMusicVolume());
	}

	public virtual void Main()
	{
	}
}
