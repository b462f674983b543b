/*
 * Turns flame emitters on while the weapon is active. With attack_time set, a coroutine switches
 * them off again after that many seconds and, for weapons with cannons disabled, swaps the main
 * weapon out for side weapon 2 in the meantime.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using Boo.Lang;

[System.Serializable]
public class PlayerSpecialWeaponFlamethrower : PlayerSpecialWeapon
{
	public ParticleEmitter[] flame_particle_emitters;

    public override void InitWeapon()
    {
		for(int i = 0; i < flame_particle_emitters.Length; i++)
		{
			flame_particle_emitters[i].gameObject.active = false;
			flame_particle_emitters[i].ClearParticles();
		}
    }

    public override void ActivateWeapon()
    {
		// Without emitters it returns before the base, so no ammo is spent and no bit is set.
		if(flame_particle_emitters.Length == 0)
			return;
        base.ActivateWeapon();
		for(int i = 0; i < flame_particle_emitters.Length; i++)
		{
            if (!flame_particle_emitters[i].gameObject.active)
            {
				flame_particle_emitters[i].gameObject.active = true;
            }
			flame_particle_emitters[i].emit = true;
		}	
		// An attack_time of 0 keeps the flames on until DeactivateWeapon is called.
		if(attack_time != 0)
			StartCoroutine(ActivateWeaponTimed());
    }
	
	public virtual IEnumerator ActivateWeaponTimed()
	{
		if(!cannons_enabled)
		{
			player_controller.s_instance.GetActivePlaneModel().DeactivateMainWeapon();
			player_controller.s_instance.GetActivePlaneModel().ActivateSideWeapon2(true);
		}
		
		yield return new WaitForSeconds(attack_time);
		// Deactivates first, then brings back the main weapon and refreshes the textures for the
		// new state.
		DeactivateWeapon();
		if(!cannons_enabled)
			player_controller.s_instance.GetActivePlaneModel().ActivateMainWeapon();
		player_controller.s_instance.UpdateSpecialWeaponTextures();
	}
	
    public override void DeactivateWeapon()
    {
        base.DeactivateWeapon();
        for (int i = 0; i < flame_particle_emitters.Length; i++)
		{
            // Only emission stops; the emitter objects stay active.
            flame_particle_emitters[i].emit = false;
		}
    }
}
