/*
 * Toggles a trail weapon on and off. Each activation flips this weapon's bit in the shared
 * special-weapon flags, then shows or hides the objects to match. Element 0 follows the flag
 * alone, while the later elements also depend on side planes, so the side-plane hooks touch only
 * indices from 1 up.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class PlayerSpecialWeaponTrail : PlayerSpecialWeapon
{
    public UnityEngine.GameObject[] special_weapon_gos;

    public override void InitWeapon()
    {
        for (int i = 0; i < Extensions.get_length(special_weapon_gos); i++)
        {
            special_weapon_gos[i].SetActiveRecursively(false);
        }
    }

    public override void SidePlanesDestroyed()
    {
        // Starts at 1, so element 0 stays as the flag left it.
        for (int i = 1; i < Extensions.get_length(special_weapon_gos); i++)
        {
            special_weapon_gos[i].SetActiveRecursively(false);
        }
    }

    public override void SidePlanesActivated()
    {
        for (int i = 1; i < Extensions.get_length(special_weapon_gos); i++)
        {
            special_weapon_gos[i].SetActiveRecursively(true);
        }
    }

    public override void ActivateWeapon()
    {
        PlatformUtils.LockFingerId();
        PlatformUtils.ClearDoubleTapTimer();
        // Flips this weapon's bit: with flags 0b0101 and m_weapon_flag 0b0100 the bit is set, so
        // the flags become 0b0001, and a second call restores 0b0101.
        PlayerSpecialWeapon.s_special_weapons_flags = (int) (PlayerSpecialWeapon.s_special_weapons_flags & m_weapon_flag) == 0
            ? PlayerSpecialWeapon.s_special_weapons_flags | m_weapon_flag
            : PlayerSpecialWeapon.s_special_weapons_flags & ~m_weapon_flag;

        player_controller.s_instance.UpdateSpecialWeaponTextures();
        player_controller.s_instance.OnWeaponUpgrade();
        for (int i = 0; i < Extensions.get_length(special_weapon_gos); i++)
        {
            // Elements after 0 are updated only when weapon_upgrade_side_planes is not -1;
            // otherwise they keep their current state.
            if (i == 0 || player_controller.s_instance.weapon_upgrade_side_planes != -1)
            {
                special_weapon_gos[i].SetActiveRecursively(!((PlayerSpecialWeapon.s_special_weapons_flags & m_weapon_flag)
                                                             == 0L));
            }
        }
    }
}
