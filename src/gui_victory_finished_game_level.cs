/*
 * Shows an end-of-game screen: a slideshow of screen textures that cross-fades between slides,
 * with buttons to return to the menu, continue on a higher difficulty, open store pages or rate
 * the app. Awake reads saved preferences and platform checks, optionally reloads the textures,
 * adjusts the "Music" object's audio, and starts the slideshow coroutine when there are at least
 * two textures. The coroutine and OnGUI share m_texture_ix, m_prev_texture_ix and m_fade_in. The
 * coroutine advances the indices and counts the fade down, while OnGUI draws the old slide at
 * alpha m_fade_in under the new one at 1 - m_fade_in. Clicks only set m_load_main_menu or
 * m_load_next_level, and the next OnGUI pass performs the load. The static s_from_main_menu
 * decides whether the screen acts as credits opened from the menu or as the completion screen.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using System.Collections;

[System.Serializable]
public class gui_victory_finished_game_level : MonoBehaviour
{
	public GUISkin mySkin;

	/// <summary>
	/// In portrait, slides 0 and 1 are stretched to fill the screen, and later slides are scaled
	/// and cropped.
	/// </summary>
	public Texture[] screen_textures;

	[NonSerialized]
	public static bool s_from_main_menu;

	private int m_texture_ix;

	/// <summary>
	/// Stays -1 until the first slide change, so OnGUI draws no outgoing slide before then.
	/// </summary>
	private int m_prev_texture_ix = -1;

	private bool m_load_main_menu;

	private bool m_load_next_level;

	/// <summary>
	/// Alpha of the outgoing slide during a cross-fade, counted from 1 down to 0.
	/// </summary>
	private float m_fade_in = 1f;

	private GUIMy m_gui_my;

	/// <summary>
	/// True when no rating button should be offered: the app was already rated, there is no
	/// internet, or this is a standalone build.
	/// </summary>
	private bool m_rate_this_app_done;

	/// <summary>
	/// While false and the screen was not opened from the menu, OnGUI shows only the "Survival mode
	/// unlocked" notice.
	/// </summary>
	private bool m_was_shown;

	public virtual void Awake()
	{
		globals.LevelLoaded();
		m_gui_my = gameObject.AddComponent(typeof(GUIMy)) as GUIMy;
		Time.timeScale = 1.0f;
		float music_volume = 1f;
		if (PlayerPrefs.HasKey("music_volume"))
		{
			music_volume = PlayerPrefs.GetFloat("music_volume");
		}
		if (PlayerPrefs.HasKey("rate_this_app_done") || Application.internetReachability == NetworkReachability.NotReachable || PlatformUtils.IsStandalone())
		{
			m_rate_this_app_done = true;
		}
		// In that demo mode the notice counts as already shown; the saved key below also marks it
		// shown.
		m_was_shown = globals.s_apple_demo;
		if (PlayerPrefs.HasKey("finished_game_was_shown"))
		{
			m_was_shown = true;
		}
		int i;
		Texture texture;
		// Each texture is replaced by the one GUIMy.LoadGUITexture returns for the same name, when
		// it returns one; unused assets are unloaded afterwards.
		if (globals.s_chinese_version || PlatformUtils.IsLandscape())
		{
			for (i = 0; i < Extensions.get_length(screen_textures); i++)
			{
				texture = GUIMy.LoadGUITexture(screen_textures[i].name);
				if (texture)
				{
					screen_textures[i] = texture;
				}
			}
			Resources.UnloadUnusedAssets();
		}
		GameObject music_object = GameObject.Find("Music");
		// The stored music volume scales the current volume. Ignoring listener volume and using
		// equal large min and max distances keep loudness independent of the listener.
		AudioSource music_source = !music_object ? null : music_object.audio;
		if (music_source)
		{
			music_source.ignoreListenerVolume = true;
			music_source.volume = music_source.volume * music_volume;
			music_source.minDistance = 20000f;
			music_source.maxDistance = 20000f;
		}
		// With a single texture no coroutine runs, m_prev_texture_ix stays -1 and only slide 0 is
		// drawn. In credits-from-menu mode slide 0 is skipped by starting at 1.
		if (Extensions.get_length(screen_textures) > 1)
		{
			if (globals.s_credits_in_mainmenu && s_from_main_menu)
			{
				m_texture_ix++;
			}
			StartCoroutine_Auto(ChangeTextureIxCR());
		}
		GUIMy.ShowCursor();
		// Focus is initialised only when the rating button can appear.
		if (PlatformUtils.IsLandscape())
		{
			PlatformUtils.SetWideGui(true);
			if (!m_rate_this_app_done)
			{
				m_gui_my.InitFocus(1);
			}
		}
	}

	/// <summary>
	/// Loops for as long as the coroutine runs: it waits 4.2 s, advances the slide, then fades at 2
	/// per second, about 0.5 s. At 60 fps that is about 30 frames, so slides change roughly every
	/// 4.7 s.
	/// </summary>
	public virtual IEnumerator ChangeTextureIxCR()
	{
		while (true)
		{
			yield return new WaitForSeconds(4.2f);
			m_prev_texture_ix = m_texture_ix;
			m_texture_ix = m_texture_ix + 1;
			if (m_texture_ix >= Extensions.get_length(screen_textures))
			{
				// Wraps past the last slide. In credits mode with 3 textures the order is 1, 2, 1,
				// 2…, otherwise 0, 1, 2, 0….
				m_texture_ix = (globals.s_credits_in_mainmenu && s_from_main_menu) ? 1 : 0;
			}
			m_fade_in = 1f;
			while (m_fade_in > 0)
			{
				m_fade_in -= (2f * Time.deltaTime);
				yield return null;
			}
			// The loop can overshoot below zero, so the fade is clamped to exactly 0, leaving the
			// outgoing slide invisible.
			m_fade_in = 0;
		}
	}

	public virtual void OnGUI()
	{
		GUI.skin = mySkin;
		GUI.Label(PlatformUtils.GuiRect(160f, 240f, 20f, 20f), " ");
		// Draws the outgoing slide at alpha m_fade_in, then sets alpha 1 - m_fade_in for the
		// incoming slide drawn below it.
		if (m_prev_texture_ix != -1)
		{
			GUI.color = new Color(1f, 1f, 1f, m_fade_in);
			if (PlatformUtils.IsLandscape())
			{
				// A frame slightly larger than the 854x480 image is drawn behind it.
				GUIMy.Rectangle(PlatformUtils.GuiRectWide(-4f, -3f, 860f, 486f));
				GUI.DrawTexture(PlatformUtils.GuiRectWide(0f, 0f, 854f, 480f), screen_textures[m_prev_texture_ix], ScaleMode.StretchToFill, false);
			}
			else
			{
				GUI.DrawTexture(PlatformUtils.GuiRectFull(), screen_textures[m_prev_texture_ix], (m_prev_texture_ix <= 1) ? ScaleMode.StretchToFill : ScaleMode.ScaleAndCrop, false);
			}
			GUI.color = new Color(1f, 1f, 1f, 1f - m_fade_in);
		}
		if (PlatformUtils.IsLandscape())
		{
			GUIMy.Rectangle(PlatformUtils.GuiRectWide(-4f, -3f, 860f, 486f));
			GUI.DrawTexture(PlatformUtils.GuiRectWide(0f, 0f, 854f, 480f), screen_textures[m_texture_ix], ScaleMode.StretchToFill, false);
		}
		else
		{
			GUI.DrawTexture(PlatformUtils.GuiRectFull(), screen_textures[m_texture_ix], (m_texture_ix <= 1) ? ScaleMode.StretchToFill : ScaleMode.ScaleAndCrop, false);
		}
		// Opaque colour is restored so the notice and buttons are not faded.
		GUI.color = new Color(1f, 1f, 1f, 1f);
		// A load flag set by a click is acted on here in the following pass, and again on each
		// pass until the level changes.
		if (m_load_main_menu)
		{
			// The game-over flag is set only when this screen was reached by finishing the game.
			if (!s_from_main_menu)
			{
				gui_main_menu.s_game_over = true;
			}
			globals.LoadLevelMy(1, false);
		}
		else if (m_load_next_level)
		{
			// Difficulty is read from the "difficulty" key plus GetGMSufix(), defaulting to 0,
			// before the checkpoint and level are loaded.
			globals.s_difficulty = PlayerPrefs.GetInt(RuntimeServices.op_Addition("difficulty", globals.GetGMSufix()), 0);
			globals.LoadCheckpointAndLevel();
		}
		else
		{
			// A modal notice: the early return skips every other button. OK or the cancel key
			// saves the key, so Awake skips the notice in later sessions.
			if (!m_was_shown && !s_from_main_menu)
			{
				GUI.Box(PlatformUtils.GuiRect(17f, 137f, 286f, 206f), string.Empty, new GUIStyle("box_2_dark"));
				GUI.Box(PlatformUtils.GuiRect(17f, 137f, 286f, 206f), string.Empty, new GUIStyle("box_2_dark"));
				GUI.Label(PlatformUtils.GuiRect(50f, 150f, 220f, 70f), "Survival mode\nunlocked");
				if (m_gui_my.ButtonAccept(PlatformUtils.GuiRect(100f, 270f, 120f, 50f), "OK") || m_gui_my.GetCancelKeyDown())
				{
					PlayerPrefs.SetInt("finished_game_was_shown", 1);
					m_was_shown = true;
				}
				GUIMy.RenderCursor();
				return;
			}
			// Demo builds offer store buttons. The else-if chains let at most one button act per
			// pass, and opening a URL returns at once.
			if (globals.s_demo)
			{
				if (s_from_main_menu)
				{
					if (PlatformUtils.IsAndroid())
					{
						if (GUI.Button(PlatformUtils.GuiRect(0f, 360f, 320f, 40f), "Buy Full (Part 1 + Part 2)", new GUIStyle("button_small")))
						{
							Application.OpenURL("market://details?id=FULL_VERSION_APP_ID");
							return;
						}
						else if (GUI.Button(PlatformUtils.GuiRect(0f, 400f, 320f, 40f), "Buy Part 2 (Samsung users)", new GUIStyle("button_small")))
						{
							Application.OpenURL("market://details?id=PART2_APP_ID");
							return;
						}
						else if (m_gui_my.ButtonCancel(PlatformUtils.GuiRect(0f, 440f, 320f, 40f), "Back", "button_small")) m_load_main_menu = true;
						
					}
					else if (GUI.Button(PlatformUtils.GuiRect(165f, 420f, 150f, 62f), "Get\nFull Version", new GUIStyle("button_small")))
					{
						Application.OpenURL("http://www.game-studio.example/airattacklite.html");
						return;
					}
					else if (GUI.Button(PlatformUtils.GuiRect(5f, 420f, 150f, 62f), "Back", new GUIStyle("button_small"))) m_load_main_menu = true;
				}
				else if (PlatformUtils.IsAndroid())
				{
					if (GUI.Button(PlatformUtils.GuiRect(0f, 360f, 320f, 40f), "Buy Full (Part 1 + Part 2)", new GUIStyle("button_small")))
					{
						Application.OpenURL("market://details?id=FULL_VERSION_APP_ID");
						return;
					}
					else if (GUI.Button(PlatformUtils.GuiRect(0f, 400f, 320f, 40f), "Buy Part 2 (Samsung users)", new GUIStyle("button_small")))
					{
						Application.OpenURL("market://details?id=PART2_APP_ID");
						return;
					}
					else if (GUI.Button(PlatformUtils.GuiRect(0f, 440f, 320f, 40f), "Continue on higher difficulty", new GUIStyle("button_small"))) m_load_next_level = true;
				}
				else
				{
					if (GUI.Button(PlatformUtils.GuiRect(165f, 406f, 150f, 81f), "Get\nFull Version", new GUIStyle("button_small")))
					{
						Application.OpenURL("http://www.game-studio.example/airattacklite.html");
						return;
					}
					else if (GUI.Button(PlatformUtils.GuiRect(5f, 406f, 150f, 81f), "Continue\non higher\ndifficulty", new GUIStyle("button_small"))) m_load_next_level = true;
				}
			}
			else
			{
				// Credits-from-menu layout; its rating button additionally needs the unlocked
				// mission index above 4.
				if ((globals.s_credits_in_mainmenu || globals.s_apple_demo) && s_from_main_menu)
				{
					m_gui_my.BeginKeys();
					if (!m_rate_this_app_done && !globals.s_apple_demo && gui_main_menu.s_mission_unlocked_ix > 4)
					{
						// Portrait uses GuiRectFullY and landscape uses GuiRect for the same
						// coordinates.
						if (m_gui_my.Button(!PlatformUtils.IsLandscape() ? PlatformUtils.GuiRectFullY(60f, 395f, 200f, 40f) : PlatformUtils.GuiRect(60f, 395f, 200f, 40f), "Rate this app", "button_small")) RateThisApp();
					}
					if (m_gui_my.Button(!PlatformUtils.IsLandscape() ? PlatformUtils.GuiRectFullY(60f, 435f, 200f, 40f) : PlatformUtils.GuiRect(60f, 435f, 200f, 40f), "Back", "button_small")) m_load_main_menu = true;
					m_gui_my.EndKeys();
				}
				else
				{
					m_gui_my.BeginKeys();
					if (!m_rate_this_app_done && !globals.s_apple_demo)
					{
						if (m_gui_my.Button(!PlatformUtils.IsLandscape() ? PlatformUtils.GuiRectFullY(10f, 370f, 300f, 40f) : PlatformUtils.GuiRect(-40f, 370f, 400f, 40f), "Rate this app", "button_small")) RateThisApp();
					}
					if (m_gui_my.Button(!PlatformUtils.IsLandscape() ? PlatformUtils.GuiRectFullY(10f, 405f, 300f, 40f) : PlatformUtils.GuiRect(-40f, 405f, 400f, 40f), "Continue on higher difficulty", "button_small")) m_load_next_level = true;
					if (m_gui_my.Button(!PlatformUtils.IsLandscape() ? PlatformUtils.GuiRectFullY(10f, 440f, 300f, 40f) : PlatformUtils.GuiRect(-40f, 440f, 400f, 40f), "Return to Main Menu", "button_small")) m_load_main_menu = true;
					m_gui_my.EndKeys();
				}
			}
			// Drawn after the buttons.
			GUIMy.RenderCursor();
		}
	}

	/// <summary>
	/// Saves the rated flag in the field and in PlayerPrefs, so the button disappears now and Awake
	/// suppresses it in later sessions. Then opens one of two review pages depending on whether the
	/// device is an iPad.
	/// </summary>
	public virtual void RateThisApp()
	{
		m_rate_this_app_done = true;
		PlayerPrefs.SetInt("rate_this_app_done", 1);
		if (PlatformUtils.IsiPad())
		{
			Application.OpenURL("http://itunes.apple.com/us/app/airattack-hd/idIPAD_APP_STORE_ID?mt=8");
		}
		else
		{
			Application.OpenURL("http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=IPHONE_APP_STORE_ID&onlyLatestVersion=false&type=Purple+Software");
		}
	}

	public virtual void Main()
	{
	}
}
