/*
 * Drives the weapon and plane shop screen. Awake registers the component as the static instance
 * and collects child weapon, coin-pack, upgrade-info and slot widgets. It groups the slots into
 * nine per-type GuiWeaponSlotData buckets. Selection handlers keep m_selected_weapon and
 * m_last_selected_slot in step with the toggles, and most paths end in UpdateGui, which refreshes
 * every child widget and the plane purchase controls. Coin purchases come in through the static
 * AddPurchasedCoins, which refreshes the live instance only if one exists. OnHideShop restores
 * time scale, sound and the player's weapons before deactivating the screen.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GuiShop : MonoBehaviour
{
	public UIPlayTween play_tween_fade_in;
	public UIToggle equip_button;

	public UIToggle shop_tab_ui_toggle;
	public UIToggle main_weapon_ui_toggle;
	public GameObject buy_plane;
	public UILabel plane_price_label;
	public GuiMessageBox message_box;
	public UIToggle coins_ui_toggle;

	/// <summary>
	/// Set in Awake and cleared by ClearStaticData, so GetInstance returns null before any shop has
	/// woken or after a reset.
	/// </summary>
	[System.NonSerialized]
	public static GuiShop s_instance;
	public UIToggle debug_buy_ui_toggle;

	public GuiShopPlaneIconData[] plane_icons;

	public GameObject buy_item_effect_root;

	private GuiShopWeapon[] m_gui_weapons;

	private GuiShopCoins[] m_gui_coins;

	private GuiShopWeapon m_selected_weapon;

	/// <summary>
	/// One bucket per slot type, indexed by the enum value cast to int. Awake fills all 9 entries,
	/// so every m_slots_data[(int)slot_type] lookup relies on slot types staying below 9.
	/// </summary>
	private GuiWeaponSlotData[] m_slots_data = new GuiWeaponSlotData[9];

	/// <summary>
	/// The slot chosen most recently across all types. GetSelectedSlot and OnUnequipItem use it.
	/// </summary>
	private GuiShopWeaponSlot m_last_selected_slot;

	private GuiShopWeaponUpgradeInfo[] m_gui_weapon_upgrade_infos;

	[System.NonSerialized]
	private static bool s_unibiller_initialized;

	public GuiShop()
	{
	}


	public static GuiShop GetInstance()
	{
		return s_instance;
	}

	public static void ClearStaticData()
	{
		s_instance = null;
	}

	public virtual void Awake()
	{
		s_instance = this;

		// The true argument includes inactive children, so widgets on hidden tabs are collected
		// too.
		m_gui_weapons = gameObject.GetComponentsInChildren<GuiShopWeapon>(true);
		m_gui_coins = gameObject.GetComponentsInChildren<GuiShopCoins>(true);
		m_gui_weapon_upgrade_infos = gameObject.GetComponentsInChildren<GuiShopWeaponUpgradeInfo>(true);

		GuiShopWeaponSlot[] weapon_slots = gameObject.GetComponentsInChildren<GuiShopWeaponSlot>(true);
		// For each type value 0 to 8, scans every slot. A slot whose type casts outside that range
		// is never bucketed. A bucket's default selection is its first slot in child order that
		// has a ui_toggle. A type with no slots keeps a null slot array and a null selection.
		for (int _type = 0; _type < 9; ++_type) {
			List<GuiShopWeaponSlot> slot_list = new List<GuiShopWeaponSlot>();
			foreach (GuiShopWeaponSlot _weapon_slot in weapon_slots) {
				if ((int)_weapon_slot.weapon_slot_type == _type) {
					slot_list.Add(_weapon_slot);
				}
			}
			m_slots_data[_type] = new GuiWeaponSlotData();
			if (slot_list.Count > 0) {
				m_slots_data[_type].m_gui_weapon_slots = slot_list.ToArray();
				foreach (GuiShopWeaponSlot _weapon_slot in m_slots_data[_type].m_gui_weapon_slots) {
					if (_weapon_slot.ui_toggle) {
						m_slots_data[_type].m_selected_slot = _weapon_slot;
						break;
					}
				}
			}
		}
		
		if(message_box)
			message_box.Init();
	}

	public virtual void Start()
	{
		OnShowShop();
	}

	/// <summary>
	/// Credits coins by item id: coins_1 gives 10000, coins_2 gives 50000 and coins_3 gives 100000.
	/// Any other id credits nothing but still shows the purchased message and notifies the revive
	/// screen. Because it is static, it runs even with no shop open and refreshes the GUI only when
	/// s_instance is set.
	/// </summary>
	public static void AddPurchasedCoins(string _item_id, string _item_name)
	{
		switch (_item_id) {
		case "coins_1": PlayerInventory.AddCoins(10000); break;
		case "coins_2": PlayerInventory.AddCoins(50000); break;
		case "coins_3": PlayerInventory.AddCoins(100000); break;
		}
		GuiMessageBox.ShowModal(_item_name + " Purchased.");
		GuiRevive.OnPurchaseDone();

		if(s_instance) s_instance.UpdateGui();
	}
	
	//
	// PUBLIC
	//
	public virtual void OnShowShop()
	{
		UpdateGui();

		UpdateGui();
		
		// Outside the main menu the shop tab is switched on.
		if( ! Missions.IsMainMenuLoaded() && shop_tab_ui_toggle)
			shop_tab_ui_toggle.value = true;

		if(play_tween_fade_in) play_tween_fade_in.Play(true);
		
		if(debug_buy_ui_toggle) debug_buy_ui_toggle.value = globals.s_buy_debug;

		if(buy_item_effect_root) buy_item_effect_root.SetActive(false);
	}

	/// <summary>
	/// Undoes the pause before hiding: it restores timeScale to 1, unpauses, resumes music and
	/// sends OnWeaponUpgrade to the player. It then reinitialises the active plane's weapons so
	/// shop changes apply, and refreshes the HUD.
	/// </summary>
	public virtual void OnHideShop()
	{
		PlatformUtils.GuiAdsOffsetReset();

		Time.timeScale = 1.0f;
		player_controller.s_paused = false;
		player_controller.PlayMusicAndSounds(true);
		if(player_controller.s_player) player_controller.s_player.SendMessage("OnWeaponUpgrade");

		// update weapons - cannons
		player_controller.s_instance.GetActivePlaneModel().InitWeapons();

		GuiHud.UpdateGui();

		
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Refreshes player info, each weapon, coin pack and upgrade-info widget, and all 9 slot
	/// buckets. The buy-plane control is shown only while the active plane is unpurchased, and its
	/// label gets the plane's coin price.
	/// </summary>
	public virtual void UpdateGui()
	{
		GuiMainMenu.UpdateGuiPlayerInfoStatic();
		
		foreach (GuiShopWeapon _weapon in m_gui_weapons) {
			_weapon.UpdateGui();
		}

		foreach(GuiShopCoins _coins in m_gui_coins)
		{
			_coins.UpdateGui();
		}
		foreach(GuiShopWeaponUpgradeInfo _info in m_gui_weapon_upgrade_infos)
		{
			_info.UpdateGui();
		}

		for (int i = 0; i < 9; ++i) {
			m_slots_data[i].UpdateGui();
		}

		if(buy_plane) buy_plane.SetActive( ! player_controller.s_instance.GetActivePlaneModel().IsPurchased() );
		if(plane_price_label) plane_price_label.text = player_controller.s_instance.GetActivePlaneModel().price_coins.ToString();
	}

	public virtual void UpdateRestBuyButtons(GuiShopWeaponSlot _sender)
	{
	}

	/// <summary>
	/// Returns null for a null weapon; otherwise it searches only the bucket for that weapon's slot
	/// type.
	/// </summary>
	public virtual GuiShopWeaponSlot FindWeaponSlot(PlayerSpecialWeapon _special_weapon)
	{
		if ( ! _special_weapon)
			return null;
		return m_slots_data[(int)_special_weapon.slot_type].FindWeaponSlot(_special_weapon);
	}

	/// <summary>
	/// Moves the slot selection to the slot already holding the chosen weapon, or falls back to the
	/// bucket's current selection. A slot found either way becomes both the bucket's and the shop's
	/// last selection, and its toggle is switched on.
	/// </summary>
	public virtual void OnWeaponSelected(GuiShopWeapon _sender)
	{
		m_selected_weapon = _sender;

		GuiShopWeaponSlot _selected_slot = null;
		if (m_selected_weapon && m_selected_weapon.GetSpecialWeapon()) {
			GuiWeaponSlotData _data = m_slots_data[(int)m_selected_weapon.GetSpecialWeapon().slot_type];
			_selected_slot = _data.FindWeaponSlot(m_selected_weapon.GetSpecialWeapon());
			if ( ! _selected_slot)
				_selected_slot = _data.m_selected_slot;

			if (_selected_slot) {
				_data.m_selected_slot = _selected_slot;
				if (_selected_slot.ui_toggle)
					_selected_slot.ui_toggle.value = true;
				m_last_selected_slot = _selected_slot;
			}
		}

		UpdateGui();
	}

	/// <summary>
	/// Works the opposite way to OnWeaponSelected: it picks the weapon widget that matches a chosen
	/// slot.
	/// </summary>
	public virtual void OnWeaponSlotSelected(GuiShopWeaponSlot _selected_slot)
	{
		if ( ! _selected_slot)
			return;
	
		if(shop_tab_ui_toggle) shop_tab_ui_toggle.value = true;
	
		// A slot with no toggle of its own is replaced by the bucket's slot with the same slot_ix.
		// If none exists, the method stops.
		if ( ! _selected_slot.ui_toggle) {
			_selected_slot = m_slots_data[(int)_selected_slot.weapon_slot_type].FindSlotByIndex(_selected_slot.slot_ix);
			if (_selected_slot && _selected_slot.ui_toggle)
				_selected_slot.ui_toggle.value = true;
		}
		
		if ( ! _selected_slot)
			return;

		m_slots_data[(int)_selected_slot.weapon_slot_type].m_selected_slot = _selected_slot;
		
		// A filled slot selects the widget holding the same special weapon. An empty slot selects
		// the first widget, in child order, whose weapon fits the slot type.
		if (_selected_slot.GetSpecialWeapon()) {
			foreach (GuiShopWeapon _weapon in m_gui_weapons) {
				if (_weapon.GetSpecialWeapon() && _weapon.GetSpecialWeapon() == _selected_slot.GetSpecialWeapon()) {
					m_selected_weapon = _weapon;
					UIToggle _toggle = (UIToggle)m_selected_weapon.gameObject.GetComponent(typeof(UIToggle));
					if (_toggle)
						_toggle.value = true;

					break;
				}
			}
		} else {
			foreach (GuiShopWeapon _weapon in m_gui_weapons) {
				if (_weapon.GetSpecialWeapon() && _weapon.GetSpecialWeapon().slot_type == _selected_slot.weapon_slot_type) {
					m_selected_weapon = _weapon;

					UIToggle _toggle = (UIToggle)m_selected_weapon.gameObject.GetComponent(typeof(UIToggle));
					if (_toggle)
						_toggle.value = true;
					break;
				}
			}
		}
		
		m_last_selected_slot = _selected_slot;

		UpdateEquipButton(_selected_slot);
	}

	/// <summary>
	/// Does not use its argument: it always hides the equip button and then refreshes the whole
	/// GUI.
	/// </summary>
	public virtual void UpdateEquipButton(GuiShopWeaponSlot _selected_slot)
	{
		if(equip_button)
			equip_button.gameObject.SetActive(false);

		UpdateGui();
	}

	/// <summary>
	/// Equips the selected weapon into the first empty slot of its type, found by searching for a
	/// null weapon. It does nothing if the weapon is already equipped in that type. With no free
	/// slot nothing is equipped, but the GUI is still refreshed.
	/// </summary>
	public virtual void AddWeaponToEmptySlot()
	{
		if ( ! m_selected_weapon || ! m_selected_weapon.GetSpecialWeapon())
			return;
		GuiWeaponSlotData _data = m_slots_data[(int)m_selected_weapon.GetSpecialWeapon().slot_type];
		if (_data.FindWeaponSlot(m_selected_weapon.GetSpecialWeapon()))
			return;
		GuiShopWeaponSlot first_free_slot = _data.FindWeaponSlot(null);
		if (first_free_slot) {
			first_free_slot.EquipItem(m_selected_weapon);
			if (first_free_slot.ui_toggle)
				first_free_slot.ui_toggle.value = true;
		}
		
		UpdateEquipButton(first_free_slot);
	}

	/// <summary>
	/// Clears whichever slot of the weapon's type holds the selected weapon. The refresh runs even
	/// when no slot held it.
	/// </summary>
	public virtual void RemoveWeaponFromSlot()
	{
		if ( ! m_selected_weapon || ! m_selected_weapon.GetSpecialWeapon())
			return;

		GuiWeaponSlotData _data = m_slots_data[(int)m_selected_weapon.GetSpecialWeapon().slot_type];

		GuiShopWeaponSlot _selected_slot = _data.FindWeaponSlot(m_selected_weapon.GetSpecialWeapon());
		if (_selected_slot) {
			_selected_slot.EquipItem(null);
			if (_selected_slot.ui_toggle)
				_selected_slot.ui_toggle.value = true;
		}

		UpdateEquipButton(_selected_slot);
	}

	public virtual void OnEquipItem()
	{
	}

	/// <summary>
	/// Unlike AddWeaponToEmptySlot, this targets the bucket's selected slot rather than the first
	/// free one.
	/// </summary>
	public virtual void OnEquipItemHack()
	{
		print("OnEquipItem()");
		if (m_selected_weapon && m_selected_weapon.GetSpecialWeapon()) {
			GuiWeaponSlotData _data = m_slots_data[(int)m_selected_weapon.GetSpecialWeapon().slot_type];
			if (_data.m_selected_slot)
				_data.m_selected_slot.EquipItem(m_selected_weapon);
		}
	}
	
	/// <summary>
	/// Clears the last selected slot, whatever weapon the shop currently has selected.
	/// </summary>
	public virtual void OnUnequipItem()
	{
		print("OnUnEquipItem()");
		if (m_last_selected_slot)
			m_last_selected_slot.EquipItem(null);
	}

	public virtual GuiShopWeaponSlot GetSelectedSlot()
	{
		return m_last_selected_slot;
	}

	public virtual GuiShopWeapon GetSelectedWeapon()
	{
		return m_selected_weapon;
	}

	/// <summary>
	/// Linear search that returns the first widget of the type. It returns null before Awake has
	/// built the list.
	/// </summary>
	public virtual GuiShopWeapon GetGuiWeapon(eSpecialWeaponType _weapon_type)
	{
		if (m_gui_weapons == null)
			return null;
		for (int i = 0; i < m_gui_weapons.Length; ++i) {
			if (m_gui_weapons[i] && m_gui_weapons[i].weapon_type == _weapon_type)
				return m_gui_weapons[i];
		}
		return null;
	}

	/// <summary>
	/// Has effect only in debug or buy-debug mode.
	/// </summary>
	public virtual void OnResetInventory()
	{
		if ( ! globals.s_debug && ! globals.s_buy_debug)
			return;

		if (player_controller.s_instance) {
			print("Reset Inventory");
			player_controller.s_instance.ClearInventorySavedState();
		}
	}

	/// <summary>
	/// Buys the active plane only when the balance covers the price; otherwise nothing happens. For
	/// example, 1200 coins against a price of 1000 leaves 200, and an exact balance leaves 0. The
	/// price is deducted by adding its negative, then the inventory is saved.
	/// </summary>
	public virtual void OnBuyPlane()
	{	
		int _price = player_controller.s_instance.GetActivePlaneModel().price_coins;
		if (PlayerInventory.GetCoins() >= _price) {
			PlayerInventory.AddCoins( - _price );
			player_controller.s_instance.GetActivePlaneModel().Purchase();
			player_controller.s_instance.SaveInventoryState();
			UpdateGui();
		}
	}

	/// <summary>
	/// Entering the shop tab always resets to the main weapon tab.
	/// </summary>
	public virtual void OnShopTabClicked()
	{
		if(main_weapon_ui_toggle)
			main_weapon_ui_toggle.value = true;
		
		WeaponTabClicked(eWeaponSlotType.WST_MAIN);
	}

	public virtual void OnWeaponTabMainClicked()
	{
		WeaponTabClicked(eWeaponSlotType.WST_MAIN);
	}

	public virtual void OnWeaponTabActiveClicked()
	{
		WeaponTabClicked(eWeaponSlotType.WST_ACTIVE);
	}

	public virtual void OnWeaponTabPasiveClicked()
	{
		WeaponTabClicked(eWeaponSlotType.WST_PASIVE);
	}

	public virtual void OnWeaponTabSidePlanesClicked()
	{
		WeaponTabClicked(eWeaponSlotType.WST_SIDE_PLANES);
	}

	/// <summary>
	/// Restores the tab bucket's remembered slot and makes it the last selected slot. When the
	/// bucket has no remembered slot, m_last_selected_slot keeps its previous value.
	/// </summary>
	private void WeaponTabClicked(eWeaponSlotType _slot_type)
	{
		GuiWeaponSlotData _weapon_data = m_slots_data[(int)_slot_type];
		GuiShopWeaponSlot _selected_slot = _weapon_data.m_selected_slot;
		if (_selected_slot) {
			if (_selected_slot.ui_toggle)
				_selected_slot.ui_toggle.value = true;
			m_last_selected_slot = _selected_slot;
		
		}
		
		UpdateEquipButton(_selected_slot);
	}

	public virtual void OnCoinsTabClicked()
	{
		coins_ui_toggle.value = true;
	}

	public virtual void OnCoinsAddClicked()
	{
		shop_tab_ui_toggle.value = true;
	}

	/// <summary>
	/// The buy-debug flag can flip only while general debug mode is on.
	/// </summary>
	public virtual void OnToggleBuyDebug()
	{
		if (globals.s_debug) {
			globals.s_buy_debug = ! globals.s_buy_debug;
			if(debug_buy_ui_toggle) debug_buy_ui_toggle.value = globals.s_buy_debug;
		}
	}

	/// <summary>
	/// Returns the first icon entry matching the plane type, or null if there is none.
	/// </summary>
	public virtual UISprite FindPlaneIconSprite(PlayerPlaneType _plane_type)
	{
		for(int i=0; i < plane_icons.Length; ++i) {
			if (plane_icons[i].plane_type == _plane_type)
				return plane_icons[i].sprite;
		}
		return null;
	}

	public virtual void Main()
	{
	}

}
