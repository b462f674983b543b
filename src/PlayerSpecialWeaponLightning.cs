/*
 * Fires a horizontal lightning beam along the player's facing for up to seven seconds and damages
 * every collider it hits on each frame. ActivateLightning spends one upgrade level and sets this
 * weapon's bit in s_special_weapons_flags. It ends early if that bit is cleared elsewhere, and on
 * exit it hides the effect and clears the bit.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PlayerSpecialWeaponLightning : PlayerSpecialWeapon
{
	public ParticleEmitter special_weapon_lighting;

	public AudioSource lighting_sound;

	[NonSerialized]
	public static int s_lighting_layer_mask = 4608;

	public override void InitWeapon()
	{
		if (special_weapon_lighting)
		{
			special_weapon_lighting.gameObject.active = false;
		}
	}

	public override void ActivateWeapon()
	{
		StartCoroutine_Auto(ActivateLightning());
	}

	public override System.Collections.IEnumerator ActivateLightning()
	{
		if (!special_weapon_lighting)
		{
			yield break;
		}
		PlatformUtils.LockFingerId();
		PlatformUtils.ClearDoubleTapTimer();
		// The level never drops below 0.
		upgrade = Mathf.Max(0, upgrade - 1);
		s_special_weapons_flags |= m_weapon_flag;
		player_controller.s_instance.UpdateSpecialWeaponTextures();
		if (AudioListener.volume != 0)
		{
			lighting_sound.Play();
		}
		Vector3 direction = default(Vector3);
		float time_left = 7f;
		special_weapon_lighting.gameObject.active = true;
		special_weapon_lighting.Emit(1);
		Transform lightning_transform = special_weapon_lighting.transform;
		// The loop runs once per frame until the time runs out or another piece of code clears
		// this weapon's flag.
		while (time_left > 0 && (s_special_weapons_flags & m_weapon_flag) != 0)
		{
			time_left -= Time.deltaTime;
			direction = player_controller.s_player_transform.forward;
			// Zeroing y keeps the beam level even when the player is pitched.
			direction.y = 0;
			RaycastHit[] hits = Physics.RaycastAll(player_controller.s_player_transform.position, direction.normalized, 200f, s_lighting_layer_mask);
			if (hits.get_length() != 0)
			{
				// Set only while damage is sent, so handlers can credit the hits to lightning.
				Stats.s_weapon_type = eSpecialWeaponType.SW_LIGHTING;
				for (int i = 0; i < hits.get_length(); i++)
				{
					// Each frame deals deltaTime × 5 damage, which is 5 per second, so a target
					// hit for all seven seconds takes about 35.
					hits[i].collider.gameObject.SendMessage("OnDamage", Time.deltaTime * 5f, SendMessageOptions.DontRequireReceiver);
				}
				Stats.s_weapon_type = eSpecialWeaponType.SW_NONE;
			}
			lightning_transform.forward = direction;
			yield return null;
		}
		lighting_sound.Stop();
		special_weapon_lighting.ClearParticles();
		special_weapon_lighting.gameObject.active = false;
		s_special_weapons_flags &= ~m_weapon_flag;
		player_controller.s_instance.UpdateSpecialWeaponTextures();
	}
}
