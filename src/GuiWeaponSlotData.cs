/*
 * Holds the shop's weapon slot list and lets callers refresh every slot, find one by weapon or by
 * slot index, or hide every unequip button.
 */
using UnityScript.Lang;

[System.Serializable]
public class GuiWeaponSlotData
{
  public GuiShopWeaponSlot[] m_gui_weapon_slots;
  public GuiShopWeaponSlot m_selected_slot;

  public virtual void UpdateGui()
  {
    if (m_gui_weapon_slots == null)
      return;
    
    for (int i = 0; i < m_gui_weapon_slots.Length; ++i)
      m_gui_weapon_slots[i].UpdateGui();
  }
  
  public virtual GuiShopWeaponSlot FindWeaponSlot(PlayerSpecialWeapon _special_weapon)
	{
	  if (m_gui_weapon_slots == null)
	    return null;
	  
	  // Slots without a ui_toggle are skipped; the first match wins, and null means no slot
	  // matched or the array is null.
	  for (int i = 0; i < m_gui_weapon_slots.Length; ++i)
	    if (m_gui_weapon_slots[i].ui_toggle && m_gui_weapon_slots[i].GetSpecialWeapon() == _special_weapon)
	      return m_gui_weapon_slots[i];
	  
	  return null;
	}
	
	public virtual GuiShopWeaponSlot FindSlotByIndex(int _slot_ix)
	{
	  if (m_gui_weapon_slots == null)
	    return null;
	  
	  // Same rules as FindWeaponSlot, but matching slot_ix instead of the weapon.
	  for (int i = 0; i < m_gui_weapon_slots.Length; ++i)
	    if (m_gui_weapon_slots[i].ui_toggle && m_gui_weapon_slots[i].slot_ix == _slot_ix)
	      return m_gui_weapon_slots[i];
	  
	  return null;
	}
	
	public virtual void DisableAllEquipButtons()
	{
	  if (m_gui_weapon_slots == null)
	    return;
	  
	  // Slots with no unequip button are skipped.
	  for (int i = 0; i < m_gui_weapon_slots.Length; ++i)
	    if (m_gui_weapon_slots[i].unequip_button)
	      m_gui_weapon_slots[i].unequip_button.SetActive(false);
	}
}
