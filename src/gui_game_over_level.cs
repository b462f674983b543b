/*
 * Game-over screen. Awake sets the music volume from saved prefs, may swap in a loaded background,
 * shows ads and the cursor, and enables iCade input only for control type 3. OnGUI always draws
 * the background. Until a button is pressed it draws a scaled "Game Over" title and two buttons,
 * which only set flags. On later OnGUI calls a set flag takes over. Retry resets time scale and
 * loads the checkpoint and level. Exit releases scene resources and loads the main menu.
 */
using System;
using UnityEngine;

[Serializable]
public class gui_game_over_level : MonoBehaviour
{
    public GUISkin mySkin;
    public Texture gui_game_over_texture;

    /// <summary>
    /// These flags are never cleared in this class; once either is set, the buttons are no longer
    /// drawn.
    /// </summary>
    private bool m_load_main_menu;
    private bool m_retry;

    private GUIMy   m_gui_my;


    public virtual void Awake()
    {
        m_gui_my = gameObject.AddComponent(typeof(GUIMy)) as GUIMy;

        // Falls back to full volume when no "music_volume" has been saved.
        float volume = 1.0f;
        if (PlayerPrefs.HasKey("music_volume"))
            volume = PlayerPrefs.GetFloat("music_volume");

        GameObject music = GameObject.Find("Music");
        AudioSource music_as = music ? music.audio : null;
        if (music_as)
        {
            // The source ignores the listener volume, and min and max distance are both 20000, so
            // distance does not attenuate it within that range.
            music_as.ignoreListenerVolume = true;
            music_as.volume = volume;
            music_as.minDistance = 20000;
            music_as.maxDistance = 20000;
        }

        if (globals.s_chinese_version || PlatformUtils.IsLandscape())
        {
            // A texture of the same name is loaded; if loading fails, the assigned one is kept.
            Texture loaded = GUIMy.LoadGUITexture(gui_game_over_texture.name);
            if (loaded)
                gui_game_over_texture = loaded;
        }
                
        AdsUtils.ShowAds();
        AdsUtils.RequestFreshAd();

        GUIMy.ShowCursor();
        if (PlatformUtils.IsLandscape())
            PlatformUtils.SetWideGui(true);

        iCadeBinding.ClearState();
        iCadeBinding.setActive(player_controller.s_controlls_type == 3);
    }

    public virtual void OnGUI()
    {
        GUI.skin = this.mySkin;

        GUI.Label(PlatformUtils.GuiRect(160, 240, 20, 20), " ");
        // Landscape uses an 854x480 wide-GUI rect; portrait fills the screen.
        if (gui_game_over_texture)
            if (PlatformUtils.IsLandscape())
                GUI.DrawTexture(PlatformUtils.GuiRectWide(0, 0, 854f, 480f), gui_game_over_texture);
            else
                GUI.DrawTexture(PlatformUtils.GuiRectFull(), gui_game_over_texture);

        if (m_load_main_menu)
        {
            SceneResources.ReleaseResources();
            globals.ShadowTextSmall(PlatformUtils.GuiRect(0, 50, 320, 50), "Loading...", new Color(2.0f, 2.0f, 2.0f, 1.0f));
            Time.timeScale = 1.0f;
            Missions.LoadMainMenu();
        }
        else if (m_retry)
        {
            Time.timeScale = 1.0f;

            if (globals.s_chinese_version)
            {
                // In the Chinese version the background reference is dropped before
                // UnloadUnusedAssets, so that texture can be freed before the level loads.
                gui_game_over_texture = null;
                Resources.UnloadUnusedAssets();
            }

            globals.LoadCheckpointAndLevel();
        }
        else
        {
            Matrix4x4 mat = GUI.matrix;
            Rect game_over_rect = PlatformUtils.GuiRect(0, 50, 320, 80);
            // Scaling by 1.5 about the origin would push the rect out, so this shift keeps its
            // centre fixed. For a rect (0,50,320,80): trans = (-80,-45); centre x = 1.5*160-80 =
            // 160, centre y = 1.5*90-45 = 90, the same as before scaling.
            Vector3 trans = new Vector3(-game_over_rect.x*0.5f - game_over_rect.width*0.25f, -game_over_rect.y*0.5f - game_over_rect.height*0.25f, 0.0f);
            GUI.matrix = Matrix4x4.TRS(trans, Quaternion.identity, new Vector3(1.5f, 1.5f, 1.5f));
            globals.EmbosedText(game_over_rect, "Game Over", new Color(0.0f, 0.0f, 0.0f, 1.0f), true);
            // Restoring the matrix keeps the buttons unscaled.
            GUI.matrix = mat;


            // iCade state is polled before the buttons, so IsDownAnyButton sees this frame's
            // input.
            if (player_controller.s_controlls_type == 3)
                iCadeBinding.updateState();

            m_gui_my.BeginKeys();

            // Any iCade button counts as Retry.
            if (m_gui_my.Button(PlatformUtils.GuiRect(50, 350, 220, 50), "Retry") || iCadeBinding.IsDownAnyButton())
            {
                AdsUtils.HideAds();
                m_retry = true;
            }

            if (m_gui_my.Button(PlatformUtils.GuiRect(50, 420, 220, 50), "Exit to menu"))
            {
                AdsUtils.HideAds();
                m_load_main_menu = true;
            }

            m_gui_my.EndKeys();
        }

        // The cursor is drawn last so it sits on top.
        GUIMy.RenderCursor();
    }
}
