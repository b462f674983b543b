/*
 * Shows one special-weapon button on the HUD. SetSpecialWeapon stores the weapon and redraws, and
 * UpdateGui copies its icon, ammo count and activability into the sprite, label and glow.
 * OnWeaponClick either activates the weapon through GuiHud or, when the glow marks the weapon as
 * empty, opens GuiHud's ammo-purchase dialog.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class GuiHudWeaponSlot : MonoBehaviour {
	public int slot_ix;
	public UISprite  weapon_sprite;
	public UILabel  upgrade_label;
	public GameObject  button_glow;
	private PlayerSpecialWeapon  m_special_weapon;
	private PlayerWeaponUpgradeInfo  m_upgrade_info;
	
	public GuiHudWeaponSlot() {
	}

	public virtual void UpdateGui() {
		
		if (m_special_weapon) {
			// Slot 666 always draws at full alpha; other slots dim to 0.25 while their weapon
			// cannot be activated.
			float _alpha = (m_special_weapon.IsActivable() || slot_ix == 666) ? 1f : 0.25f;
			
			if (weapon_sprite && m_special_weapon.GetUISprite()) {
				weapon_sprite.atlas = m_special_weapon.GetUISprite().atlas;
				weapon_sprite.spriteName = m_special_weapon.GetUISprite().spriteName;
			}
			if (upgrade_label) {
				if (m_special_weapon.weapon_type == eSpecialWeaponType.SW_BOMB)
					upgrade_label.gameObject.SetActive(false);
				else {
					upgrade_label.gameObject.SetActive(true);
					upgrade_label.text = m_special_weapon.GetAmmo().ToString();
				}
			}
			
			weapon_sprite.gameObject.SetActive(true);
			weapon_sprite.alpha = _alpha;
			
			if (button_glow) {
				// The glow marks an empty, inactive weapon outside the tutorial, and OnWeaponClick
				// reads it to decide whether to offer ammo.
				if (m_special_weapon.GetAmmo() == 0 && !m_special_weapon.IsWeaponActive() && !globals.s_tutorial)
					button_glow.SetActive(true);
				else
					button_glow.SetActive(false);
			}
		}
		else
			weapon_sprite.gameObject.SetActive(false);
	}
	
	public virtual PlayerSpecialWeapon  SetSpecialWeapon(object _player_special_weapon) {
		m_special_weapon = (PlayerSpecialWeapon) Boo.Lang.Runtime.RuntimeServices.Coerce(_player_special_weapon, typeof(PlayerSpecialWeapon));
		UpdateGui();
		return null;
	}
	
	public virtual PlayerSpecialWeapon  GetSpecialWeapon() {
		return m_special_weapon;
	}

	public virtual void OnWeaponClick() {
		if (slot_ix == 666) { // main weapon
			player_controller.s_instance.GetActivePlaneModel().ActivateNextMainWeapon();
		} else {
			if (m_special_weapon) {
				if (m_special_weapon.IsActivable())
					GuiHud.s_instance.WeaponActivated(m_special_weapon);
				else if (button_glow && button_glow.active)
					GuiHud.s_instance.ShowBuyWeaponAmmoDialog(m_special_weapon);
			}
		}
	}

	
	public virtual void Main() {}
}
