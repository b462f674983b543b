/*
 * Shows or hides a set of sphere objects as a special weapon. The first object appears whenever
 * the weapon activates, and the rest appear only when the player's side-plane upgrade is not -1 or
 * when side planes are activated. Destroying the side planes or deactivating the weapon hides
 * every object, including the first.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Object = UnityEngine.Object;

[Serializable]
public class PlayerSpecialWeaponSphere : PlayerSpecialWeapon
{
    public GameObject[] special_weapon_gos;
    
    public PlayerSpecialWeaponSphere()
    {
    }
    
    public override void InitWeapon()
    {
        for (var i = 0; i < special_weapon_gos.Length; i++)
            special_weapon_gos[i].SetActive(false);
    }
    
    public override void SidePlanesDestroyed()
    {
        int i = 0;
        
        while (i < special_weapon_gos.Length)
        {
            special_weapon_gos[i].SetActive(false);
            i++;
        }
    }
    
    public override void SidePlanesActivated()
    {
        for (var i = 0; i < special_weapon_gos.Length; i++)
        {
            special_weapon_gos[i].SetActive(true);
            // Each object copies the first object's local rotation, so all spheres start aligned.
            special_weapon_gos[i].transform.localRotation = special_weapon_gos[0].transform.localRotation;
        }
    }
    
    public override void ActivateWeapon()
    {
        PlatformUtils.LockFingerId();
        PlatformUtils.ClearDoubleTapTimer();
        // Sets this weapon's bit in the shared static flags directly instead of calling the base
        // method. DeactivateWeapon clears the same bit.
        PlayerSpecialWeapon.s_special_weapons_flags |= m_weapon_flag;
        player_controller.s_instance.UpdateSpecialWeaponTextures();
        player_controller.s_instance.OnWeaponUpgrade();

        for (var i = 0; i < special_weapon_gos.Length; i++)
        {
            if (i == 0 || player_controller.s_instance.weapon_upgrade_side_planes != -1)
                special_weapon_gos[i].SetActive(true);
        }
    }
    
    public override void DeactivateWeapon()
    {
        s_special_weapons_flags &= ~m_weapon_flag;

        for (var i = 0; i < special_weapon_gos.Length; i++)
            special_weapon_gos[i].SetActive(false);
    }
}
