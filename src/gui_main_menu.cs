/*
 * Drives the main menu's NGUI widgets: page switching, mission selection, the pause menu and the
 * plane selection screen with its weapon preview. A GuiMenuButton click hands its page type to
 * GuiMainMenu.ActivateMenuPage, and GuiMenuPage switches its objects on or off and sends messages
 * such as OnMenuPageActivated, which GuiPlaneSelection answers by refreshing itself. A
 * GuiMissionItem click registers that item with GuiMainMenu.SetSelectedMission, and
 * GuiMissionEnergyInfo polls the selected item every frame to follow it on screen. Plane selection
 * shares state through player_controller statics, mainly s_plane_model_ix, which the scroll view,
 * the prev/next buttons and the shop refresh all read or write.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable 219
#pragma warning disable 168

[System.Serializable]
public class GuiMenuButton : MonoBehaviour
{
	/// <summary>
	/// Page handed to GuiMainMenu.ActivateMenuPage on click. The weapons shop is refused until the
	/// first mission has been played, and GMP_SPECIAL_BACK is refused while the billing dialog or
	/// the menu tutorial is open.
	/// </summary>
	public eGuiMenuPageType activate_page_type = eGuiMenuPageType.GMP_NONE;
	
	public void OnClick()
	{
		if (activate_page_type == eGuiMenuPageType.GMP_SHOP_WEAPONS && !Missions.s_played_first_mission)
				return;		
		if (activate_page_type == eGuiMenuPageType.GMP_SPECIAL_BACK && (GuiBillingDialog.IsActive() || GuiMainMenu.IsMenuTutorialActive()))
				return;
		GuiMainMenu.ActivateMenuPage(activate_page_type);
	}
}

[System.Serializable]
public class GuiMenuPage : MonoBehaviour
{
	/// <summary>
	/// Shared by every page: the type of the page activated most recently. DeactivatePage leaves it
	/// unchanged, so it still names a page after that page is hidden.
	/// </summary>
	public static eGuiMenuPageType s_active_page_type = eGuiMenuPageType.GMP_NONE;
	public eGuiMenuPageType page_type = eGuiMenuPageType.GMP_NONE;
	public eGuiMenuPageType next_page_type = eGuiMenuPageType.GMP_NONE;
	public bool pop_up = false;
	public bool remove_from_stack = false;
	public bool activate_parent = false;
	public GameObject activate_other;
	public GameObject[] activate_others_list;
	
	public void ActivatePage()
	{
		// The parent is switched on first so the page is active in the hierarchy before the
		// messages below are sent.
		if (activate_parent && transform.parent)
			transform.parent.gameObject.SetActive(true);
		gameObject.SetActive(true);
		if (activate_other)
			activate_other.SetActive(true);
		if (activate_others_list != null)
		{
			for (int i = 0; i < activate_others_list.Length; i++)
				if (activate_others_list[i])
					activate_others_list[i].SetActive(true);
		}
		// Set before the messages below, so their handlers already see the new page type.
		s_active_page_type = page_type;
		// DontRequireReceiver means pages without a ResetAnchors handler are skipped silently
		// instead of logging an error.
		gameObject.BroadcastMessage("ResetAnchors", null, SendMessageOptions.DontRequireReceiver);
		if (page_type == eGuiMenuPageType.GMP_ARCADE_OBJECTIVES || page_type == eGuiMenuPageType.GMP_SURVIVAL_OBJECTIVES)
			gameObject.SendMessage("OnUpdateFromSelectedMission", null, SendMessageOptions.DontRequireReceiver);
		if (GuiShop.s_instance && page_type == eGuiMenuPageType.GMP_SHOP_WEAPONS)
			GuiShop.s_instance.OnShowShop();
		if (page_type == eGuiMenuPageType.GMP_ARCADE_MAP)
			GuiMainMenu.s_instance.OnArcadeSelected();
		// Sent last, so handlers such as GuiPlaneSelection.OnMenuPageActivated run after the shop
		// and arcade map setup above.
		gameObject.SendMessage("OnMenuPageActivated", null, SendMessageOptions.DontRequireReceiver);
	}	
	
	public void DeactivatePage()
	{
		// Sent before anything is switched off, the reverse of ActivatePage, which sends its
		// message after switching on.
		gameObject.SendMessage("OnMenuPageDeactivated", null, SendMessageOptions.DontRequireReceiver);
		if (activate_parent && transform.parent)
			transform.parent.gameObject.SetActive(false);
		gameObject.SetActive(false);
		if (activate_other)
			activate_other.SetActive(false);
		if (activate_others_list != null)
		{
			for (int i = 0; i < activate_others_list.Length; i++)
				if (activate_others_list[i])
					activate_others_list[i].SetActive(false);
		}
	}
}


[System.Serializable]
public class GuiMissionEnergyInfo : MonoBehaviour
{
	public UILabel energy_label;
	private UIWidget m_widget;
	/// <summary>
	/// Used to detect a change of selection, so the label, position and tween lookup are redone
	/// only when another mission item is selected.
	/// </summary>
	private GuiMissionItem m_last_sel_mission_item;
	private TweenAlpha m_tween_alpha;
	
	public void Awake()
	{
		m_widget = (UIWidget)gameObject.GetComponent(typeof(UIWidget));
	}
	
	public void UpdateGui()
	{
	}	
	
	/// <summary>
	/// Polls GuiMainMenu.s_instance every frame, so that instance must exist while this component
	/// is active.
	/// </summary>
	public void Update()
	{
		GuiMissionItem item = GuiMainMenu.s_instance.GetSelectedMisionItem();
		if (item && energy_label)
		{
			if (m_last_sel_mission_item != item)
			{
				m_last_sel_mission_item = item;
				UISprite selection_sprite = item.mission_selection_ui_sprite;
				if (selection_sprite)
					m_tween_alpha = (TweenAlpha)selection_sprite.GetComponent(typeof(TweenAlpha));
				// For example, a cost of 5 shows "-5". A part with no data costs 0 and shows "-0".
				energy_label.text = "-" + item.GetEnergyCost();
				// Placed on the item in world space, then moved 0.02 world units below it.
				transform.position = item.transform.position;
				Vector3 pos = transform.position;
				pos.y = pos.y - 0.02f;
				transform.position = pos;
			}
			// Copied every frame, not only on a new selection, so the info follows the item's
			// scale animation.
			transform.localScale = item.transform.localScale;
			// The alpha mirrors the selection sprite's tween, so both fade together.
			if (m_tween_alpha && m_widget)
				m_widget.alpha = m_tween_alpha.value;
		}
	}	
}

[System.Serializable]
public class GuiMissionItem : MonoBehaviour
{
	/// <summary>
	/// These three fields identify the mission part. IsMissionInfoEqualTo compares them, and the
	/// Missions queries below use them.
	/// </summary>
	public MissionId mission_id = MissionId.BERLIN_1;
	public int mission_part = 1;
	public eDifficulty difficulty = eDifficulty.EASY;
	public UILabel mission_name_ui_label;
	public GameObject mission_locked_ui_root;
	public UISprite mission_selection_ui_sprite;
	public UISprite mission_ui_sprite;
	public GameObject airplane_ui_root;
	public UITexture airplane_ui_texture;
	public UISprite ach_star_1;
	public UISprite ach_star_2;
	public UISprite ach_star_3;
	/// <summary>
	/// Only looked up when no star sprites are assigned, so an item shows either the three stars or
	/// this child achievements view.
	/// </summary>
	private GuiAchievementsForMission m_gui_achievements_for_mission;
	/// <summary>
	/// Set from outside through SetBossFight. When set, an unlocked item's airplane icon is tinted
	/// with the menu's boss color.
	/// </summary>
	private bool m_boss_fight = false;
	
	public void Awake()
	{
		if (!ach_star_1)
		{
			m_gui_achievements_for_mission = (GuiAchievementsForMission)gameObject.GetComponentInChildren(typeof(GuiAchievementsForMission));
			if (m_gui_achievements_for_mission)
				m_gui_achievements_for_mission.SetMissionInfo(mission_id, mission_part, difficulty);
		}
	}
	
	public void UpdateGui()
	{
		bool is_unlocked = Missions.IsMissionPartUnlocked(mission_id, mission_part, (int)difficulty);
		MissionInfo mission_info = Missions.GetMissionInfo(mission_id);
		if (mission_name_ui_label)
			mission_name_ui_label.text = (Missions.GetMissionPartIx(mission_id, mission_part, (int)difficulty)+1).ToString();
		if (mission_locked_ui_root)
			mission_locked_ui_root.SetActive(!is_unlocked);
		if (airplane_ui_root)
			airplane_ui_root.SetActive(is_unlocked);
		// Icon and tint change only when all four references exist; otherwise the texture is left
		// as it is.
		if (airplane_ui_texture && GuiMainMenu.s_instance && GuiMainMenu.s_instance.mission_select_airplane_icon && GuiMainMenu.s_instance.mission_select_locked_icon)
		{
			airplane_ui_texture.mainTexture = is_unlocked ? GuiMainMenu.s_instance.mission_select_airplane_icon : GuiMainMenu.s_instance.mission_select_locked_icon;
			airplane_ui_texture.color = (m_boss_fight && is_unlocked) ? GuiMainMenu.s_instance.mission_select_boss_color : Color.white;
		}
		// A locked item gets a disabled button; OnClick checks the unlock state again as well.
		UIButton button = (UIButton)GetComponent(typeof(UIButton));
		if (button)
			button.isEnabled = is_unlocked;
		if (mission_ui_sprite)
			mission_ui_sprite.color = is_unlocked ? Color.white : Color.black;
		// Red, green and blue are set one by one to 1 when unlocked and 0 when locked, and alpha
		// is kept. For example, a locked item with alpha 0.5 becomes (0,0,0,0.5).
		if (mission_selection_ui_sprite)
		{
			float comp;
			Color col = mission_selection_ui_sprite.color;
			col.r = comp = is_unlocked ? 1 : 0;
			mission_selection_ui_sprite.color = col;
			col = mission_selection_ui_sprite.color;
			col.g = comp = is_unlocked ? 1 : 0;
			mission_selection_ui_sprite.color = col;
			col = mission_selection_ui_sprite.color;
			col.b = comp = is_unlocked ? 1 : 0;
			mission_selection_ui_sprite.color = col;
		}
		// The item that matches the current mission, part and difficulty modulo is toggled on and
		// scrolled into view, but only while it is active in the hierarchy.
		if (gameObject.activeInHierarchy && IsMissionInfoEqualTo(Missions.s_mission_id, Missions.s_mission_part, globals.GetDifficultyModulo()))
		{
			gameObject.SendMessage("OnToggleSetTrue", null, SendMessageOptions.DontRequireReceiver);
			gameObject.SendMessage("Recenter", null, SendMessageOptions.DontRequireReceiver);
		}
		if (m_gui_achievements_for_mission)
			m_gui_achievements_for_mission.UpdateGui();
		// All stars are reset to black, then the first three achievements light their star when
		// done. For example, done flags [true, false, true] light stars 1 and 3; entries past the
		// third are ignored.
		if (ach_star_1 && ach_star_2 && ach_star_3)
		{
			ach_star_1.color = Color.black;
			ach_star_2.color = Color.black;
			ach_star_3.color = Color.black;
			// Stars always reflect arcade mode achievements.
			Achievement[] achievements = Achievements.GetAchievementsForMission(mission_id, mission_part, difficulty, eGameMode.GM_ARCADE);
			if (achievements != null)
			{
				for (int i = 0; i < achievements.Length; i++)
				{
					if (achievements[i].done)
					{
						int tmp_ix = i;
						if (tmp_ix == 0) ach_star_1.color = Color.white;	
						else if (tmp_ix == 1) ach_star_2.color = Color.white;
						else if (tmp_ix == 2) ach_star_3.color = Color.white;
					}
				}
			}
		} 
	}
	
	/// <summary>
	/// Compares the fields in turn and stops at the first one that differs; true only when id, part
	/// and difficulty all match.
	/// </summary>
	public bool IsMissionInfoEqualTo(MissionId _mission_id, int _mission_part, eDifficulty _difficulty)
	{
		bool ret = mission_id == _mission_id;
		if (ret)
			ret = mission_part == _mission_part;
		if (ret)
			ret = difficulty == _difficulty;		
		return ret;
	}	
	
	public bool IsMissionInfoEqualTo(MissionPart _mission_identifier)
	{
		bool ret = mission_id == _mission_identifier.mission_id;
		if (ret)
			ret = mission_part == _mission_identifier.mission_part;
		if (ret)
			ret = difficulty == _mission_identifier.difficulty;		
		return ret;
	}		
	
	/// <summary>
	/// Locked parts are ignored here, so selection never reaches a locked mission.
	/// </summary>
	public void OnClick()
	{
		print("Selected Mission " + mission_id + "-" + mission_part + "  " + difficulty);
		if (Missions.IsMissionPartUnlocked(mission_id, mission_part, (int)difficulty))
			GuiMainMenu.SetSelectedMission(this);
	}
	
	public void SetBossFight(bool _boss_fight)
	{
		m_boss_fight = _boss_fight;
	}
	
	public bool GetBossFight()
	{
		return m_boss_fight;
	}
	
	/// <summary>
	/// Returns 0 when Missions has no part data for this item.
	/// </summary>
	public int GetEnergyCost()
	{
		MissionPartData mission_data = Missions.GetMissionPartData(mission_id, mission_part, (int)difficulty);
		return mission_data ? mission_data.energy_cost : 0;
	}
}


[System.Serializable]
public class GuiPauseMenu : MonoBehaviour
{
	/// <summary>
	/// When true, this object is itself the pause panel and is shown or hidden. The flag is also
	/// passed on to globals.WorldPause.
	/// </summary>
	public bool use_ngui = false;
	public UIButton buy_button;
	
	public void Awake()
	{		
	}
	
	public void OnPauseClick()
	{
		// The assignment lasts, so once the menu is found uninitialized this component stays
		// without NGUI for later clicks too.
		if (!gui_main_menu.s_initialized)
			use_ngui = false;	// test scene .. make sure that GUI is not used
		print("OnPauseClick");
		if (use_ngui)
		{
			gameObject.SetActive(true);
			gameObject.SendMessage("OnMenuPageActivated", null, SendMessageOptions.DontRequireReceiver);
		}
		// The world is paused only when a player controller exists.
		if (player_controller.s_instance)		
			globals.WorldPause(true, use_ngui);
		if (buy_button)
			buy_button.isEnabled = Reward.HasFullGame();
	}	
	
	public void OnResumeClick()
	{
		print("OnResumeClick");
		if (use_ngui)
			gameObject.SetActive(false);
		if (player_controller.s_instance)
			globals.WorldPause(false, use_ngui);
	}	
	
	public void OnBuyClick()
	{
		print("OnBuyClick");
		// The purchase is started without a completion callback, so nothing here is refreshed
		// after it ends.
		BillingSystem.BuyItem(BillingItemType.BIT_PACKAGE_2);
	}

	public void OnExitToMainMenu()
	{
		if (use_ngui)
			gameObject.SetActive(false);
		// Without an initialized main menu there is nothing to return to, so only a log line is
		// written.
		if (gui_main_menu.s_initialized)
			globals.GameFinished(GameFinishedReason.GFR_EXIT);
		else
			Debug.Log("[Editor] Exit to Main Menu");
	}	
}

[System.Serializable]
public class GuiPlaneItem : MonoBehaviour
{
	public PlayerPlaneType plane_type = PlayerPlaneType.PPT_NONE;
	
	public void Start()
	{		
	}
}


/// <summary>
/// One step of the weapon preview cycle: a slot type and an index into that slot's weapons. For
/// WST_MAIN the index is only bounds checked, and the first specific main weapon is shown.
/// </summary>
[System.Serializable]
public class WeaponPreviewInfo
{
	public eWeaponSlotType slot_type = eWeaponSlotType.WST_ACTIVE;
	public int weapon_ix = 0;
}

[System.Serializable]
public class GuiPlaneSelection : MonoBehaviour
{
	/// <summary>
	/// Cycled every 4 seconds in Update, but only when it holds two or more entries.
	/// </summary>
	public WeaponPreviewInfo[] weapon_preview_list;
	public UICenterOnChild plane_selection_scroll_center;
	public Vector3 plane_offset = Vector3.zero;
	public Vector3 plane_drag_scale = Vector3.one;
	public UIToggle[] toggle_list;
	public GameObject buy_button_root;
	public GameObject upgrade_button_root;
	public GameObject locked_root;
	public UILabel label_price;
	public UILabel label_rmb_price;
	public GameObject icon_coins;
	public GameObject icon_gems;
	public GameObject prev_button;
	public GameObject next_button;
	public UITweener buttons_position_tween;
	private GuiPlaneItem m_selected_gui_plane = null;
	/// <summary>
	/// Index of the plane being targeted. The scroll view steps it one plane at a time, and
	/// UpdatePlaneModel copies it into player_controller.s_plane_model_ix.
	/// </summary>
	private int m_prev_sel_plane_type = 0;
	/// <summary>
	/// Captured in InitPlaneSelection; Update places the plane relative to this point.
	/// </summary>
	private Vector3 m_player_start_pos = Vector3.zero;
	private int m_weapon_preview_ix = 0;
	private float m_weapon_preview_timer = 0;
	/// <summary>
	/// For the first 0.5 seconds Update ignores the scroll view, so the initial centering done by
	/// Start does not switch planes.
	/// </summary>
	private float m_first_recenter_timer = 0.5f;

	/// <summary>
	/// Restores the plane saved under "last_selected_plane" (default 0) and sets it before
	/// UpdatePlaneModel, so the right model is built. Needs player_controller.s_instance and
	/// s_player_transform to exist.
	/// </summary>
	public void InitPlaneSelection()
	{
		// init stuff
		player_controller.s_plane_model_ix = PlayerPrefs.GetInt("last_selected_plane", 0);
		m_prev_sel_plane_type = player_controller.s_plane_model_ix;
		player_controller.s_preview_model_weapon_ix = 1;
		m_player_start_pos = player_controller.s_player_transform.position;
		PlayerSpecialWeapon.s_main_menu_preview = true;
		player_controller.s_instance.UpdatePlaneModel();
		player_controller.s_instance.GetActivePlaneModel().ActivateFirstSpecificMainWeapon();
		gui_airplane.Activate();
	}
	
	/// <summary>
	/// Waits one frame after the GUI refresh before centering the scroll view on the restored
	/// plane.
	/// </summary>
	public IEnumerator Start()
	{
		UpdateGui();
		GuiShop.GetInstance().UpdateGui();
		if (GuiTutorial.s_show_tutorial && GuiMainMenu.s_instance.gui_tutorial)
			GuiMainMenu.s_instance.gui_tutorial.StartTutorial();
		yield return null;
		SelectionScrollCenter(player_controller.s_plane_model_ix);
	}
	
	public void OnMenuPageActivated()
	{
		UpdateGui();
	}

	public void UpdateGui()
	{
		
		if (toggle_list != null && player_controller.s_plane_model_ix < toggle_list.Length && toggle_list[player_controller.s_plane_model_ix])
			toggle_list[player_controller.s_plane_model_ix].value = true;
		bool purchased = player_controller.s_instance.GetActivePlaneModel().IsPurchased();
		if (buy_button_root && upgrade_button_root)
		{
			buy_button_root.SetActive(!purchased);
			upgrade_button_root.SetActive(purchased);
			UIButton button = (UIButton)buy_button_root.GetComponent(typeof(UIButton));
			// Buying needs the first mission played. Without the full game, RMB items are always
			// disabled and gem items are disabled when gems are short, e.g. 30 gems against a
			// price of 50. Coin prices are not checked here.
			if (button && !purchased) // first mission has to be played first
			{
				button.isEnabled = Missions.s_played_first_mission;
				if (!Reward.HasFullGame())
				{
					BillingItem item = BillingSystem.GetItem(player_controller.s_instance.GetActivePlaneModel().billing_item_type);
					if (item)
					{
						if (item.currency_type == CurrencyType.CT_RMB)
							button.isEnabled = false;	// can not buy RMB billing items
						else if (item.currency_type == CurrencyType.CT_GEMS && PlayerInventory.GetGems() < item.price)
							button.isEnabled = false;
					}
				}
			}
			button = (UIButton)upgrade_button_root.GetComponent(typeof(UIButton));
			if (button)
				button.isEnabled = Missions.s_played_first_mission; // first mission has to be played first
			// The tween plays forward while the plane is unpurchased and the buy button shows, and
			// in reverse once it is purchased.
			if (buttons_position_tween)
			{
				if (purchased)
					buttons_position_tween.PlayReverse();
				else
					buttons_position_tween.PlayForward();
			}
		}
		if (locked_root)
		{
			locked_root.SetActive(!purchased);
		}
		// Every price display is hidden, then one is shown again. RMB prices use label_rmb_price
		// ("12 " plus the localized "RMB") when it exists; any other price, or RMB without that
		// label, uses label_price.
		if (label_price)
		{
			label_price.gameObject.SetActive(false);
			if (icon_gems)
				icon_gems.SetActive(false);
			if (icon_coins)
				icon_coins.SetActive(false);
			if (label_rmb_price)
				label_rmb_price.gameObject.SetActive(false);
			if (!purchased)
			{
				BillingItem item = BillingSystem.GetItem(player_controller.s_instance.GetActivePlaneModel().billing_item_type);
				if (item)
				{
					if (item.currency_type == CurrencyType.CT_RMB && label_rmb_price)
					{
						label_rmb_price.gameObject.SetActive(true);
						label_rmb_price.text = item.price.ToString() + " " + Localization.Get("RMB");
					}
					else
					{
						label_price.gameObject.SetActive(true);
						label_price.text = item.price.ToString();
					}
					if (icon_gems)
						icon_gems.SetActive(item.currency_type == CurrencyType.CT_GEMS);
					if (icon_coins)
						icon_coins.SetActive(item.currency_type == CurrencyType.CT_COINS);
				}
			}
		}
		// Airplane-specific events hide prev and next, matching the early returns in
		// OnSelectPrevPlane and OnSelectNextPlane.
		if (prev_button && next_button)
		{
			prev_button.SetActive(!Achievements.EventAirplaneSpecific());
			next_button.SetActive(!Achievements.EventAirplaneSpecific());
		}
		GuiMainMenu.s_instance.UpdateNextButtonState();
	}
	
	/// <summary>
	/// Children are matched by the first character of their name read as a 1-based digit, e.g.
	/// "3..." is index 2. int.Parse throws if a name starts with a non-digit. The selection index
	/// changes only when a child matches.
	/// </summary>
	public void SelectionScrollCenter(int _center_plane_ix)
	{
		if (!plane_selection_scroll_center)
			return;
		Transform parent = plane_selection_scroll_center.transform;
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			int child_ix = int.Parse(child.gameObject.name.Substring(0,1)) - 1;
			if (child_ix == _center_plane_ix)
			{
				m_prev_sel_plane_type = _center_plane_ix;
				plane_selection_scroll_center.CenterOn(child);
				break;
			}
		}
	}
	
	public void Update()
	{
		if (m_first_recenter_timer > 0)
			m_first_recenter_timer = Mathf.Max(0, m_first_recenter_timer - Time.deltaTime);
		else if (plane_selection_scroll_center && !Achievements.EventAirplaneSpecific()) // event contains only one airplane
		{
			// Each frame after the grace period, a new centered child becomes the selection. A
			// jump of more than one is pulled back one step: with selection 1 and child 4
			// centered, the view recenters on 2, and 2 then becomes the selected model.
			GameObject centered_object = plane_selection_scroll_center.centeredObject;
			if (centered_object)
			{
				int center_obj_ix = int.Parse(centered_object.name.Substring(0,1)) - 1;
				if (center_obj_ix != player_controller.s_plane_model_ix && center_obj_ix < player_controller.s_instance.plane_models_list.Length)
				{
					// move only one at a time
					if (center_obj_ix > m_prev_sel_plane_type+1)
						SelectionScrollCenter(m_prev_sel_plane_type+1);
					else if (center_obj_ix < m_prev_sel_plane_type-1)
						SelectionScrollCenter(m_prev_sel_plane_type-1);
					else
					{
						m_prev_sel_plane_type = center_obj_ix;
						UpdatePlaneModel();
					}
				}
				// The plane moves with the scroll: plane_drag_scale is multiplied by the centered
				// child's x. For example, scale (1,0,0) and x 0.2 move it 0.2 along x from start
				// plus offset.
				player_controller.s_player_transform.position = m_player_start_pos + plane_offset + plane_drag_scale * centered_object.transform.position.x;
			}
		}
		// Every 4 seconds the index advances and wraps, e.g. with three entries it goes 1, 2, 0.
		if (weapon_preview_list != null && weapon_preview_list.Length > 1)
		{
			m_weapon_preview_timer += Time.deltaTime;
			if (m_weapon_preview_timer > 4.0f)
			{
				m_weapon_preview_timer = 0;
				m_weapon_preview_ix++;
				if (m_weapon_preview_ix >= weapon_preview_list.Length)
					m_weapon_preview_ix = 0;
				WeaponPreviewInfo ci = weapon_preview_list[m_weapon_preview_ix];
				PlayerSpecialWeapon[] weapons = player_controller.s_instance.GetActivePlaneModel().GetSlotWeapons(ci.slot_type);
				if (weapons != null && ci.weapon_ix < weapons.Length)
				{
					if (ci.slot_type == eWeaponSlotType.WST_MAIN)
					{
						player_controller.s_instance.GetActivePlaneModel().DeactivateAllWeapons();
						player_controller.s_instance.GetActivePlaneModel().ActivateSidePlanes(true);
						player_controller.s_instance.GetActivePlaneModel().ActivateFirstSpecificMainWeapon();
					}
					else if (weapons[ci.weapon_ix])
					{
						player_controller.s_instance.GetActivePlaneModel().DeactivateAllWeapons();
						player_controller.s_instance.GetActivePlaneModel().ActivateSidePlanes(true);
						// The attack time matches the 4-second cycle, so the weapon fires for the
						// whole preview step.
						weapons[ci.weapon_ix].attack_time = 4.0f;
						weapons[ci.weapon_ix].ActivateWeapon();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Restores the default loadout and restarts the cycle, so the next time the screen shows, the
	/// preview starts from the first entry.
	/// </summary>
	public void OnDisable()
	{
		player_controller.s_instance.GetActivePlaneModel().DeactivateAllWeapons();
		player_controller.s_instance.GetActivePlaneModel().ActivateSidePlanes(true);
		player_controller.s_instance.GetActivePlaneModel().ActivateFirstSpecificMainWeapon();
		m_weapon_preview_timer = 0;
		m_weapon_preview_ix = 0;
	}
	
	/// <summary>
	/// Makes m_prev_sel_plane_type the global plane index, rebuilds the model, restarts the weapon
	/// preview and refreshes this screen and the shop.
	/// </summary>
	public void UpdatePlaneModel()
	{
		PlayerInventory.s_instance.DeactivateAllWeapons();
		player_controller.s_plane_model_ix = m_prev_sel_plane_type;
		player_controller.s_instance.UpdatePlaneModel();
		player_controller.s_instance.GetActivePlaneModel().ActivateFirstSpecificMainWeapon();
		m_weapon_preview_timer = 0;
		m_weapon_preview_ix = 0;
		UpdateGui();
		GuiShop.GetInstance().UpdateGui();
		GuiShop.GetInstance().UpdateGui();
	}
	
	/// <summary>
	/// With a scroll view, only the view is recentered and Update applies the model once the view
	/// settles; without one, the model changes at once.
	/// </summary>
	public void OnSelectPrevPlane()
	{
		if (Achievements.EventAirplaneSpecific())
			return;
		if (m_prev_sel_plane_type - 1 >= 0)
		{
			m_prev_sel_plane_type--;	
			if (plane_selection_scroll_center)
				SelectionScrollCenter(m_prev_sel_plane_type);
			else
				UpdatePlaneModel();
		}
	}
	
	public void OnSelectNextPlane()
	{
		if (Achievements.EventAirplaneSpecific())
			return;
		if (m_prev_sel_plane_type + 1 < player_controller.s_instance.plane_models_list.Length)
		{
			m_prev_sel_plane_type++;	
			if (plane_selection_scroll_center)
				SelectionScrollCenter(m_prev_sel_plane_type);
			else
				UpdatePlaneModel();
		}
	}
	
	public void BuyItem()
	{		
		// The callback refreshes the screen whether or not the purchase succeeded.
		BillingSystem.BuyItem(player_controller.s_instance.GetActivePlaneModel().billing_item_type, OnBuyFinishedCB);
	}
	
	public void OnBuyFinishedCB(bool _success)
	{
		UpdateGui();
		UpdatePlaneModel();
	}
}

// The main menu's shared state, read by the mission and the older result screens.
public class gui_main_menu
{
	// Set once the main menu has started (GuiMainMenu.Start, gui_loading_main_menu).
	public static bool s_initialized;
	public static bool s_game_over;
	public static int s_mission_unlocked_ix;
	// Indexed by the difficulty modulo 3 (globals.GetDifficultyText).
	public static string[] s_difficulty_texts = new string[] { "Easy", "Medium", "Hard" };
}
