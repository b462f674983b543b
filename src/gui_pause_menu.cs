/*
 * Drives two screens from one MonoBehaviour, chosen by m_level_loaded_screen: a pre-level screen
 * where the player picks a plane and starts play, and an in-game pause menu with resume, settings,
 * exit-confirmation and debug pages. Both run inside OnGUI as an integer state machine in m_state,
 * timed with unscaled real time from m_fade_in_start_time. State 2 means the panel is fully shown
 * and takes input, and fades last half a second. Start sets up the pre-level screen, while
 * OnShowPauseMenu restarts the pause sequence at state 0. m_menu_type picks the pause page to
 * draw, and exiting sets m_load_main_menu, which later OnGUI calls act on.
 */
using UnityEngine;
using VelvoNia;

[System.Serializable]
public class gui_pause_menu: MonoBehaviour {
        /// <summary>
        /// Assigned to GUI.skin at the start of every OnGUI call.
        /// </summary>
        public GUISkin mySkin;
		/// <summary>
		/// Upper bound of the debug scrub slider, in the same units as the camera z offset that
		/// OnShowPauseMenu stores in m_debug_pos.
		/// </summary>
		public int level_length = 6500;
		public AudioSource pause_sound;
		
		private GuiSettings m_gui_settings;
		private float m_debug_pos = 0.0f;
		/// <summary>
		/// OnGUI phase: 0 fades in, 2 is shown and interactive, 3 fades out, 5 is finishing and 6
		/// is hidden; states 1 and 4 are also handled as fade-outs that advance by two.
		/// </summary>
		private int m_state = 0;
		/// <summary>
		/// Real-time moment the current fade or phase began; fade alpha is twice the seconds
		/// elapsed since then, so each fade lasts 0.5 s.
		/// </summary>
		private float m_fade_in_start_time = 0;
		/// <summary>
		/// True while the pre-level plane selection screen replaces the pause menu; set in Start
		/// and cleared when its fade-out ends.
		/// </summary>
		private bool m_level_loaded_screen = false;
		/// <summary>
		/// Set by the exit confirmation; from then on OnGUI loads the main menu instead of drawing
		/// the menu.
		/// </summary>
		private bool m_load_main_menu = false;
		
		/// <summary>
		/// Key-focus helpers: one for the main pause buttons, one for the horizontal Yes/No row of
		/// the exit dialog.
		/// </summary>
		private GUIMy m_gui_my;
		private GUIMy m_gui_exit;
		
		/// <summary>
		/// Becomes true once the debug slider moves by more than 0.5, which makes the pause menu
		/// translucent and drops its dark backdrop.
		/// </summary>
		private bool m_debug_pos_changed = false;
		
		/// <summary>
		/// Optional controllers that get UpdateGameType when the level starts; both are
		/// null-checked before use.
		/// </summary>
		private VehicleController7 m_vehicle_controller;
		
		public virtual void Awake() { 
			// Both GUIMy instances are added as components on this same object.
			m_gui_my = gameObject.AddComponent(typeof(GUIMy)) as GUIMy;
			m_gui_exit = gameObject.AddComponent(typeof(GUIMy)) as GUIMy;
			m_gui_exit.SetHorizontal(true);
			
			m_menu_type = ePauseMenuType.PAUSE_MENU_MAIN;
			
			// Must sit on the same object: OnGUI uses its white texture for backdrops and its
			// GUIPlayerSettings for the settings page.
			m_gui_settings = GetComponent(typeof(GuiSettings)) as GuiSettings;
			
			// ignoreListenerVolume keeps the pause sound at its own volume regardless of
			// AudioListener.volume.
			if (pause_sound)
				pause_sound.ignoreListenerVolume = true;
			
			if (PlatformUtils.IsLandscape())
				PlatformUtils.SetWideGui(false);
		}

		private TailGunnerController m_tail_gunner_controller;
		/// <summary>
		/// Loading-music volume captured when play starts, then scaled toward zero during the
		/// fade-out.
		/// </summary>
		private float m_loading_music_start_volume;
		private ePauseMenuType m_menu_type = ePauseMenuType.PAUSE_MENU_MAIN;
		private float m_prev_time;
	
		public virtual void Start() {
			// OnShowPauseMenu and the debug slider both read camera_movement, so without an
			// instance the object switches itself off.
			if (camera_movement.s_instance == null) {
				gameObject.SetActive(false);
				return;
			}

			
			// The selection screen runs only after the main menu has run or when the debug flag
			// forces it; otherwise music starts and the object is deactivated.
			if (gui_main_menu.s_initialized || globals.s_debug_show_plane_select_always) {
				m_level_loaded_screen = true;

				// Without the main menu, the plane that the start action saved to PlayerPrefs is
				// restored.
				if (!gui_main_menu.s_initialized)
					player_controller.s_plane_model_ix = PlayerPrefs.GetInt("last_selected_plane");
				
				// Plane selection

				player_controller.s_preview_model_weapon_ix = 1;		// Second weapon
				m_prev_time = Time.realtimeSinceStartup;	
				// The preview uses weapon index 1; the start action resets it to 0 and rebuilds
				// the model for real play.
				player_controller.s_instance.UpdatePlaneModel();		
				player_controller.s_instance.GetActivePlaneModel().ActivateFirstSpecificMainWeapon();
				
				gui_airplane.Activate();
				
				// fix iCade controll state
				iCadeBinding.ClearState();
				iCadeBinding.setActive(player_controller.s_controlls_type == 3);
			}
			else {
				if (GuiSettings.GetMusic())
					GuiSettings.GetMusic().Play();
				gameObject.active = false;
			}
			
			GUIMy.ShowCursor();
			GUIMy.HideSystemCursor();
		}

		public virtual void OnGUI() {
			// Turning off useGUILayout skips Unity's layout pass, since only fixed Rect calls are
			// used.
			useGUILayout = false;
			GUI.skin = mySkin;
			float alpha = 0.0f;
			
			// Fill-in iCade state
			if (player_controller.s_controlls_type == 3)
				iCadeBinding.updateState();
			
			if (m_level_loaded_screen) {
				// The selection screen has no fade-in: state 0 jumps straight to 2, stamping the
				// time used by the 0.3 s input delay.
				if (m_state == 0) {
					m_fade_in_start_time = Time.realtimeSinceStartup;
					m_state = 2;
				}
				
				if (m_state == 2) {
					int seconds = (int)(Time.realtimeSinceStartup * 2.0);
					
					GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
					
					// With more than two selectable planes, the panel grows by a second 160-unit
					// row.
					float h = globals.s_plane_selection_count <= 2 ? 0 : 160;
					
					if (globals.s_plane_selection_ingame_allowed) {
						GUI.Box(PlatformUtils.GuiRect(0, 0, 320, 186 + h), "", new GUIStyle("box_2_dark"));
						GUIMy.Label(PlatformUtils.GuiRect(0, 1, 320, 25), "Select plane", new GUIStyle("text_small"));
						int prev_plane_model_ix = player_controller.s_plane_model_ix;
						GUI.color = new Color(1, 1, 1, 1);
						
						for(var i = 0; i < player_controller.s_instance.plane_models_list.Length; i++) {
							// Three icons per row, each 100 units: for example, i = 4 lands at x =
							// 100, y = 115.
							Rect plane_select_rect = PlatformUtils.GuiRect(0 + i % 3 * 100, 15 + i / 3 * 100, 100, 100);
							if (GUI.Button(plane_select_rect, "", new GUIStyle("button_hidden_icon")))
								player_controller.s_plane_model_ix = i;
							
							GUI.DrawTexture(plane_select_rect, player_controller.s_instance.plane_models_list[i].selection_texture);
							if (player_controller.s_plane_model_ix == i)
								GUIMy.Rectangle(plane_select_rect);
						}
						
						// The preview is rebuilt only when a click changed the selection this
						// frame.
						if (prev_plane_model_ix != player_controller.s_plane_model_ix) {
							m_prev_time = Time.realtimeSinceStartup;	
							
							player_controller.s_preview_model_weapon_ix = 1;
							player_controller.s_instance.UpdatePlaneModel();		
							player_controller.s_instance.GetActivePlaneModel().ActivateFirstSpecificMainWeapon();
							
						}
						
						
						gui_airplane.DrawAirplane(PlatformUtils.GuiRect(60, 225, 200, 200));
						GUIMy.Rectangle(PlatformUtils.GuiRect(60, 225, 200, 200));
						
					}
					
					bool should_start = false;
					// Standalone builds get an explicit Start button; other builds start on a tap
					// that misses the selection area.
					if (PlatformUtils.IsStandalone()) {
						if (GUI.Button(PlatformUtils.GuiRect(0, 435, 320, 40), "Start")) {
							should_start = true;
						}
					}
					
					// Debug-only difficulty switch, stored in PlayerPrefs under
					// MissionSelectDifficulty.
					if (globals.s_debug) {
						
						// Difficulty
						
						if (GUI.Button(PlatformUtils.GuiRect(-100, 160, 100, 50), "Easy", new GUIStyle(globals.GetDifficultyModulo() != eDifficulty.EASY ? "button_small" : "button_small_focused"))) {
							globals.s_difficulty = (int)eDifficulty.EASY;
							PlayerPrefs.SetInt("MissionSelectDifficulty", globals.s_difficulty);
						}
						if (GUI.Button(PlatformUtils.GuiRect(-100, 210, 100, 50), "Medium", new GUIStyle(globals.GetDifficultyModulo() != eDifficulty.MEDIUM ? "button_small" : "button_small_focused"))) {
							globals.s_difficulty = (int)eDifficulty.MEDIUM;
							PlayerPrefs.SetInt("MissionSelectDifficulty", globals.s_difficulty);
						}
						if (GUI.Button(PlatformUtils.GuiRect(-100, 260, 100, 50), "Hard", new GUIStyle(globals.GetDifficultyModulo() != eDifficulty.HARD ? "button_small" : "button_small_focused"))) {
							globals.s_difficulty = (int)eDifficulty.HARD;
							PlayerPrefs.SetInt("MissionSelectDifficulty", globals.s_difficulty);
						}
						
					}

					// Start inputs are ignored for the first 0.3 s after the screen appears.
					if (Time.realtimeSinceStartup > m_fade_in_start_time + 0.3f) {
						bool tap_to_start = false;
						
						if ( !PlatformUtils.IsStandalone() && Input.GetMouseButtonUp(0) ) {
							
							// Input.mousePosition has its origin at the bottom left while GUI
							// rects count from the top, hence the flipped y; this wide rect spans
							// the panel height (185 or 345 units), and a tap outside it starts the
							// game.
							Rect b2r = PlatformUtils.GuiRect(-500, 0, 1320, 25 + (globals.s_plane_selection_count <= 2 ? 160 : 320));
							if ( !b2r.Contains( new Vector2(Input.mousePosition.x, PlatformUtils.GetScreenHeight() - Input.mousePosition.y ) ) ) {
								tap_to_start = true;
							}
						}
						
						
						// Variants to trigger game start
						if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu) || Input.GetKeyDown(KeyCode.Pause) ||
							Input.GetKeyDown(KeyCode.Space)  || Input.GetKeyDown(KeyCode.Return)  ||
							Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift)	||
							Input.GetKeyDown("joystick button 0") || Input.GetKeyDown("joystick button 3") ||
							iCadeBinding.IsDownAnyButton() ||
							should_start || tap_to_start
							)  {
							
							// Hides the HTML6 info text in mobile build
							GuiHud.HideTapToStart();
							
							if(gui_loading_main_menu.s_instance != null)
								gui_loading_main_menu.s_instance.OnTapToStartClicked();

							// Leaving state 2 here makes the steps below run only once, and state
							// 3 begins the fade-out.
							m_state = 3;
							
							// Tutorial runs do not overwrite the remembered plane.
							if (!globals.s_tutorial)
								PlayerPrefs.SetInt("last_selected_plane", player_controller.s_plane_model_ix);
							
							if (m_vehicle_controller)
								m_vehicle_controller.UpdateGameType();
							if (m_tail_gunner_controller)
								m_tail_gunner_controller.UpdateGameType();
							
							player_controller.s_preview_model_weapon_ix = 0;
							player_controller.s_instance.UpdatePlaneModel();

							if (gui_main_menu.s_initialized)
								SceneResources.CollectResources();
								
							// The clock is restarted so the fade-out begins at alpha 0.
							m_fade_in_start_time = Time.realtimeSinceStartup;
							
							player_controller.WorldPause(false);
							player_controller.PlayMusicAndSounds(true);
							
							if (gui_loading_screen.s_music_go != null && gui_loading_screen.s_music_go.audio != null)
								m_loading_music_start_volume = gui_loading_screen.s_music_go.audio.volume;
						}
					}				
					
					PlatformUtils.SetGuiOffsetY(0);
				}
				
				if (m_state == 3) {
					// Half-second fade: after 0.25 s alpha is 0.5, so the black cover is at 0.4
					// opacity and the loading music at half its captured volume.
					alpha = 2.0f * (Time.realtimeSinceStartup - m_fade_in_start_time);
					
					if (alpha >= 1.0f) {
						// When the fade ends, the loading music object is stopped and destroyed,
						// and its static reference is cleared so later checks see null.
						if (gui_loading_screen.s_music_go != null) {
							if (gui_loading_screen.s_music_go.audio != null)
								gui_loading_screen.s_music_go.audio.Stop();
							
							DestroyObject(gui_loading_screen.s_music_go);
							gui_loading_screen.s_music_go = null;
						}
						
						gui_airplane.Deactivate();
						
						m_fade_in_start_time = Time.realtimeSinceStartup;
				    	m_state = 6;
				    	m_level_loaded_screen = false;
				    	gameObject.active = false;
				    	
				    	GUIMy.HideCursor();	
					}
					else {
						GUI.color = new Color(0, 0, 0, (1.0f - alpha) * 0.8f);
						GUI.DrawTexture(PlatformUtils.GuiRectFull(), m_gui_settings.white_texture);
						if (gui_loading_screen.s_music_go != null && gui_loading_screen.s_music_go.audio != null)
							gui_loading_screen.s_music_go.audio.volume = m_loading_music_start_volume * (1.0f - alpha);
					}
				}
				
				GUIMy.RenderCursor();
				
				// Returning here keeps the pause menu code from running while the selection screen
				// is active.
				return;
			}
	
		    // Pause fades: on reaching alpha 1 the state jumps by two (0 to 2, 1 to 3, 3 to 5, 4
		    // to 6); state 0 fades in, while 1, 3 and 4 invert alpha to fade out.
		    if (m_state == 0 || m_state == 3 || m_state == 1 || m_state == 4) {
		    	alpha = 2.0f * (Time.realtimeSinceStartup - m_fade_in_start_time);
		    	if (alpha >= 1.0f) {
		    		m_fade_in_start_time = Time.realtimeSinceStartup;
		    		
		    		m_state++;
		    		m_state++;
		    		
					// Ads and cursor appear only once the menu has fully faded in.
					if (m_state == 2) {
						AdsUtils.ShowAds();
						AdsUtils.RequestFreshAd();
				    	
				    	GUIMy.ShowCursor();
					}
		    	}
		    	else {
			    	if (m_state == 1 || m_state == 3 || m_state == 4) 
			    		alpha = 1.0f - alpha;
					GUI.color = new Color(1.0f, 1.0f, 1.0f, alpha);
		    	}
		    }
		    
		    if (m_load_main_menu) {
		    	// Normal time scale is restored before the main menu is loaded.
		    	Time.timeScale = 1.0f;
		    	
				// Coins and achievement state are handled only when play came through the main
				// menu; survival score is saved locally as an int.
				if (gui_main_menu.s_initialized) {
					PlayerInventory.SaveCoins();
					
					// Clear achievements event
					Achievements.s_event_playing = null;
	
					if (globals.IsSurvival())
						SocialEx.SaveLocalScoreInGame((int)globals.s_player_score);
				}
				
				globals.s_tutorial = false;
				
				Missions.LoadMainMenu();
		    }
		    else {
			    // The menu is drawn in states 0 to 3, with GUI.color carrying the fade alpha.
			    if (m_state == 0 || m_state == 1 || m_state == 2 || m_state == 3) {
					// In debug mode, after scrubbing or on the quality page, the menu is drawn
					// translucent with no dark backdrop.
					if (globals.s_debug && (m_debug_pos_changed || m_menu_type == ePauseMenuType.PAUSE_MENU_DEBUG_QUALITY)) {
						Color debug_color = GUI.color;
						debug_color.a = m_menu_type == ePauseMenuType.PAUSE_MENU_DEBUG_QUALITY ? 0.4f : 0.25f;
						GUI.color = debug_color;
					}
					else {
						// Backdrop darkness follows the fade: 0.8 times the current alpha.
						Color old_color = GUI.color;
						GUI.color = new Color(0, 0, 0, 0.8f * old_color.a);
						GUI.DrawTexture(PlatformUtils.GuiRectFull(), m_gui_settings.white_texture);
						GUI.color = old_color;
					}
					
					switch (m_menu_type) {
				    case ePauseMenuType.PAUSE_MENU_MAIN:
				        	GUIPauseMenu();
				        	break;
			        
				    case ePauseMenuType.PAUSE_MENU_CONFIRM_EXIT:
				        	GUIConfirmExit();
				        	break;
				        	
					case ePauseMenuType.PAUSE_MENU_SETTINGS:
							m_gui_settings.GUIPlayerSettings();
							break;
							
					case ePauseMenuType.PAUSE_MENU_DEBUG_QUALITY:
							GuiDebugQuality();
							break;
			        }
				}

				// State 5 is reached in the same call when the resume fade ends; the world is
				// unpaused, the object hidden and the state set to 6.
				if (m_state == 5) {
					m_state = 6;
					gameObject.active = false;
			    	player_controller.WorldPause(false);
			    	player_controller.PlayMusicAndSounds(true);
			    	GUIMy.HideCursor();
				}
				
				GUIMy.RenderCursor();
		    }
		}
		
		/// <summary>
		/// Lists the achievements for the current mission, part, difficulty and game mode under a
		/// mode and difficulty heading; done ones show text_2 in a gold tint, open ones text_1.
		/// Rows start at y = 392 because text_idx starts at 1, and step 12 units each. GUI.color is
		/// restored at the end so the caller's fade alpha survives.
		/// </summary>
		public virtual void GUIAchievements() {
			Color oldColor = GUI.color;
			
			GUI.Box(PlatformUtils.GuiRect(0, 355, 320, 81), "", new GUIStyle("box_2_dark"));
			// Game mode 0 is labelled Arcade; any other value is labelled Survival.
			globals.EmbosedText(PlatformUtils.GuiRect(0, 360, 320, 30), ((globals.s_game_mode == 0 ? "Arcade" : "Survival") + " - ") + globals.GetDifficultyText(), new Color(0.2f, 0.1f, 0.05f, oldColor.a), false);
			
			Achievement event_achievement = null;
			int text_idx = 1;
			int i = 0;
			int completed_ach_count = -1;
			int LINE_SPACING = 12;
			Achievement[] ach_list = Achievements.GetAchievementsForMission(Missions.s_mission_id, Missions.s_mission_part, globals.GetDifficultyModulo(), (eGameMode)globals.s_game_mode );
			// A null list draws only the heading.
			if (ach_list != null) {
				for(i = 0; i < ach_list.Length; i++) {
					event_achievement = ach_list[i];
					int y = 380 + text_idx * LINE_SPACING;
					
					if (event_achievement.done) {
						GUI.color = new Color(1, 1, 1, oldColor.a);
						globals.ShadowTextSmall2(PlatformUtils.GuiRect(10 + LINE_SPACING + 5, y, 320 - LINE_SPACING - 5, LINE_SPACING), event_achievement.text_2, new Color(1.5f, 0.9f, 0, 2));
						completed_ach_count++;
					}
					else {
						GUI.color = new Color (1, 1, 1, oldColor.a);

						globals.ShadowTextSmall2(PlatformUtils.GuiRect(10 + LINE_SPACING + 5, y, 320 - LINE_SPACING - 5, LINE_SPACING), event_achievement.text_1, new Color(2.0f, 2.0f, 2.0f, 2.0f));
					}
					
					text_idx++;
				}
			}
			
			GUI.color = oldColor;
		}
		
		/// <summary>
		/// Draws the main pause page, but its buttons act only while m_state is 2, so clicks during
		/// a fade are ignored.
		/// </summary>
		public virtual void GUIPauseMenu() {
			GUI.Box(PlatformUtils.GuiRect(0, 77, 320, 306), "", new GUIStyle("box_2_dark"));
			globals.ShadowText(PlatformUtils.GuiRect(50, 80, 220, 50), "Pause", new Color(1.0f, 1.0f, 1.0f, 1.0f));
			
			// Debug extras: an FPS toggle written to PlayerPrefs when it changes, and a Quality
			// button.
			if (m_state == 2 && globals.s_debug) {
				GUI.Label(PlatformUtils.GuiRect(50, 10, 100, 50), "FPS");
				GUIMy.Rectangle(PlatformUtils.GuiRect(0, 10, 50, 50));
				bool prev_fps_visible = player_controller.s_fps_visible;
				// Shoud be toggable
				player_controller.s_fps_visible = GUI.Toggle(PlatformUtils.GuiRect(0, 10, 50, 50), player_controller.s_fps_visible, " ");
				if (prev_fps_visible != player_controller.s_fps_visible)
					PlayerPrefs.SetInt("s_fps_visible", player_controller.s_fps_visible ? 1 : 0);
				
				if (GUI.Button(PlatformUtils.GuiRect(160, 10, 160, 50), "Quality", new GUIStyle("button_small")))
					m_menu_type = ePauseMenuType.PAUSE_MENU_DEBUG_QUALITY;
			}
			
			// The achievements block is shifted down by the height of a 40-unit GuiRect, then the
			// offset is reset.
			PlatformUtils.SetGuiOffsetY(PlatformUtils.GuiRect(0, 0, 10, 40).height);
			GUIAchievements();
			PlatformUtils.SetGuiOffsetY(0);
			
			m_gui_my.BeginKeys();
			
			// Resume also fires on the cancel, Pause or Menu keys, or on any iCade button.
			if (m_gui_my.Button(PlatformUtils.GuiRect(50, 130, 220, 50), "Resume") || 

			m_gui_my.GetCancelKeyDown() || m_gui_my.GetKeyDown(KeyCode.Pause) ||
			m_gui_my.GetKeyDown(KeyCode.Menu) || iCadeBinding.IsDownAnyButton()
			
			) {
				// Stop then Play restarts pause_sound from the beginning as the fade-out starts.
				if (m_state == 2) {
					AdsUtils.HideAds();

					m_state = 3;
		
					// In debug mode, camera_movement re-runs its trigger seek on resume.
					if (globals.s_debug)
						camera_movement.s_instance.SeekTriggers(true, 0);
		
					m_fade_in_start_time = Time.realtimeSinceStartup;
					
					if (pause_sound) {
						pause_sound.Stop();
						pause_sound.Play();
					}
				}
			}
			
			// Button is evaluated before the state test, so the button is drawn in every state;
			// when s_apple_demo is set, Settings is absent and Exit moves up to y 280.
			if (!globals.s_apple_demo && m_gui_my.Button(PlatformUtils.GuiRect(50, 240, 220, 50), "Settings") && m_state == 2) {
				AdsUtils.HideAds();
				m_menu_type = ePauseMenuType.PAUSE_MENU_SETTINGS;
			}
			else if (m_gui_my.Button(PlatformUtils.GuiRect(50, globals.s_apple_demo ? 280 : 300, 220, 50), "Exit to menu") && m_state == 2) {
				m_menu_type = ePauseMenuType.PAUSE_MENU_CONFIRM_EXIT;
				m_gui_exit.InitFocus(1);		// Focus on "No button"
			}
			else {
				// EndKeys runs only on frames where neither Settings nor Exit switched the page.
				m_gui_my.EndKeys();
			
				if (m_state == 2 && globals.s_debug) {
					float old_debug_pos = m_debug_pos;
					// Debug scrub slider from 0 to level_length; the camera is moved to its value
					// on every frame it is shown.
					m_debug_pos = GUI.HorizontalSlider(PlatformUtils.GuiRect(10, 384, 300, 22), m_debug_pos, 0, level_length);
					if (Mathf.Abs(old_debug_pos - m_debug_pos) > 0.5f)
						m_debug_pos_changed = true;
					
					camera_movement.s_instance.SetDebugPos(m_debug_pos);
				}
			}
		}
		
		/// <summary>
		/// Yes releases scene resources and sets m_load_main_menu, which the next OnGUI call acts
		/// on; No returns to the main pause page.
		/// </summary>
		public virtual void GUIConfirmExit() {
			GUI.Box(PlatformUtils.GuiRect(17, 97, 286, 206), "", new GUIStyle("box_2_dark"));
					
			GUIMy.Label(PlatformUtils.GuiRect(50, 120, 220, 50), "Exit to menu?");
			
			m_gui_exit.BeginKeys();
			if (m_gui_exit.Button(PlatformUtils.GuiRect(30, 220, 100, 50), "Yes")) {
				AdsUtils.HideAds();
				
				SceneResources.ReleaseResources();
				m_load_main_menu = true;
			}	
			else
			if (m_gui_exit.Button(PlatformUtils.GuiRect(190, 220, 100, 50), "No")) {
				m_menu_type = ePauseMenuType.PAUSE_MENU_MAIN;
			}
			else {
				m_gui_exit.EndKeys();
			}
		}
		
		/// <summary>
		/// Debug page: quality settings plus a Back button to the main page.
		/// </summary>
		public virtual void GuiDebugQuality() {
			RenderSettingsMy.OnGuiQualitySettings();
			
		    if (GUI.Button(PlatformUtils.GuiRect(80, 440, 160, 40), "Back", new GUIStyle("button_small")))
		    	m_menu_type = ePauseMenuType.PAUSE_MENU_MAIN;
		}

		/// <summary>
		/// Called when the settings page closes: returns to the main page, re-shows the ads hidden
		/// on entering settings, and resets the iCade state.
		/// </summary>
		public virtual void OnLeaveSettings() {
			m_menu_type = ePauseMenuType.PAUSE_MENU_MAIN;
			AdsUtils.ShowAds();
			
			// fix iCade controll state
			iCadeBinding.ClearState();
			iCadeBinding.setActive(player_controller.s_controlls_type == 3);
		}
		
		/// <summary>
		/// Starts the pause sequence: m_state 0 makes OnGUI fade the menu in over 0.5 s.
		/// </summary>
		public virtual void OnShowPauseMenu() {
			print("OnShowPauseMenu()");
			// The slider starts at how far the camera has moved along z from its start position.
			m_debug_pos = camera_movement.s_camera_pos.z - player_controller.cam_start_position.z; 
			m_state = 0;
			m_debug_pos_changed = false;
			
			m_gui_my.InitFocus(0);
			
			m_fade_in_start_time = Time.realtimeSinceStartup;
			
			player_controller.PauseMusicAndSounds();
			
			if (pause_sound) {
				pause_sound.Stop();
				pause_sound.Play();
			}
		}
	/// <summary>
	/// Stores the controller that receives UpdateGameType when the level starts.
	/// </summary>
	public virtual void SetVehicleController(VehicleController7 _vehicle_controller) { m_vehicle_controller = _vehicle_controller;}
	public virtual void SetTailGunnerController(TailGunnerController _tail_gunner_controller) { m_tail_gunner_controller = _tail_gunner_controller;}
	public virtual void Main () {}
}
