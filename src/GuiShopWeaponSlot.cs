using UnityEngine;

/// <summary>
/// One weapon slot of the active plane: entry slot_ix of the plane's weapons of weapon_slot_type.
/// Equipping writes that entry and saves the plane's slots; buying pays the next upgrade (or one
/// ammo) of the selected weapon with coins.
/// </summary>
[System.Serializable]
public class GuiShopWeaponSlot : MonoBehaviour
{
	public eWeaponSlotType weapon_slot_type = eWeaponSlotType.WST_ACTIVE;
	public int slot_ix;
	public UIToggle ui_toggle;
	public GameObject unequip_button;
	public UISprite weapon_sprite;
	public UILabel upgrade_label;
	public UILabel price_label;

	private PlayerSpecialWeapon[] GetPlaneSlots(out PlayerPlaneModel _plane)
	{
		_plane = player_controller.s_instance ? player_controller.s_instance.GetActivePlaneModel() : null;
		PlayerSpecialWeapon[] slots = _plane ? _plane.GetSlotWeapons(weapon_slot_type) : null;
		return (slots != null && slot_ix >= 0 && slot_ix < slots.Length) ? slots : null;
	}

	public virtual PlayerSpecialWeapon GetSpecialWeapon()
	{
		PlayerPlaneModel plane;
		PlayerSpecialWeapon[] slots = GetPlaneSlots(out plane);
		return slots == null ? null : slots[slot_ix];
	}

	/// <summary>
	/// Puts the weapon (null empties the slot; one never bought is refused) in this slot, taking it
	/// out of any other slot of the plane, then saves and reloads the plane's slots so the mission
	/// flies with them.
	/// </summary>
	public virtual void EquipItem(GuiShopWeapon _weapon)
	{
		PlayerPlaneModel plane;
		PlayerSpecialWeapon[] slots = GetPlaneSlots(out plane);
		if (slots == null)
			return;
		PlayerSpecialWeapon weapon = _weapon ? _weapon.GetSpecialWeapon() : null;
		if (weapon && weapon.upgrade < 0)
			return;	// never bought
		if (weapon)
		{
			for (int i = 0; i < slots.Length; i++)
			{
				if (slots[i] == weapon)
					slots[i] = null;
			}
		}
		slots[slot_ix] = weapon;
		plane.SaveState();
		plane.LoadState();
		if (GuiShop.s_instance)
			GuiShop.s_instance.UpdateGui();
	}

	public static bool CanBuy(PlayerSpecialWeapon _weapon)
	{
		return _weapon.UsingAmmo() ? _weapon.GetAmmo() < _weapon.GetMaxAmmo() : _weapon.upgrade < _weapon.max_upgrade;
	}

	public static int GetPrice(PlayerSpecialWeapon _weapon)
	{
		PlayerWeaponUpgradeInfo info = _weapon.GetNextUpgradeInfo();
		return info ? info.GetPrice() : 0;
	}

	public static string GetUpgradeText(PlayerSpecialWeapon _weapon)
	{
		return Mathf.Max(0, _weapon.GetUpgradeOrAmmo()) + " / " + _weapon.GetMaxUpgradeOrAmmo();
	}

	/// <summary>
	/// Buys for the weapon selected in the shop, else for the one in this slot. A short purse opens
	/// the "not enough coins" page; a bought weapon not yet on the plane goes into this slot when
	/// it is empty.
	/// </summary>
	public virtual void BuyItem()
	{
		GuiShopWeapon selected = GuiShop.s_instance ? GuiShop.s_instance.GetSelectedWeapon() : null;
		PlayerSpecialWeapon weapon = selected ? selected.GetSpecialWeapon() : null;
		if (!weapon)
			weapon = GetSpecialWeapon();
		if (!weapon || !CanBuy(weapon))
			return;
		int price = GetPrice(weapon);
		if (PlayerInventory.GetCoins() < price)
		{
			GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_SHOP_NOT_ENOUGH_COINS);
			return;
		}
		PlayerInventory.AddCoins(-price);
		weapon.AddAmmoOrUpgrade(1);
		PlayerInventory.s_instance.SaveState();
		Analytics.OnBuyItem(weapon.weapon_type.ToString(), 1, weapon.UsingAmmo() ? "Ammo" : "Upgrade", price, CurrencyType.CT_COINS.ToString());
		if (selected && !GetSpecialWeapon() && !(GuiShop.s_instance && GuiShop.s_instance.FindWeaponSlot(weapon)))
			EquipItem(selected);
		if (GuiShop.s_instance)
			GuiShop.s_instance.UpdateGui();
	}

	public virtual void UpdateGui()
	{
		PlayerSpecialWeapon weapon = GetSpecialWeapon();
		if (weapon_sprite)
		{
			weapon_sprite.gameObject.SetActive(weapon);
			if (weapon && weapon.GetUISprite())
			{
				weapon_sprite.atlas = weapon.GetUISprite().atlas;
				weapon_sprite.spriteName = weapon.GetUISprite().spriteName;
			}
		}
		if (upgrade_label)
			upgrade_label.text = weapon ? GetUpgradeText(weapon) : " ";
		if (price_label)
			price_label.text = weapon && CanBuy(weapon) ? GetPrice(weapon).ToString() : " ";
		if (unequip_button)
			unequip_button.SetActive(weapon && ui_toggle && ui_toggle.value);
	}

	public virtual void OnClick()
	{
		if (GuiShop.s_instance)
			GuiShop.s_instance.OnWeaponSlotSelected(this);
	}
}
