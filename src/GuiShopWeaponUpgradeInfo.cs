using UnityEngine;

/// <summary>
/// The panel telling of the weapon selected in the shop: its name, what its next upgrade gives,
/// that upgrade's price and how far it is upgraded.
/// </summary>
[System.Serializable]
public class GuiShopWeaponUpgradeInfo : MonoBehaviour
{
	public UILabel name_label;
	public UILabel description_label;
	public UILabel price_label;
	public UILabel upgrade_label;

	public virtual void UpdateGui()
	{
		GuiShopWeapon selected = GuiShop.s_instance ? GuiShop.s_instance.GetSelectedWeapon() : null;
		PlayerSpecialWeapon weapon = selected ? selected.GetSpecialWeapon() : null;
		if (!weapon)
		{
			if (name_label)
				name_label.text = " ";
			if (description_label)
				description_label.text = " ";
			if (price_label)
				price_label.text = " ";
			if (upgrade_label)
				upgrade_label.text = " ";
			return;
		}
		PlayerWeaponUpgradeInfo info = weapon.GetNextUpgradeInfo();
		if (name_label)
			name_label.text = Localization.Get(weapon.gui_name);
		if (description_label)
			description_label.text = Localization.Get(info && !string.IsNullOrEmpty(info.description) ? info.description : weapon.gui_description);
		if (price_label)
			price_label.text = GuiShopWeaponSlot.CanBuy(weapon) ? GuiShopWeaponSlot.GetPrice(weapon).ToString() : " ";
		if (upgrade_label)
			upgrade_label.text = GuiShopWeaponSlot.GetUpgradeText(weapon);
	}
}
