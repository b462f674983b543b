/*
 * Runs the mission-complete screen. Awake prepares everything once: it sets the music volume,
 * picks the enemy texture set for the region, swaps in a reloaded background, works out the
 * displayed total score and shows ads. OnGUI then redraws the title, the current results in the
 * first column and the previous bests in the second, plus "new" icons and a Continue button.
 * Pressing Continue hides the ads and sets m_load_next_level. The next OnGUI pass sees that flag,
 * draws nothing and loads the checkpoint and level.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

/// <summary>
/// Mission-complete screen comparing this mission's score and kill rate with the previous bests,
/// and showing coins.
/// </summary>
[System.Serializable]
public class gui_victory_level : MonoBehaviour
{
	public GUISkin mySkin;

	public Texture gui_victory_texture;

	public Texture new_icon_texture;

	public Color color_last_total_score = new Color(1f, 1f, 1f, 1f);

	public Color color_mission_score = new Color(1f, 1f, 1f, 1f);

	public Color color_kill_percentage = new Color(1f, 1f, 1f, 1f);

	public Color color_highest_score = new Color(1f, 1f, 1f, 1f);

	public Texture[] enemy_textures;

	public Texture[] enemy_textures_siberia;

	public Texture[] enemy_textures_egypt;

	public Texture[] enemy_textures_sea;

	public Texture[] enemy_textures_normandy;

	/// <summary>
	/// The s_last_highest_* values are read here as the bests from before this mission and are
	/// expected to be set before the scene loads.
	/// </summary>
	[NonSerialized]
	public static bool s_show_full_version_info;

	[NonSerialized]
	public static int s_last_highest_total_score;

	[NonSerialized]
	public static int s_last_highest_mission_score;

	[NonSerialized]
	public static int s_last_highest_kill_percentage;

	[NonSerialized]
	public static string s_stast_type_name = "normandia";

	private bool m_load_next_level;

	/// <summary>
	/// Chosen in Awake from s_stast_type_name.
	/// </summary>
	private Texture[] m_enemy_textures;

	private GUIMy m_gui_my;

	private int m_total_score;

	/// <summary>
	/// The static constructor sets these three column values once, and every OnGUI layout rectangle
	/// reads them.
	/// </summary>
	[NonSerialized]
	public static int m_score_1_col_x;

	[NonSerialized]
	public static int m_score_1_col_w;

	[NonSerialized]
	public static int m_score_2_col_x;

	/// <summary>
	/// Column layout in 320-wide GUI units. The second column runs from x=255 to the 320 edge, so
	/// it is 65 wide.
	/// </summary>
	static gui_victory_level()
	{
		float col_1_x;
		float col_1_w;
		float col_2_x;
		col_1_x = 155f;
		col_1_w = 70f;
		col_2_x = 255f;
		m_score_1_col_x = (int)col_1_x;
		m_score_1_col_w = (int)col_1_w;
		m_score_2_col_x = (int)col_2_x;
	}

	public virtual void Awake()
	{
		globals.LevelLoaded();
		m_gui_my = gameObject.AddComponent(typeof(GUIMy)) as GUIMy;
		// Stays 1 when no music_volume key has been saved.
		float music_volume = 1f;
		if (PlayerPrefs.HasKey("music_volume"))
		{
			music_volume = PlayerPrefs.GetFloat("music_volume");
		}
		GameObject music_object = GameObject.Find("Music");
		AudioSource music_source = !music_object ? null : music_object.audio;
		if (music_source)
		{
			music_source.ignoreListenerVolume = true;
			music_source.volume = music_volume;
			// Setting min and max distance to 20000 means a listener within that range hears no
			// distance rolloff, so the volume set above is what plays.
			music_source.minDistance = 20000f;
			music_source.maxDistance = 20000f;
		}
		// Any name that matches none of the four regions, including an empty string, falls back to
		// enemy_textures.
		if (s_stast_type_name == "siberia")
		{
			m_enemy_textures = enemy_textures_siberia;
		}
		else if (s_stast_type_name == "sea")
		{
			m_enemy_textures = enemy_textures_sea;
		}
		else if (s_stast_type_name == "egypt")
		{
			m_enemy_textures = enemy_textures_egypt;
		}
		else if (s_stast_type_name == "normandia")
		{
			m_enemy_textures = enemy_textures_normandy;
		}
		else
		{
			m_enemy_textures = enemy_textures;
		}
		if (globals.s_chinese_version || PlatformUtils.IsLandscape())
		{
			// The texture is looked up again by name, and the inspector texture is kept if the
			// lookup returns nothing.
			Texture texture = GUIMy.LoadGUITexture(gui_victory_texture.name);
			if (texture)
			{
				gui_victory_texture = texture;
			}
		}
		// If this mission scored below its previous best, the shortfall is subtracted. Example:
		// total 23000, best 12000, mission 15000 leaves 23000. With mission 10000 it becomes
		// 21000.
		m_total_score = PlayerPrefs.GetInt(globals.GetTotalScoreID(), 0);
		// If the mission score equals or beats the previous best, the total is left as saved.
		if (globals.GetMissionScore() < s_last_highest_mission_score)
		{
			m_total_score -= s_last_highest_mission_score - globals.GetMissionScore();
		}
		// The ads shown here are hidden again only in the Continue handler.
		AdsUtils.ShowAds();
		AdsUtils.RequestFreshAd();
		GUIMy.ShowCursor();
		if (PlatformUtils.IsLandscape())
		{
			PlatformUtils.SetWideGui(true);
		}
		iCadeBinding.ClearState();
		// iCade input is only active for controls type 3.
		iCadeBinding.setActive(player_controller.s_controlls_type == 3);
	}

	public virtual void Start()
	{
		// Debug values exercise the "new best" icons: 15000 beats 12000, so the total stays 23000.
		if (globals.s_debug)
		{
			globals.s_mission_score = (ObscuredInt)15000;
			m_total_score = 23000;
			s_last_highest_total_score = 20000;
			s_last_highest_mission_score = 12000;
			s_last_highest_kill_percentage = 10;
			if (globals.GetMissionScore() < s_last_highest_mission_score)
			{
				m_total_score -= s_last_highest_mission_score - globals.GetMissionScore();
			}
		}
	}

	public virtual void OnGUI()
	{
		GUI.skin = mySkin;
		// This flag was set by the Continue button in an earlier pass, so the level load happens
		// outside the button handling.
		if (m_load_next_level)
		{
			if (globals.s_chinese_version)
			{
				// In the Chinese version the background reference is dropped before unloading
				// unused assets, so that texture can be released ahead of the load.
				gui_victory_texture = null;
				Resources.UnloadUnusedAssets();
			}
			// Awake here never sets the time scale, so it is restored to 1 before loading.
			Time.timeScale = 1f;
			globals.LoadCheckpointAndLevel();
		}
		else if (s_show_full_version_info && m_load_next_level)
		{
			gui_victory_finished_game_level.s_from_main_menu = false;
			globals.LoadLevelMy(Application.levelCount - 1, false);
		}
		else
		{
			// Placeholder label drawn before everything else.
			GUI.Label(PlatformUtils.GuiRect(160f, 240f, 20f, 20f), " ");
			if (gui_victory_texture)
			{
				if (PlatformUtils.IsLandscape())
				{
					GUI.DrawTexture(PlatformUtils.GuiRectWide(0f, 0f, 854f, 480f), gui_victory_texture, ScaleMode.StretchToFill, false);
				}
				else
				{
					GUI.DrawTexture(PlatformUtils.GuiRectFull(), gui_victory_texture, ScaleMode.StretchToFill, false);
				}
			}
			// Read every frame and used both for the displayed percentage and for the new-best
			// test below.
			int kill_percentage = Stats.GetLevelStats().GetKillPercentage();
			// This box sits behind the "Last Highest Score" column. It covers y 55 to 155, the
			// header plus the three best rows.
			GUIMy.BoxColored(PlatformUtils.GuiRect((float)m_score_2_col_x, 55f, 320f - (float)m_score_2_col_x, 100f), color_highest_score);
			GUIMy.BoxColored(PlatformUtils.GuiRect(0f, 95f, 320f, 20f), color_mission_score);
			GUIMy.BoxColored(PlatformUtils.GuiRect(0f, 135f, 320f, 20f), color_kill_percentage);
			globals.EmbosedText(PlatformUtils.GuiRect(0f, 5f, 320f, 40f), "Mission Completed", new Color(0.2f, 0.1f, 0.05f, 1f), true);
			globals.EmbosedTextSmall(PlatformUtils.GuiRect(0f, 30f, 320f, 30f), globals.GetMissionName(), new Color(0f, 0f, 0f, 1f), false);
			globals.EmbosedTextSmall(PlatformUtils.GuiRect(0f, 50f, 320f, 30f), RuntimeServices.op_Addition(RuntimeServices.op_Addition(globals.s_game_mode == (int)eGameMode.GM_SURVIVE ? "Survival" : "Arcade", " - "), globals.GetDifficultyText()), new Color(0.2f, 0.1f, 0.05f, 1f), false);
			// When s_endless_score_visible is set, the first row is labelled "Score:" and shows
			// s_player_score instead of m_total_score.
			globals.ShadowTextSmall(PlatformUtils.GuiRect(0f, 90f, (float)m_score_1_col_x, 30f), !globals.s_endless_score_visible ? "Total Score:" : "Score:", new Color(2f, 2f, 2f, 1f), eTextAlign.TA_RIGHT);
			globals.ShadowTextSmall(PlatformUtils.GuiRect(0f, 110f, (float)m_score_1_col_x, 30f), "Mission Score:", new Color(2f, 2f, 2f, 1f), eTextAlign.TA_RIGHT);
			globals.ShadowTextSmall(PlatformUtils.GuiRect(-10f, 130f, (float)m_score_1_col_x + 10f, 30f), "Kill Percentage:", new Color(2f, 2f, 2f, 1f), eTextAlign.TA_RIGHT);
			globals.ShadowTextSmall(PlatformUtils.GuiRect(0f, 150f, (float)m_score_1_col_x, 30f), !globals.s_chinese_version ? "$:" : "$ :", new Color(1f, 0.8f, 0f, 1f), eTextAlign.TA_RIGHT, false);
			// Values are right-aligned in the first column, which runs from x=155 to x=225.
			globals.ShadowTextSmall(PlatformUtils.GuiRect((float)m_score_1_col_x, 90f, (float)m_score_1_col_w, 30f), !globals.s_endless_score_visible ? m_total_score.ToString() : globals.s_player_score.ToString(), new Color(2f, 2f, 2f, 1f), eTextAlign.TA_RIGHT, false);
			globals.ShadowTextSmall(PlatformUtils.GuiRect((float)m_score_1_col_x, 110f, (float)m_score_1_col_w, 30f), globals.s_mission_score.ToString(), new Color(2f, 2f, 2f, 1f), eTextAlign.TA_RIGHT, false);
			globals.ShadowTextSmall(PlatformUtils.GuiRect((float)m_score_1_col_x, 130f, 70f, 30f), RuntimeServices.op_Addition(kill_percentage.ToString(), " %"), new Color(2f, 2f, 2f, 1f), eTextAlign.TA_RIGHT, false);
			globals.ShadowTextSmall(PlatformUtils.GuiRect((float)m_score_1_col_x, 150f, (float)m_score_1_col_w, 30f), PlayerInventory.GetCoins().ToString(), new Color(1f, 0.8f, 0f, 1f), eTextAlign.TA_RIGHT, false);
			// The header is widened by 10 on each side, to x=245 and width 85, and all
			// second-column text is drawn at 0.75 scale.
			globals.ShadowTextSmall(PlatformUtils.GuiRect((float)m_score_2_col_x - 10f, 50f, 320f - (float)m_score_2_col_x + 20f, 50f), "Last\nHighest\nScore", new Color(2f, 2f, 2f, 1f), eTextAlign.TA_CENTER, false, 0.75f);
			globals.ShadowTextSmall(PlatformUtils.GuiRect((float)m_score_2_col_x, 90f, 320f - (float)m_score_2_col_x - 5f, 30f), s_last_highest_total_score.ToString(), new Color(2f, 2f, 2f, 1f), eTextAlign.TA_RIGHT, false, 0.75f);
			globals.ShadowTextSmall(PlatformUtils.GuiRect((float)m_score_2_col_x, 110f, 320f - (float)m_score_2_col_x - 5f, 30f), s_last_highest_mission_score.ToString(), new Color(2f, 2f, 2f, 1f), eTextAlign.TA_RIGHT, false, 0.75f);
			// A new-best icon is shown next to the total only when the endless score is hidden,
			// because otherwise that row shows the player score instead.
			if (globals.GetMissionScore() > s_last_highest_mission_score)
			{
				if (!globals.s_endless_score_visible)
				{
					// The icons sit just right of the first column, at x = 155 + 70 + 5 = 230.
					GUI.DrawTexture(PlatformUtils.GuiRect((float)m_score_1_col_x + (float)m_score_1_col_w + 5f, 95f, 20f, 20f), new_icon_texture);
				}
				// The mission-score icon is drawn whether or not the endless score is visible.
				GUI.DrawTexture(PlatformUtils.GuiRect((float)m_score_1_col_x + (float)m_score_1_col_w + 5f, 115f, 20f, 20f), new_icon_texture);
			}
			globals.ShadowTextSmall(PlatformUtils.GuiRect((float)m_score_2_col_x, 130f, 320f - (float)m_score_2_col_x - 5f, 30f), RuntimeServices.op_Addition(s_last_highest_kill_percentage.ToString(), " %"), new Color(2f, 2f, 2f, 1f), eTextAlign.TA_RIGHT, false, 0.75f);
			// A strict comparison, so matching the previous best shows no icon.
			if (kill_percentage > s_last_highest_kill_percentage)
			{
				GUI.DrawTexture(PlatformUtils.GuiRect((float)m_score_1_col_x + (float)m_score_1_col_w + 5f, 135f, 20f, 20f), new_icon_texture);
			}
			if (player_controller.s_controlls_type == 3)
			{
				// The iCade state is refreshed before the Continue check, so IsDownAnyButton reads
				// this frame's input.
				iCadeBinding.updateState();
			}
			// Portrait uses GuiRectFullY for the button and landscape uses GuiRect. Either the
			// button or any iCade button continues.
			if (m_gui_my.ButtonAccept(!PlatformUtils.IsLandscape() ? PlatformUtils.GuiRectFullY(40f, 430f, 240f, 40f) : PlatformUtils.GuiRect(40f, 430f, 240f, 40f), "Continue") || iCadeBinding.IsDownAnyButton())
			{
				AdsUtils.HideAds();
				// Nothing is loaded here. The top of the next OnGUI pass performs the load.
				m_load_next_level = true;
			}
			GUIMy.RenderCursor();
		}
	}

	public virtual void Main()
	{
	}
}
