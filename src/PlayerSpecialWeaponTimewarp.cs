/*
 * Slows game time for a four-second power-up while fading the music out and back in.
 * ActivateWeapon starts ActivateTimeWarp, which starts PlayTimeWarpSoundEffects, and both
 * coroutines then run side by side. Each one holds its countdown while Time.timeScale is 0.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PlayerSpecialWeaponTimewarp : PlayerSpecialWeapon
{
    public AudioSource timewarp_sound;

    public override void ActivateWeapon()
    {
        StartCoroutine_Auto(ActivateTimeWarp());
    }

    public virtual IEnumerator ActivateTimeWarp()
    {
        base.ActivateWeapon();
        StartCoroutine_Auto(PlayTimeWarpSoundEffects());

        float weapon_len = 4f;
        float weapon_timer = weapon_len;
        float min_time_scale = 0.3f;
        bool bullet_speed_restored = false;

        // The timer counts unscaled time: dividing deltaTime by timeScale undoes the slowdown, so
        // the effect lasts about four real seconds.
        while (weapon_timer > 0)
        {
            if (Time.timeScale != 0)
            {
                // During the first half second time eases from 1 down to 0.3: timer 4 gives 1,
                // 3.75 gives 0.65 and 3.5 gives 0.3. Between 3.5 and 0.5 timeScale is left as last
                // set.
                if (!(weapon_timer <= weapon_len - 0.5f))
                {
                    Time.timeScale = Mathf.Lerp(min_time_scale, 1, 2 * (weapon_timer - weapon_len + 0.5f));
                }
                else if (!(weapon_timer >= 0.5f))
                {
                    // During the last half second time eases back up: timer 0.5 gives 0.3 and
                    // timer 0 gives 1.
                    Time.timeScale = Mathf.Lerp(min_time_scale, 1, 2 * (0.5f - weapon_timer));

                    if (!bullet_speed_restored)
                    {
                        bullet_speed_restored = true;
                    }
                }
                weapon_timer -= Time.deltaTime / Time.timeScale;
            }
            yield return null;
        }

        // Returns to normal speed unless the game is paused, in which case timeScale stays 0.
        if (Time.timeScale != 0) Time.timeScale = 1;
        base.DeactivateWeapon();
        player_controller.s_instance.UpdateSpecialWeaponTextures();
    }

    public virtual IEnumerator PlayTimeWarpSoundEffects()
    {
        if (AudioListener.volume != 0)
            timewarp_sound.Play();

        float fade_time = 1f;
        float new_volume = default(float);

        // Fade-out: fade_time runs from 1 to 0, so the music volume drops linearly from the
        // setting to zero over about one real second.
        while (fade_time > 0)
        {
            if (Time.timeScale != 0)
            {
                new_volume = Mathf.Lerp(0, GuiSettings.GetMusicVolume(), fade_time);
                GuiSettings.s_instance.SetMusicVolume(new_volume);
                fade_time -= Time.deltaTime / Time.timeScale;
            }
            yield return null;
        }

        GuiSettings.GetMusic().Pause();
        // WaitForSeconds uses scaled time, so this silence lasts longer while time is slowed.
        yield return new WaitForSeconds(1f);
        GuiSettings.GetMusic().Play();

        fade_time = 0.5f;
        while (fade_time > 0)
        {
            if (Time.timeScale != 0)
            {
                // Fade-in over half a second: t = 2*(0.5 - fade_time) rises from 0 to 1.
                new_volume = Mathf.Lerp(0, GuiSettings.GetMusicVolume(), 2 * (0.5f - fade_time));
                GuiSettings.s_instance.SetMusicVolume(new_volume);
                fade_time -= Time.deltaTime / Time.timeScale;
            }
            yield return null;
        }

        // Sets the exact setting, because the loop can stop short of t = 1.
        GuiSettings.s_instance.SetMusicVolume(GuiSettings.GetMusicVolume());
    }
}
