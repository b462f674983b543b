/*
 * Runs an in-game shop overlay as a small state machine driven from OnGUI. OnShowShop pauses
 * audio, refreshes the lock state of locked ShopData entries from global kill stats and resets the
 * selection. OnGUI then fades the screen, shows the main or weapon-select menu, and fades back out
 * after Back is pressed. s_shop_selected_item_ix is shared by the drawing methods: item buttons
 * set it by click or by the keyboard/iCade row and column cursor, and the Buy handler reads it to
 * charge coins and apply the upgrade. Closing restores time scale, audio and the player's weapons,
 * then deactivates the object.
 */
using System.Collections;
using UnityEngine;
using System;
using UnityScript.Lang;

[System.Serializable]
public class gui_shop : MonoBehaviour
{
	public GUISkin mySkin;
	public Texture shop_double_shot;
	public Texture shop_triple_shot;
	public Texture shop_quad_shot;
	public Texture shop_auto_rockets;
	public Texture shop_super_bomb;
	public Texture shop_background;
	public Texture shop_turret;
	public Texture shop_extra_life;
	public Texture shop_side_planes;
	public Texture shop_sw_timewarp;
	public Texture shop_sw_lighting;
	public Texture shop_sw_shield;
	public Texture shop_sw_rockets;
	public Texture shop_star;
	public Texture shop_locked;
	public Texture shop_new;
	public Texture shop_locked_progress;
	public Texture shop_locked_dark;
	
	public Texture[] shop_icons;
	
	public Texture  slots_background;
	public Texture[]  upgrade_textures;
	/// <summary>
	/// Chooses which menu OnGUI draws; the weapon-select menu's Back button sets it back to
	/// SM_MAIN.
	/// </summary>
	private eShopMenu m_menu_type = eShopMenu.SM_MAIN;
	
	[System.NonSerialized]
	static public  UnityScript.Lang.Array s_shop_data ;
	
	[System.NonSerialized] static public gui_shop s_instance;
	/// <summary>
	/// Phases: 0 black cover fades in, 1 menu shows as the cover fades out, 2 interactive, 3 cover
	/// fades in over the menu, 4 cover fades out without the menu, 5 one-shot cleanup, 6 closed.
	/// </summary>
	int m_state;
	/// <summary>
	/// Start of the current fade phase in real seconds, so fades run even when Time.timeScale is 0.
	/// </summary>
	float m_fade_in_start_time;
	[System.NonSerialized]
	static public int s_shop_selected_item_ix = -1;
	/// <summary>
	/// Recomputed by ShowItemButton for the selected item; gates the Buy button and the price
	/// label.
	/// </summary>
	bool m_buy_enabled;
	/// <summary>
	/// Cursor moved by arrows, WASD or joystick within column 0–1 and row 0–4; clicking a button
	/// can set other rows.
	/// </summary>
	int m_select_item_row = 0, m_select_item_column = 0;
	GUIMy m_gui_my;
	
	[System.NonSerialized]
	static public int s_selected_slot;
	
	[System.NonSerialized]
	static public int s_selected_wingman;
	
	Vector2 m_list_scroll_pos = Vector2.zero;
	int m_list_prev_mouse_pos_y;
	int m_list_start_mouse_pos_y;
	/// <summary>
	/// Reset by InitShopSelect; m_list_mouse_down is cleared on mouse release in GUIShop, and the
	/// wait flag one frame later.
	/// </summary>
	bool m_list_mouse_down, m_list_scrolling, m_list_wait_button_up;
	float m_list_scroll_speed;
	float m_prev_time = 0, m_prev_time_delta = 0, m_prev_shift_delta= 0;
	
	public static void ClearStaticData()
	{
		s_instance = null;
	}
	
	public virtual void  Awake()
	{
		// The added GUIMy instance supplies the key-down and Accept/Cancel button helpers used
		// below.
		m_gui_my = gameObject.AddComponent(typeof(GUIMy)) as GUIMy;
		useGUILayout = false;
		s_instance = this;

		m_menu_type = eShopMenu.SM_MAIN;
		
		// s_instance is set before the object is deactivated, so other code can still find the
		// shop, but OnGUI stays silent until the object is activated again.
		gameObject.active = false;
	}
	
	public virtual void  OnGUI()
	{
		useGUILayout = false;
		GUI.skin = mySkin;
		
		if (m_state == 1 || m_state == 2 || m_state == 3)
		{
			if (m_menu_type == eShopMenu.SM_MAIN)
				GUIShop2Main();
			else
				GUIShop2WeaponSelect();
			
			GUIMy.RenderCursor();
		}
		
		if (m_state == 0 || m_state == 3 || m_state == 1 || m_state == 4)
		{
			// x grows by 2 per real second, so each fade phase lasts 0.5 s; for example, 0.25 s
			// into a phase gives alpha 0.5.
			float x = (2.0f) * (Time.realtimeSinceStartup - m_fade_in_start_time);
			
			Color pcol = GUI.color;
			// States 1 and 4 fade the black-tinted cover out (1 - x), while states 0 and 3 fade it
			// in (x).
			GUI.color = new Color(0, 0, 0, Mathf.Clamp((m_state == 1 || m_state == 4) ? (1.0f - x) : x, 0, 1));
			GUI.DrawTexture(PlatformUtils.GuiRectFull(), shop_background);
			GUI.color = pcol;
			
			// Because the state advances here, a change from 4 to 5 is handled by the cleanup
			// block below in the same OnGUI call.
			if (x >= 1.0f)
			{
				m_fade_in_start_time = Time.realtimeSinceStartup;
				m_state++;
				
				// Entering the interactive state shows ads (when enabled and the ad offset
				// applies) and the cursor.
				if (m_state == 2)
				{
					if(globals.s_ads_enabled && PlatformUtils.GuiAdsOffset())
					{
						AdsUtils.ShowAds();
						AdsUtils.RequestFreshAd();
					}
					
					GUIMy.ShowCursor();
				}
			}
		}
		
		// Setting 6 first makes the cleanup run once. It clears "new" badges so they last one
		// visit, unpauses, and sends OnWeaponUpgrade so the player picks up purchases.
		if (m_state == 5)
		{
			m_state = 6;
			
			for (var i = 0; i < s_shop_data.length; i++)
			{
				var x = s_shop_data[i] as ShopData;
				x.locked_new = false;
			}
			
			PlatformUtils.GuiAdsOffsetReset();
			
			player_controller.s_preview_model_weapon_ix = 0;
			gui_airplane.Deactivate();
			Time.timeScale = 1;
			player_controller.s_paused = false;
			player_controller.PlayMusicAndSounds(true);
			player_controller.s_player.SendMessage("OnWeaponUpgrade");

			gameObject.active = false;
		}
	}
	
	/// <summary>
	/// Expects s_shop_data to be filled. It restarts the state machine at 0 but does not activate
	/// the object itself.
	/// </summary>
	public virtual void  OnShowShop()
	{
		m_state = 0;

		player_controller.PauseMusicAndSounds();
		m_fade_in_start_time = Time.realtimeSinceStartup;
		m_buy_enabled = false;
		
		iCadeBinding.ClearState();
		
		for (var i = 0; i < s_shop_data.length; i++)
		{
			var x = s_shop_data[i] as ShopData;
			
			if (x.locked)
			{
				// Progress is the kill count over the required count; for example, 30 of 50 kills
				// gives 0.6, which fills the progress bar drawn in GUIShop.
				if (x.locked_condition_cnt != 0)
					x.unlock_progress = 1.0f * Stats.GetGlobalStats().stats_killed[(int)x.locked_condition_enemy].ToInt() / x.locked_condition_cnt;
				else
					x.unlock_progress = 0;
				
				if (globals.s_all_weapons_unlocked || globals.s_chinese_version)
				{
					x.locked = false;
				}
				else
				{
					if (x.locked_condition_enemy != eEnemyType.NONE && x.locked_condition_cnt <= Stats.GetGlobalStats().stats_killed[(int)x.locked_condition_enemy].ToInt())
					{
						x.locked = false;
						
						// The PlayerPrefs key marks an unlock as already announced, so the "new"
						// badge appears only the first time the condition is met.
						if (!PlayerPrefs.HasKey(x.button_name + "_unlocked5"))
						{
							x.locked_new = true;
							PlayerPrefs.SetInt(x.button_name + "_unlocked5", 1);
						}
					}
				}
			}
		}
		
		if (globals.s_ads_enabled)
			PlatformUtils.GuiAdsOffset();
		
		InitShopSelect();
		
		gui_airplane.Activate();
		player_controller.s_preview_model_weapon_ix = 0;
		
		Time.timeScale = 1.0f;
	}
	
	/// <summary>
	/// Clearing the selection to -1 lets the next ShowItemButton pass pick the first drawn item.
	/// </summary>
	public virtual void  InitShopSelect()
	{
		s_shop_selected_item_ix = -1;
		m_list_mouse_down = false;
		m_list_scrolling = false;
		m_list_wait_button_up = false;
		m_list_scroll_speed = 0;
		m_prev_time = Time.realtimeSinceStartup;
		m_prev_time_delta = 0;
		
		m_select_item_row = 0;
		m_select_item_column = 0;
	}
	
	/// <summary>
	/// Draws the slot list in a scroll view, the detail panel for the selected item, and the Buy
	/// and Back buttons; it is an iterator so it can wait a frame after mouse release.
	/// </summary>
	public virtual IEnumerator GUIShop()
	{
		Color prev_color = GUI.color;

		if (!PlatformUtils.IsIPhone())
			GUIMy.BoxColored(PlatformUtils.GuiRectFull(), new Color(0, 0, 0, 0.85f));
		
		GUI.DrawTexture(PlatformUtils.GuiRect(0, 0, 320, 480), shop_background);
		GUIMy.Rectangle(PlatformUtils.GuiRect(0, 0, 320, 480));

		
		// Mouse y is bottom-origin, so it is flipped to match the top-origin GUI rects.
		int screen_pos_y = ((int)(PlatformUtils.GetScreenHeight() - Input.mousePosition.y));
		int max_scroll_pos_y = 200;
		int scroll_height = 278;
		
		if (player_controller.s_controlls_type == 3)
			iCadeBinding.updateState();
		
		// In debug builds, a click in the top 60 pixels adds 1000 coins.
		if (Event.current.type == EventType.MouseDown) if (globals.s_debug && screen_pos_y < 60) PlayerInventory.AddCoins(1000);
		
		GUI.BeginScrollView(PlatformUtils.GuiRect(0, 132, 320, scroll_height), m_list_scroll_pos, PlatformUtils.GuiRect(0, 0, 300, max_scroll_pos_y));
		
		int item_row = 0;
		
		// keyboard
		if ((m_gui_my.GetKeyDown(KeyCode.LeftArrow) || iCadeBinding.IsDownJoystickLeft() || PlatformUtils.IsStandalone() && m_gui_my.GetKeyDown(KeyCode.A)) && m_select_item_column > 0)
			this.m_select_item_column--;
		else if ((m_gui_my.GetKeyDown(KeyCode.RightArrow) || iCadeBinding.IsDownJoystickRight() || PlatformUtils.IsStandalone() && m_gui_my.GetKeyDown(KeyCode.D)) && m_select_item_column < 1)
			this.m_select_item_column++;
		else if ((m_gui_my.GetKeyDown(KeyCode.DownArrow) || iCadeBinding.IsDownJoystickDown() || PlatformUtils.IsStandalone() && m_gui_my.GetKeyDown(KeyCode.S)) && m_select_item_row < 4)
			this.m_select_item_row++;
		else if ((m_gui_my.GetKeyDown(KeyCode.UpArrow) || iCadeBinding.IsDownJoystickUp() || PlatformUtils.IsStandalone() && m_gui_my.GetKeyDown(KeyCode.W)) && m_select_item_row > 0)
			this.m_select_item_row--;
		
		// Row numbering starts at 1 and buttons sit at y = 56 * row, so the first button is at y
		// 56.
		item_row++;
		
		// The left column shows each slot's next upgrade above its current level from global
		// stats.
		ShowItemButton(1, Stats.GetGlobalStats().updates_rockets, item_row++, 0);
		ShowItemButton(2, Stats.GetGlobalStats().updates_bombs, item_row++, 0);
		ShowItemButton(3, Stats.GetGlobalStats().updates_turret, item_row++, 0);
		ShowItemButton(4, Stats.GetGlobalStats().updates_lifes, item_row++, 0);
		
		// Passing the level minus 3 makes ShowItemButton match the entry with weapon_update equal
		// to the level minus 2; for example, updates_rockets 5 matches weapon_update 3.
		ShowItemButton(1, Stats.GetGlobalStats().updates_rockets - 3, item_row++, 1);
		ShowItemButton(4, Stats.GetGlobalStats().updates_lifes - 3, item_row++, 1);
		ShowItemButton(2, Stats.GetGlobalStats().updates_bombs - 3, item_row++, 1);
		ShowItemButton(5, Stats.GetGlobalStats().updates_wingman1, item_row++, 1);
		
		GUI.EndScrollView();
		
		if (s_shop_selected_item_ix != -1)
		{
			var shop_item = s_shop_data[s_shop_selected_item_ix] as ShopData;
			
			GUI.color = new Color(0.3f, 0.2f, 0, 1);
			GUIMy.Label(PlatformUtils.GuiRect(134, 6, 118, 40), (shop_item.locked == false) ? shop_item.item_name : "Locked", new GUIStyle("text_small"));
			GUI.color = new Color(0, 0, 0, 1);
			GUIMy.Label(PlatformUtils.GuiRect(138, 38, 170, 60), (shop_item.locked == false) ? shop_item.description : shop_item.locked_description, new GUIStyle("text_small"));
			
			GUI.color = prev_color;
			
			if (m_buy_enabled)
				GUI.Label(PlatformUtils.GuiRect(265, 3, 50, 20), shop_item.price.ToString(), new GUIStyle("text_small_666"));
			
			if (shop_item.locked)
			{
				GUI.DrawTexture(PlatformUtils.GuiRect(139, 106, 174, 22), shop_locked_progress);
				// The dark overlay starts where progress ends; with progress 0.6 it begins at x
				// 243.4 and is 69.6 wide.
				GUI.DrawTexture(PlatformUtils.GuiRect(139 + shop_item.unlock_progress * 174, 106, 174 * (1.0f - shop_item.unlock_progress), 22), shop_locked_dark);
				
				globals.ShadowTextSmall(PlatformUtils.GuiRect(139, 106, 174, 22), Stats.GetLevelStats().stats_killed[(int)shop_item.locked_condition_enemy].ToString() + " / " + shop_item.locked_condition_cnt.ToString(), new Color(1, 1, 1, 1), eTextAlign.TA_CENTER);
			}
			
			GUI.Label(PlatformUtils.GuiRect(80, 396, 180, 50), PlayerInventory.GetCoins().ToString(), new GUIStyle("text_small_666"));
			// The iCade buy path also checks GUI.enabled, so both paths need enough coins and
			// m_buy_enabled.
			GUI.enabled = shop_item.price <= PlayerInventory.GetCoins() && m_buy_enabled;
			if (m_gui_my.ButtonAccept(PlatformUtils.GuiRect(180, 430, 120, 50), "Buy") || (GUI.enabled && (iCadeBinding.IsDownButtonG() || iCadeBinding.IsDownButtonH()))) if (m_state == 2)
			{
				PlayerInventory.AddCoins(-shop_item.price);
				// A level-0 item applies level 2 and moves the selection by 2, plus 1 more below
				// max; for example, weapon_update 0 with max 3 moves it by 3.
				if (shop_item.weapon_update == 0)
				{
					player_controller.s_instance.UpdateWeaponsFromShop(shop_item.weapon_slot, shop_item.weapon_update + 2);
					s_shop_selected_item_ix += 2;
				}else
					player_controller.s_instance.UpdateWeaponsFromShop(shop_item.weapon_slot, shop_item.weapon_update);
				
				if (shop_item.weapon_update < shop_item.max_update)
					s_shop_selected_item_ix++;
				// Buying stays off until ShowItemButton recomputes it for the newly selected item.
				m_buy_enabled = false;
			}
			GUI.enabled = true;
		}
		
		// Back works only in the interactive state and starts the fade-out through state 3.
		if (m_gui_my.ButtonCancel(PlatformUtils.GuiRect(20, 430, 120, 50), "Back") || iCadeBinding.IsDownButtonA() || iCadeBinding.IsDownButtonB()) if (m_state == 2)
		{
			AdsUtils.HideAds();
			m_state = 3;
			m_fade_in_start_time = Time.realtimeSinceStartup;
		}

		if (Input.GetMouseButtonUp(0)) if (m_list_mouse_down)
		{
			m_list_mouse_down = false;
			yield return null;
			m_list_wait_button_up = false;
		}
	}
	
	/// <summary>
	/// Scans s_shop_data for the entry of slot _shop_item_slot whose weapon_update is _act_update +
	/// 1, or that is fully upgraded at _act_update. It draws that entry as a button at grid cell
	/// (_row, _col) with badge and price, and updates the selection and m_buy_enabled.
	/// </summary>
	public virtual void  ShowItemButton( int _shop_item_slot, int _act_update, int _row, int _col )
	{
		ShopData shop_item = null;
		Color prev_color = GUI.color;
		for (var i = 0; i < s_shop_data.length; i++)
		{
			shop_item = s_shop_data[i] as ShopData;
			if (_shop_item_slot == shop_item.weapon_slot)
				if (shop_item.weapon_update == _act_update + 1 || (shop_item.max_update == shop_item.weapon_update && shop_item.weapon_update == _act_update))
			{
				bool bAvaibleFirst = false;
				// Auto-selects the first matching entry while nothing is selected.
				if (s_shop_selected_item_ix == -1)
				{
					s_shop_selected_item_ix = i;
				} 
				
				// Owned, unaffordable or locked entries are drawn dimmed.
				if (shop_item.weapon_update == _act_update)
					GUI.color = new Color(0.75f, 0.75f, 0.75f, 1);
				else if (shop_item.price > PlayerInventory.GetCoins() ||  shop_item.locked || bAvaibleFirst)
					GUI.color = new Color(0.75f, 0.75f, 0.75f, 1);
				
				if (GUIMy.ButtonStatic(PlatformUtils.GuiRect(6 + _col * 153, 56 * _row, 160, 60), (shop_item.locked == false) ? shop_item.button_name : shop_item.locked_button_name, (s_shop_selected_item_ix == i) ? "button_small_left_selected" : "button_small_left"))
				{
					if (m_state == 1 || m_state == 2)
					{
						s_shop_selected_item_ix = i;
						m_select_item_row = _row;
						m_select_item_column = _col;
					}
				}else
					if (m_state == 1 || m_state == 2)
						if (s_shop_selected_item_ix != i)
							if (m_select_item_row == _row && m_select_item_column == _col)
								s_shop_selected_item_ix = i;
				
				// A locked entry shows the lock icon; otherwise it shows the "new" badge, or the
				// slot icon when shop_icons has a texture at that slot index.
				if (shop_item.locked || bAvaibleFirst)
					GUI.DrawTexture(PlatformUtils.GuiRect(134 + _col * 153, 19 + 56 * _row, 24, 24), shop_locked);
				else
				{
					if (shop_item.locked_new)
						GUI.DrawTexture(PlatformUtils.GuiRect(136 + _col * 153, 28 + 56 * _row, 20, 20), shop_new);
					else 
					if (shop_item.weapon_slot < shop_icons.Length && shop_icons[shop_item.weapon_slot])
						GUI.DrawTexture(PlatformUtils.GuiRect(136 + _col * 153, 28 + 56 * _row, 20, 20), shop_icons[shop_item.weapon_slot]);

					// Below max the price is shown; at max it reads "Full".
					if (_act_update < shop_item.max_update)
						globals.ShadowTextSmall(PlatformUtils.GuiRect(116 + _col * 153, 8 + 56 * _row, 44, 20), shop_item.price.ToString(), new Color(1.2f, 1.2f, 1.2f, 1), eTextAlign.TA_RIGHT, false);
					else
						globals.ShadowTextSmall(PlatformUtils.GuiRect(114 + _col * 153, 8 + 56 * _row, 48, 20), "Full", new Color(1.0f, 0.732f, 0.264f, 1.0f), eTextAlign.TA_RIGHT);
				}

				GUI.color = prev_color;
				// Buying is allowed only for the selected entry when it is below max and unlocked.
				if (s_shop_selected_item_ix == i)
					m_buy_enabled = (_act_update < shop_item.max_update && !shop_item.locked && !bAvaibleFirst);
				
				// A fully upgraded match ends the scan.
				if (shop_item.max_update == shop_item.weapon_update && shop_item.weapon_update == _act_update)
					return;
			}
		}
	}
	
	/* SM_WEAPONS */
	public virtual void  GUIShop2WeaponSelect()
	{
		// Draws the weapon-select menu with cursor input, the airplane preview and a Back button.
		if (!PlatformUtils.IsIPhone())
			GUIMy.BoxColored(PlatformUtils.GuiRectFull(), new Color(0, 0, 0, 0.85f));
		
		GUIMy.Rectangle(PlatformUtils.GuiRect(0, 0, 320, 480));

		int screen_pos_y = ((int)(PlatformUtils.GetScreenHeight() - Input.mousePosition.y));
		int max_scroll_pos_y = 200;
		int scroll_height = 300;
		
		if (player_controller.s_controlls_type == 3)
			iCadeBinding.updateState();
		
		if (Event.current.type == EventType.MouseDown) if (globals.s_debug && screen_pos_y < 60) PlayerInventory.AddCoins(1000);
		
		GUI.BeginScrollView(PlatformUtils.GuiRect(0, 132, 320, scroll_height), m_list_scroll_pos, PlatformUtils.GuiRect(0, 0, 300, max_scroll_pos_y));
		
		// keyboard
		if ((m_gui_my.GetKeyDown(KeyCode.LeftArrow) || iCadeBinding.IsDownJoystickLeft() || PlatformUtils.IsStandalone() && m_gui_my.GetKeyDown(KeyCode.A)) && m_select_item_column > 0)
			this.m_select_item_column--;
		else if ((m_gui_my.GetKeyDown(KeyCode.RightArrow) || iCadeBinding.IsDownJoystickRight() || PlatformUtils.IsStandalone() && m_gui_my.GetKeyDown(KeyCode.D)) && m_select_item_column < 1)
			this.m_select_item_column++;
		else if ((m_gui_my.GetKeyDown(KeyCode.DownArrow) || iCadeBinding.IsDownJoystickDown() || PlatformUtils.IsStandalone() && m_gui_my.GetKeyDown(KeyCode.S)) && m_select_item_row < 4)
			this.m_select_item_row++;
		else if ((m_gui_my.GetKeyDown(KeyCode.UpArrow) || iCadeBinding.IsDownJoystickUp() || PlatformUtils.IsStandalone() && m_gui_my.GetKeyDown(KeyCode.W)) && m_select_item_row > 0)
			this.m_select_item_row--;
		
		GUI.EndScrollView();
		
		gui_airplane.DrawAirplane(PlatformUtils.GuiRect(1, 1, 140, 140));
		GUIMy.Rectangle(PlatformUtils.GuiRect(1, 1, 140, 140));

		// Here Back returns to the main menu instead of closing the shop.
		if (m_gui_my.ButtonCancel(PlatformUtils.GuiRect(20, 430, 120, 50), "Back") || iCadeBinding.IsDownButtonA() || iCadeBinding.IsDownButtonB()) if (m_state == 2)
		{
			m_menu_type = eShopMenu.SM_MAIN;
		}
	}
	
	/// <summary>
	/// Lays special weapons in a four-column grid of 80-pixel cells; for example, index 5 gives row
	/// 1, column 1, placed at (85, 90).
	/// </summary>
	public virtual void  ShowItemButton2( PlayerSpecialWeapon _player_sw, int _weapon_ix )
	{
		int row = (int)(_weapon_ix / 4);
		int col = _weapon_ix % 4;
		
		if (GUIMy.ButtonStatic(PlatformUtils.GuiRect(5 + col * 80, 10 + 80 * row, 75, 85), string.Empty, (s_shop_selected_item_ix == _weapon_ix) ? "button_small_left_selected" : "button_small_left"))
		{
			s_shop_selected_item_ix = _weapon_ix;
		}

		// The upgrade texture is drawn only when the upgrade value indexes into upgrade_textures.
		if (_player_sw.upgrade >= 0 && _player_sw.upgrade < upgrade_textures.Length)
			GUI.DrawTexture(PlatformUtils.GuiRect(12 + col * 80, 12 + 80 * row, 61, 61), upgrade_textures[_player_sw.upgrade]);
		
		globals.ShadowTextSmall(PlatformUtils.GuiRect(5 + col * 80, 75 + 80 * row, 75, 15), "100 $", new Color(1.2f, 1.2f, 1.2f, 1), eTextAlign.TA_CENTER, false);
	}
	
	/// <summary>
	/// The bool conversion is false for a null or destroyed Unity object. It returns true only on a
	/// click in state 2, storing the column as the slot and the row as the wingman.
	/// </summary>
	public virtual bool  GUISlotButtonUNUSED( PlayerSpecialWeapon _player_sw, int _row, int _col )
	{
		if((bool)_player_sw == false)
			return false;
		bool b = false;
		if (GUIMy.ButtonStatic(PlatformUtils.GuiRect(50 + _col * 153, 136 + 100 * _row, 50, 50), string.Empty, (s_selected_slot == _col && s_selected_wingman == _row) ?  "button_weapon_selected" : "button_weapon")) if (m_state == 2)
		{
			b = true;
			s_selected_slot = _col;
			s_selected_wingman = _row;
		}
		
		return b;
	}
	
	/// <summary>
	/// Draws the main menu: a darkened screen, the slot background and a Back button that starts
	/// the fade-out.
	/// </summary>
	public virtual void  GUIShop2Main()
	{
		var all = GUI.color;

		GUIMy.BoxColored(PlatformUtils.GuiRectFull(), new Color(0, 0, 0, 0.85f));

		GUI.DrawTexture(PlatformUtils.GuiRect(0, 50, 320, 320), slots_background);
		GUIMy.Rectangle(PlatformUtils.GuiRect(0, 0, 320, 480));

		if (m_gui_my.ButtonCancel(PlatformUtils.GuiRect(20, 430, 120, 50), "Back") || iCadeBinding.IsDownButtonA() || iCadeBinding.IsDownButtonB()) if (m_state == 2)
		{
			AdsUtils.HideAds();
			
			m_state = 3;
			m_fade_in_start_time = Time.realtimeSinceStartup;
		}
		
		// Restores the GUI color captured on entry.
		GUI.color = all;
	}
	
	public virtual void  Main(){}
}
