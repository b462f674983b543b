/*
 * Runs a timed tail-gunner power-up. Activation starts a coroutine that marks the weapon active,
 * starts the shared TailGunnerController's activation and shows the weapon's objects for
 * weapon_time. It then hides them, waits for the controller's deactivation to finish and marks the
 * weapon inactive.
 */
using System;
using System.Collections;
using UnityScript.Lang;

[Serializable]
public class PlayerSpecialWeaponTailGunner : PlayerSpecialWeapon
{
    public UnityEngine.GameObject[] special_weapon_gos;
    public float weapon_time = 15f;

    public override void InitWeapon()
    {
        for (int i = 0; i < Extensions.get_length(special_weapon_gos); i++)
        {
            special_weapon_gos[i].SetActive(false);
        }
    }

    public override void ActivateWeapon()
    {
        if (TailGunnerController.s_instance)
        {
            // Without a controller instance nothing happens, so the weapon is never marked active.
            StartCoroutine_Auto(ActivateTailGunnerTimed());
        }
    }

    public virtual IEnumerator ActivateTailGunnerTimed()
    {
        base.ActivateWeapon();
        StartCoroutine_Auto(TailGunnerController.s_instance.TailGunnerActivate(true, true));
        for (int i = 0; i < Extensions.get_length(special_weapon_gos); i++)
        {
            special_weapon_gos[i].SetActive(true);
        }

        // WaitForSeconds counts scaled game time, so any slowdown stretches these 15 seconds.
        yield return new UnityEngine.WaitForSeconds(weapon_time);

        for (int i = 0; i < Extensions.get_length(special_weapon_gos); i++)
        {
            special_weapon_gos[i].SetActive(false);
        }

        // The yield waits for the controller's deactivation to complete before the weapon is
        // released and textures refreshed; the activation started above is not awaited.
        yield return StartCoroutine_Auto(TailGunnerController.s_instance.TailGunnerActivate(false, true));

        base.DeactivateWeapon();
        player_controller.s_instance.UpdateSpecialWeaponTextures();
    }
}
