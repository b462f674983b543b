using UnityEngine;

/// <summary>
/// One weapon of the weapons shop list: the player's weapon of that type and slot type, with its
/// name, upgrade or ammo count and a mark while it is equipped on the active plane. A click
/// selects it in the shop.
/// </summary>
[System.Serializable]
public class GuiShopWeapon : MonoBehaviour
{
	public eSpecialWeaponType weapon_type = eSpecialWeaponType.SW_NONE;
	public eWeaponSlotType weapon_slot_type = eWeaponSlotType.WST_ACTIVE;
	public UILabel name_label;
	public UILabel upgrade_label;
	public UISprite weapon_sprite;
	public GameObject equipped_mark;

	public virtual PlayerSpecialWeapon GetSpecialWeapon()
	{
		return PlayerInventory.s_instance ? PlayerInventory.s_instance.GetWeapon(weapon_type, weapon_slot_type) : null;
	}

	public virtual void UpdateGui()
	{
		PlayerSpecialWeapon weapon = GetSpecialWeapon();
		if (!weapon)
			return;
		if (name_label)
			name_label.text = Localization.Get(weapon.gui_name);
		if (upgrade_label)
			upgrade_label.text = GuiShopWeaponSlot.GetUpgradeText(weapon);
		if (weapon_sprite && weapon.GetUISprite())
		{
			weapon_sprite.atlas = weapon.GetUISprite().atlas;
			weapon_sprite.spriteName = weapon.GetUISprite().spriteName;
		}
		if (equipped_mark)
			equipped_mark.SetActive(GuiShop.s_instance && GuiShop.s_instance.FindWeaponSlot(weapon));
	}

	public virtual void OnClick()
	{
		if (GuiShop.s_instance)
			GuiShop.s_instance.OnWeaponSelected(this);
	}
}
