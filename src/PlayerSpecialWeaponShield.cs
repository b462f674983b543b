/*
 * Shows the current plane model's shield object for the weapon's attack time, blinks it near the
 * end, then hides it. InitWeapon looks the shield up and hides it. ActivateWeapon runs
 * ActivateShield as a coroutine, which marks the weapon active through the base class, counts down
 * frame by frame, then deactivates it and refreshes the special-weapon textures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Object = UnityEngine.Object;

[Serializable]
public class PlayerSpecialWeaponShield : PlayerSpecialWeapon
{
	public AudioSource shield_sound;
	public float blick_time;
	
	private GameObject m_shield_go;
	
	public PlayerSpecialWeaponShield() => blick_time = 1.1f;

    public override void InitWeapon()
    {
        m_shield_go = player_controller.s_instance.plane_models_list[player_controller.s_plane_model_ix].shield;

        if (m_shield_go)
            m_shield_go.active = false;
    }
	
	public override void ActivateWeapon() => StartCoroutine_Auto(ActivateShield());
	
	public override IEnumerator ActivateShield()
    {
        // With no shield object the coroutine ends before the base activation, so nothing is
        // marked active.
        if (!m_shield_go)
            yield break;
        
        base.ActivateWeapon();
        
        if (AudioListener.volume != 0)
            shield_sound.Play();
        
        m_shield_go.active = true;
        float special_weapon_timer = attack_time;
        float blik_delta_time = 0;
        
        while (special_weapon_timer > 0)
        {
            special_weapon_timer -= Time.deltaTime;
            
            // Example: attack_time 5 and blick_time 1.1 give about 3.9 s of steady shield, then a
            // visibility toggle roughly every 0.1 s.
            if (special_weapon_timer < blick_time)
            {
                blik_delta_time += Time.deltaTime;
                
                if (blik_delta_time > 0.1f)
                {
                    blik_delta_time = 0;
                    m_shield_go.active = !m_shield_go.active;
                }
            }
            
            yield return null;
        }
        
        shield_sound.Stop();
        m_shield_go.active = false;
        
        base.DeactivateWeapon();
        
        player_controller.s_instance.UpdateSpecialWeaponTextures();
    }
}
