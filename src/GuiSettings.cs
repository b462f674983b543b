/*
 * Loads the player's settings from PlayerPrefs in Awake into public static fields that other code
 * reads, lets the user edit them, and writes them back to PlayerPrefs when a page is left. Editing
 * happens either through NGUI widgets (UpdateGui fills them and the slider and click handlers read
 * them back) or through immediate-mode GUI drawing in GUIPlayerSettings. In that drawing path
 * m_menu_type picks the sub-page, and each sub-page returns to SMT_MAIN through its Back or Done
 * button. The most recently awakened instance is published in s_instance, and the static music
 * helpers reach the music AudioSource through it. Music volume is applied to that source relative
 * to its authored volume, while effects volume drives AudioListener.volume, which the music source
 * is set to ignore.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Sub-pages of the immediate-mode settings menu. GUIPlayerSettings draws the main page for
/// SMT_MAIN and hands each other value to its own drawing method.
/// </summary>
public enum eSettingsMenuType
{
	SMT_MAIN,
	SMT_CALIBRATION,
	SMT_BUTTON_LAYOUT,
	SMT_QUALITY
}

// for compilation reasons we have to define new class name (not reusing GuiPauseMenu)
[System.Serializable]
public class GuiSettings : MonoBehaviour
{
    /// <summary>
    /// Each NGUI widget may be left unassigned, because every use checks it first. The sensitivity
    /// label and slider are used only when both are set.
    /// </summary>
    public UISlider sensitivity_ui_slider;
    public UILabel sensitivity_ui_label;
    public UISlider music_volume_ui_slider;
    public UISlider sound_volume_ui_slider;
    /// <summary>
    /// Indexed by control type number (0 touch, 1 tilt, 2 relative, 3 joypad), not by grid order.
    /// OnMenuPageActivated switches on the entry at m_controlls_type.
    /// </summary>
    public UIButton[] control_type_buttons;

    /// <summary>
    /// Chooses which immediate-mode sub-page GUIPlayerSettings draws. Awake resets it to SMT_MAIN,
    /// and so does each sub-page's Back or Done button.
    /// </summary>
    private eSettingsMenuType m_menu_type = eSettingsMenuType.SMT_MAIN;
    /// <summary>
    /// Tilt sensitivity edited by the immediate-mode page, on a 0.1 to 0.6 slider. Awake loads it
    /// and s_tilt_sensitivity from the same key.
    /// </summary>
    private float m_controls_sensitivity = 0.35f;
    /// <summary>
    /// Tilt zero position. Once GUICalibration's Done has set it, it lies in [-0.95, 0.1]. Until
    /// then it holds the -0.5 default or the saved value.
    /// </summary>
    private float m_controls_zero_pos = -0.5f;
    /// <summary>
    /// Control type number as the click handlers assign it: 0 touch, 1 tilt, 2 relative touch, 3
    /// joypad.
    /// </summary>
    private int m_controlls_type = 0;

    /// <summary>
    /// Previous filtered reading for GUICalibration's low-pass filter. It starts at zero and is
    /// kept across frames and across visits to the calibration page.
    /// </summary>
    private float m_prev_zero_pos;

    /// <summary>
    /// Music source shared with the static helpers through s_instance. It may be null, and every
    /// use checks it first.
    /// </summary>
    private AudioSource m_music;

    /// <summary>
    /// Volumes captured when the mouse is pressed. On release, only the sound value is compared to
    /// decide whether to play button_sound.
    /// </summary>
    private float m_prev_music_volume = 1.0f;
    private float m_prev_sound_volume = 1.0f;
    /// <summary>
    /// Authored volume of the music source. SetMusicVolume multiplies the user volume by it, so a
    /// user volume of 1.0 reproduces the authored level.
    /// </summary>
    private float m_original_music_volume = 1.0f;

    /// <summary>
    /// Per-platform factor applied to the effects volume in ApplySoundVolume. Awake sets it for the
    /// known platforms before its first use there.
    /// </summary>
    static public float s_volume_ratio = 0.7f;
	/// <summary>
	/// Settings shared with other code through static fields. Awake overwrites them from
	/// PlayerPrefs when their keys exist, so these initializers act only as first-run defaults.
	/// </summary>
	static public float s_tilt_sensitivity = 0.35f;
	static public float s_relative_sensitivity = 1.5f;
	static public float s_joypad_sensitivity = 1.0f;
	static public float s_keyboard_sensitivity = 1.0f;
	static public float s_mouse_sensitivity = 1.5f;
	static public bool s_mouse_use_system = true;
	static public int s_graphic_quality = 1;
	/// <summary>
	/// Button layout number 0 to 5, used as the index into buttons_layout_list. ReadButtonsLayout
	/// loads it separately for each orientation.
	/// </summary>
	static public int s_buttons_layout = 0;
    static public bool s_bomb_btn_visible;
    static public bool s_mac_use_default_gamepad_controlls = true;

    public Texture plane_front;
    public Texture white_texture;
    public Texture calibrate_slide_bar;
    public AudioSource button_sound;
    public Texture chain_texture;
    public Texture check_mark;
    public Texture bomb_btn_texture;
    /// <summary>
    /// When set, GUIButtonLayout makes player_controller rebuild its special weapon textures after
    /// a layout or bomb visibility change.
    /// </summary>
    public bool in_game;

    /// <summary>
    /// Labels in grid order (index 0 touch, 1 relative touch, 2 tilt, 3 joypad), not in control
    /// type order. Awake localizes from this untouched English array into the translated copy,
    /// which the grid displays.
    /// </summary>
    static public string[] s_controls_texts = new string[] { "Touch", "Relative Touch", "Tilt", "Joypad" };
    static public string[] s_controls_texts_translated = new string[] { "Touch", "Relative Touch", "Tilt", "Joypad" };
    /// <summary>
    /// Two-column bomb grid labels. Grid index 0 means the button is visible.
    /// </summary>
    static public string[] s_bomb_btn_visibility_texts = new string[] { "On", "Off" };

    /// <summary>
    /// User volumes in 0..1. Music is applied through SetMusicVolume and sound through
    /// ApplySoundVolume.
    /// </summary>
    static public float s_music_volume = 1.0f;
    static public float s_sound_volume = 1.0f;

    /// <summary>
    /// Upper end of the relative sensitivity slider and of its key steps. Awake lowers it to 2 when
    /// PlatformUtils.IsIPhone is true.
    /// </summary>
    private float m_relative_sensitivity_max = 4.0f;

    /// <summary>
    /// Music anchor recorded by SetMusicTime, where a negative value means no anchor. Awake clears
    /// it and the anchor z, because statics outlive the instance that set them.
    /// </summary>
    static private float s_music_start_time = -1.0f;

    static private float s_music_start_pos_z = 0.0f;

    /// <summary>
    /// Preview textures indexed by layout number. GUIButtonLayout always reads indices 0 to 4, and
    /// index 5 too in landscape, so the array needs five entries, or six in landscape.
    /// </summary>
    public Texture[] buttons_layout_list;

    /// <summary>
    /// Added in Awake. It supplies the accept and cancel buttons and the key checks used by the
    /// immediate-mode pages.
    /// </summary>
    private GUIMy m_gui_my;
    private int m_slide_bar_ix = 0;
    /// <summary>
    /// Key-navigation focus used when globals.s_sony_xperia is set. Values 0 to 3 are grid cells
    /// (row ix / 2, column ix % 2), 4 and 5 are the sensitivity rows, 6 is music volume and 7 is
    /// effects volume.
    /// </summary>
    private int m_button_ix = 0;

    /// <summary>
    /// Quality choice. ApplyQualitySettings maps QUALITY_LOW to 30 fps and any other value to 60
    /// fps.
    /// </summary>
    static public eQuality s_quality = eQuality.QUALITY_NORMAL;

    /// <summary>
    /// Most recently awakened instance. The static helpers do nothing, or return null, while it is
    /// null.
    /// </summary>
    static public GuiSettings s_instance = null;



    /// <summary>
    /// True only while UpdateGui writes values into the widgets.
    /// </summary>
    private bool m_inside_gui_update = false;
    /// <summary>
    /// Stays true until OnMenuPageActivated has toggled the saved control button.
    /// </summary>
    private bool m_first_activation = true;

    /// <summary>
    /// Being static, it stays true after the first Awake, so the demo clearing is attempted at most
    /// once per run of the game.
    /// </summary>
    static public bool s_initialized = false;


    /// <summary>
    /// Applies platform defaults first, then layers saved PlayerPrefs values over them, then
    /// applies music, effects volume and quality. Each later step overrides an earlier one. For
    /// example, the relative sensitivity set for globals.s_sony_xperia is replaced by 2.5 when
    /// PlatformUtils.IsiPad is also true, and both give way to a saved "relative_sensitivity".
    /// </summary>
    public virtual void Awake()
    {
        // A second settings page of the level (the pause page's) keeps the music the level plays.
        GuiSettings level_settings = s_instance && s_instance.m_music ? s_instance : null;
        // From here on, the static helpers act on this instance instead of the previous one.
        s_instance = this;
        GuiSettings.s_music_start_time = -1.0f;
        GuiSettings.s_music_start_pos_z = 0;

        // A new GUIMy component is added for each GuiSettings that awakens.
        m_gui_my = gameObject.AddComponent(typeof(GUIMy)) as GUIMy;

        m_menu_type = eSettingsMenuType.SMT_MAIN;


        // CLEAR USER SETTINGS on new game (Apple approval)
        if (!s_initialized)
            if (globals.s_apple_demo)
                GuiSettings.ClearSettings();
        // Set after the check, so later awakenings skip the clearing.
        s_initialized = true;

        // check if Xperia Play
        globals.CheckSonyXperiaPlay();
        // Xperia starts as relative touch (type 2) with sensitivity 2.0. A saved control type read
        // below overrides this.
        if (globals.s_sony_xperia)
        {
            // Pushed to the player controller immediately, so the device default is active even
            // before any saved type is read.
            this.m_controlls_type = 2;
            s_relative_sensitivity = 2.0f;
            player_controller.SetControllsType(this.m_controlls_type);
        }

        // iPad raises the default relative sensitivity, while iPhone caps the slider maximum at 2.
        if (PlatformUtils.IsiPad())
            s_relative_sensitivity = 2.5f;
        else if (PlatformUtils.IsIPhone())
            m_relative_sensitivity_max = 2.0f;
        // Localization runs only in this build. Otherwise the translated array keeps its English
        // initializer.
        if (globals.s_chinese_version)
        {
            for (int ix = 0; ix < s_controls_texts.Length; ++ix)
                s_controls_texts_translated[ix] = TextsLibrary.LocalizeText(s_controls_texts[ix]);
        }
        // Runs after localization, so this label replaces index 3 (Joypad) in every build.
        if (PlatformUtils.IsiPad())
            s_controls_texts_translated[3] = "Joypad /\nBluetooth";


        // GET PLAYER SETTINGS
        if (PlayerPrefs.HasKey("controlls_type")) 
        {
            // A saved control type overrides the device default above and reaches the player
            // controller straight away.
            this.m_controlls_type = PlayerPrefs.GetInt("controlls_type");
            player_controller.SetControllsType(this.m_controlls_type);
        }

        if (PlayerPrefs.HasKey("controlls_zero_pos"))
        {
            // The saved zero position reaches the player controller here as well as being kept for
            // the calibration page.
            this.m_controls_zero_pos = PlayerPrefs.GetFloat("controlls_zero_pos");
            player_controller.SetControllsZeroPos(this.m_controls_zero_pos);
        }

        if (PlayerPrefs.HasKey("controlls_sensitivity"))
        {
            // The saved value seeds both the instance field edited by the immediate-mode page and
            // the static edited by the NGUI slider.
            s_tilt_sensitivity = this.m_controls_sensitivity = PlayerPrefs.GetFloat("controlls_sensitivity");
            player_controller.SetControllsSensitivity(this.m_controls_sensitivity);
        }

        if (PlayerPrefs.HasKey("relative_sensitivity"))
            s_relative_sensitivity = PlayerPrefs.GetFloat("relative_sensitivity");

        if (PlayerPrefs.HasKey("joypad_sensitivity")) 
            s_joypad_sensitivity = PlayerPrefs.GetFloat("joypad_sensitivity", 1.0f);

        if (PlayerPrefs.HasKey("keyboard_sensitivity"))
            s_keyboard_sensitivity = PlayerPrefs.GetFloat("keyboard_sensitivity", 1.0f);

        if (PlayerPrefs.HasKey("mouse_sensitivity"))
            s_mouse_sensitivity = PlayerPrefs.GetFloat("mouse_sensitivity", 1.5f);

        if (PlayerPrefs.HasKey("mouse_use_system"))
            s_mouse_use_system = (PlayerPrefs.GetInt("mouse_use_system", 1) == 0) ? false : true;

        if (PlayerPrefs.HasKey("mac_use_default_gamepad_controlls")) 
            s_mac_use_default_gamepad_controlls = (PlayerPrefs.GetInt("mac_use_default_gamepad_controlls", 1) == 0) ? false : true;

        if (PlayerPrefs.HasKey("music_volume"))
            s_music_volume = PlayerPrefs.GetFloat("music_volume");

        if (PlayerPrefs.HasKey("sound_volume"))
            s_sound_volume = PlayerPrefs.GetFloat("sound_volume");

        if (PlayerPrefs.HasKey("graphic_quality_new"))
        {
            // The stored int is cast straight to eQuality.
            s_quality = (eQuality)PlayerPrefs.GetInt("graphic_quality_new");
        }

        // Picks the landscape or portrait layout key according to the current orientation.
        ReadButtonsLayout();
        // Bomb button visibility is on by default, the saved preference overrides it, and the
        // Chinese version always hides it.
        s_bomb_btn_visible = true;
        if (globals.s_apple_demo)
            s_bomb_btn_visible = true;
		if (PlayerPrefs.HasKey("bomb_btn_visible"))
			s_bomb_btn_visible = (PlayerPrefs.GetInt("bomb_btn_visible") == 0) ? false : true;
		
		if (globals.s_chinese_version)
			s_bomb_btn_visible = false;

        // music settings
        GameObject music = GameObject.Find("Music");
        // Music is optional. Without a "Music" object the music volume calls do nothing.
        m_music = level_settings ? level_settings.m_music : (music ? music.audio : null);
        // With no music source, the volume and ignoreListenerVolume setup is skipped.
        if (m_music)
        {
            // When the source is shared with an earlier instance, its authored volume is copied
            // from there. Reading m_music.volume would pick up the user-scaled value that
            // SetMusicVolume already wrote.
            m_original_music_volume = level_settings ? level_settings.m_original_music_volume : m_music.volume;
            // Keeps music independent of AudioListener.volume, which carries the effects volume.
            m_music.ignoreListenerVolume = true;
            SetMusicVolume(s_music_volume);
        }

        // Ratio is set before ApplySoundVolume uses it. Other platforms keep the static default
        // 0.7.
        if (PlatformUtils.IsiPad())
            s_volume_ratio = 0.7f;
        else if (PlatformUtils.IsIPhone())
            s_volume_ratio = 0.55f;
        else if (PlatformUtils.IsAndroid())
            s_volume_ratio = 0.7f;

        // Effects volume must be applied after s_volume_ratio is chosen above.
        ApplySoundVolume();

        // update quality setting
        ApplyQualitySettings();
    }

    /// <summary>
    /// Coroutine that spans two frames after the NGUI page opens.
    /// </summary>
    public virtual IEnumerator OnMenuPageActivated()
    {
        // Fills the sliders from the statics while m_first_activation still blocks their change
        // handlers.
        UpdateGui();
        // Waits a frame before toggling the saved control button, so the NGUI toggles exist. The
        // first-activation flag is cleared only after that, which keeps the initial toggle from
        // being treated as a user change.
        yield return null;
        if (control_type_buttons != null)
        {
            // A stored type beyond the button array is ignored rather than indexed.
            if (m_controlls_type < control_type_buttons.Length)
                control_type_buttons[m_controlls_type].gameObject.SendMessage("OnToggleSetTrue", null, SendMessageOptions.DontRequireReceiver);
        }
        m_first_activation = false;
        yield return null;
    }

    /// <summary>
    /// Pushes the control settings to the player controller and saves them along with both volumes.
    /// Keyboard, mouse, layout and quality values are saved elsewhere.
    /// </summary>
    public virtual void OnMenuPageDeactivated()
    {
        player_controller.SetControllsType(m_controlls_type);
        // The zero position from calibration is saved here too, not only when the immediate-mode
        // Back button is pressed.
        PlayerPrefs.SetInt("controlls_type", m_controlls_type);

        player_controller.SetControllsZeroPos(m_controls_zero_pos);
        PlayerPrefs.SetFloat("controlls_zero_pos", m_controls_zero_pos);

        // This applies and saves the static tilt value, whereas the Back button in GUIPlayerSettings
        // applies and saves m_controls_sensitivity under the same key.
        player_controller.SetControllsSensitivity(s_tilt_sensitivity);
        PlayerPrefs.SetFloat("controlls_sensitivity", s_tilt_sensitivity);
        PlayerPrefs.SetFloat("relative_sensitivity", s_relative_sensitivity);
        PlayerPrefs.SetFloat("joypad_sensitivity", s_joypad_sensitivity);

        PlayerPrefs.SetFloat("music_volume", s_music_volume);
        PlayerPrefs.SetFloat("sound_volume", s_sound_volume);
    }

    /// <summary>
    /// Writes the slider position back into the static for the current control type.
    /// </summary>
    public virtual void OnSensitivitySliderValueChanged()
    {
        // Skips callbacks raised by UpdateGui itself and by the first page activation, before the
        // stored values are on screen.
        if (!sensitivity_ui_slider || m_inside_gui_update || m_first_activation)
            return;
        // The control type numbers differ from the grid order: 1 is tilt and 2 is relative. The
        // lerp ranges here must match the InverseLerp ranges in UpdateGui so the slider
        // round-trips.
        if (m_controlls_type == 1)
            s_tilt_sensitivity = Mathf.Lerp(0.1f, 0.6f, sensitivity_ui_slider.value);
        else if (m_controlls_type == 2)
            s_relative_sensitivity = Mathf.Lerp(1.0f, m_relative_sensitivity_max, sensitivity_ui_slider.value);
        else if (m_controlls_type == 3)
            s_joypad_sensitivity = Mathf.Lerp(0.5f, 1.5f, sensitivity_ui_slider.value);
    }

    /// <summary>
    /// The value is clamped, stored, and applied live to the music source.
    /// </summary>
    public virtual void OnMusicVolumeSliderValueChanged()
    {
        if (!music_volume_ui_slider || m_inside_gui_update || m_first_activation)
            return;
        s_music_volume = Mathf.Clamp01(music_volume_ui_slider.value);
        SetMusicVolume(s_music_volume);
    }

    /// <summary>
    /// The effects volume takes effect at once through AudioListener.volume.
    /// </summary>
    public virtual void OnSoundVolumeSliderValueChanged()
    {
        if (!sound_volume_ui_slider || m_inside_gui_update || m_first_activation)
            return;
        s_sound_volume = Mathf.Clamp01(sound_volume_ui_slider.value);
        ApplySoundVolume();
    }


    /// <summary>
    /// Each click handler sets the type number and refreshes the widgets, so the sensitivity slider
    /// shows the matching range. Nothing is saved until the page is deactivated.
    /// </summary>
    public virtual void OnTouchButtonClick()
    {
        m_controlls_type = 0;
        UpdateGui();
    }

    public virtual void OnRelativeButtonClick()
    {
        m_controlls_type = 2;
        UpdateGui();
    }

    public virtual void OnTiltButtonClick()
    {
        m_controlls_type = 1;
        UpdateGui();
    }

    public virtual void OnJoypadButtonClick()
    {
        m_controlls_type = 3;
        UpdateGui();
    }

    /// <summary>
    /// Copies the static values into the NGUI widgets. Touch hides the sensitivity row, and every
    /// other type shows its own range and label.
    /// </summary>
    public virtual void UpdateGui()
    {
        // Setting slider values fires the change callbacks. This flag makes those handlers ignore
        // the echo instead of writing values back.
        m_inside_gui_update = true;
        if (sensitivity_ui_label && sensitivity_ui_slider)
        {
            // Touch has no sensitivity setting, so its label and slider are hidden.
            sensitivity_ui_label.gameObject.SetActive(m_controlls_type != (int)eControllsType.UT_TOUCH);
            sensitivity_ui_slider.gameObject.SetActive(m_controlls_type != (int)eControllsType.UT_TOUCH);
            switch(m_controlls_type)
            {
                case (int)eControllsType.UT_RELATIVE_TOUCH:
                    // Slider position from the value, e.g. relative sensitivity 2.5 with max 4
                    // gives (2.5 - 1) / 3 = 0.5.
                    sensitivity_ui_slider.value = Mathf.InverseLerp(1.0f, m_relative_sensitivity_max, s_relative_sensitivity);
                    sensitivity_ui_label.text = Localization.Get("TOUCH SENSITIVITY");
                break;
                case (int)eControllsType.UT_TILT:
                    // For example, tilt 0.35 gives (0.35 - 0.1) / 0.5 = 0.5.
                    sensitivity_ui_slider.value = Mathf.InverseLerp(0.1f, 0.6f, s_tilt_sensitivity);
                    sensitivity_ui_label.text = Localization.Get("TILT SENSITIVITY");
                break;
                case (int)eControllsType.UT_JOYTOUCH:
                    // For example, joypad 1.0 gives (1.0 - 0.5) / 1.0 = 0.5.
                    sensitivity_ui_slider.value = Mathf.InverseLerp(0.5f, 1.5f, s_joypad_sensitivity);
                    sensitivity_ui_label.text = Localization.Get("JOYPAD SENSITIVITY");
                break;
            }            
        }
        // Volumes map one to one onto the 0..1 slider range.
        if (music_volume_ui_slider)
            music_volume_ui_slider.value = s_music_volume;
        if (sound_volume_ui_slider)
            sound_volume_ui_slider.value = s_sound_volume;
        m_inside_gui_update = false;
    }

    //----------------------------- GUI SETTINGS --------------
    public virtual void GUICalibration()
    {
        // Runs every OnGUI pass. The plane icon follows the filtered reading, and Done stores that
        // reading as the zero position.
        float acc_y = 0;

        Vector3 acc = Vector3.zero;
        if (PlatformUtils.GetAccelerationInput(ref acc))
            acc_y = acc.y;
        else // for Unity editor: mouse
            acc_y = Mathf.Clamp((float)Input.mousePosition.y / 480, 0, 1) * 2 - 1;

        // Low-pass filter: 70% of the previous reading plus 30% of the new one, clamped to [-0.95,
        // 0.1]. Example: previous -0.5 and raw 0.1 give -0.35 + 0.03 = -0.32.
        acc_y = m_prev_zero_pos * 0.7f + Mathf.Clamp(acc_y, -0.95f, 0.1f) * 0.3f;
        m_prev_zero_pos = acc_y;

        // The slide bar texture is optional and is skipped when unassigned.
        if(calibrate_slide_bar)
            GUI.DrawTexture(PlatformUtils.GuiRect(
                148,
                58,
                24,
                84),
                calibrate_slide_bar);

        // Maps the clamped range [-0.95, 0.1] (width 1.05) onto 0..1 for the plane icon. -0.95
        // gives 0 and 0.1 gives 1, so the icon moves 80 units.
        float y_offset = (acc_y + 0.95f) / 1.05f;
        

        GUI.DrawTexture(PlatformUtils.GuiRect(
            128,
            28 + y_offset * 80,
            64,
            64),
            plane_front);
        
        int percent = (int)(acc_y * 100);


        GUIMy.Label(PlatformUtils.GuiRect(
            10,
            200,
            300,
            150),
            "Hold Your Device at Desired Playing Angle");

        // Done does not write PlayerPrefs. The zero position is saved by the main page's Back
        // button or by OnMenuPageDeactivated.
        if (m_gui_my.ButtonAccept(PlatformUtils.GuiRect(
            80,
            400,
            160,
            50),
            "Done"))
        {
            // The stored zero position is clamped to the same range the filter uses.
            m_controls_zero_pos = Mathf.Clamp(acc_y, -0.95f, 0.1f);
            m_menu_type = eSettingsMenuType.SMT_MAIN;
        }
    }

    /// <summary>
    /// Draws the bomb button choice and the layout choice. Any change is saved to PlayerPrefs on
    /// the frame it happens, not when Back is pressed.
    /// </summary>
    public virtual void GUIButtonLayout()
    {
        // Debug builds get a button that wipes the saved settings.
        if (globals.s_debug)
        {
            if (GUI.Button(PlatformUtils.GuiRect(
                50,
                20,
                220,
                50),
                "Clear Settings",
                new GUIStyle("button_small")))
                ClearSettings();
        }

        // Hard-Core option button layout button
        bool tmp_bomb_btn_visible = s_bomb_btn_visible;
        // The Chinese build skips the bomb row, so s_bomb_btn_visible stays as Awake set it.
        if (!globals.s_chinese_version)
        {
            GUIMy.Rectangle(PlatformUtils.GuiRect(4, 76, 312, 58));
            Color orig_color = GUI.color;
            // Shows the bomb icon at half alpha while it is hidden. GUI.color is restored next, so
            // later controls draw at normal alpha.
            GUI.color = new Color(orig_color.r, orig_color.g, orig_color.b, s_bomb_btn_visible ? 1 : 0.5f);
            GUI.DrawTexture(PlatformUtils.GuiRect(10, 85, 40, 40), bomb_btn_texture);
            GUI.color = orig_color;
            globals.ShadowTextSmall(PlatformUtils.GuiRect(50, 80, 140, 50), "Bomb button", new Color(2, 2, 2, 1), eTextAlign.TA_CENTER);
            // Choosing grid index 0 ("On") makes the button visible, and index 1 hides it.
            s_bomb_btn_visible = GUI.SelectionGrid(
            PlatformUtils.GuiRect(190, 85, 120, 40),
            s_bomb_btn_visible ? 0 : 1,
            s_bomb_btn_visibility_texts,
            2,
            new GUIStyle("button_small_grid")) == 0 ? true : false;
        }
        //--

        GUIMy.Rectangle(PlatformUtils.GuiRect(4, 180, 312, 240));


        // SELECT BUTTON LAYOUT

        // LABEL
        globals.ShadowTextSmall(PlatformUtils.GuiRect(10, 190, 300, 50), "Buttons Layout", new Color(2, 2, 2, 1), eTextAlign.TA_CENTER);
        // Captured before the buttons so that changes made this frame can be detected and saved
        // below.
        int tmp_buttons_layout = s_buttons_layout;

        // Each layout button below shows the preview texture for its own layout number and uses
        // the selected style while that layout is current.
        Rect mymy_rect = new Rect();

        // bottom right
        if (GUI.Button(PlatformUtils.GuiRect(
            20,
            240,
            88,
            88),
            buttons_layout_list[1],
            new GUIStyle(s_buttons_layout == 1 ? "button_selected" : "button_small")))
        {
            s_buttons_layout = 1;
        }

        // bottom left
        if (GUI.Button(PlatformUtils.GuiRect(
            220,
            240,
            88,
            88),
            buttons_layout_list[3],
            new GUIStyle(s_buttons_layout == 3 ? "button_selected" : "button_small")))
        {
            s_buttons_layout = 3;
        }

        // top right
        if (GUI.Button(PlatformUtils.GuiRect(
                20,
                330,
                88,
                88),
                buttons_layout_list[2],
                new GUIStyle(s_buttons_layout == 2 ? "button_selected" : "button_small")))
        {
            s_buttons_layout = 2;
        }

        // top left
        if (GUI.Button(PlatformUtils.GuiRect(
            220,
            330,
            88,
            88),
            buttons_layout_list[4],
            new GUIStyle(s_buttons_layout == 4 ? "button_selected" : "button_small")))
        {
            s_buttons_layout = 4;
        }

        // top middle
        if (GUI.Button(PlatformUtils.GuiRect(
            120,
            330,
            88,
            88),
            buttons_layout_list[0],
            new GUIStyle(s_buttons_layout == 0 ? "button_selected" : "button_small")))
        {
            s_buttons_layout = 0;
        }

        // Layout 5 is offered only in landscape. In landscape it is also the default read by
        // ReadButtonsLayout.
        if (PlatformUtils.IsLandscape())
        {
            // bottom middle
            if (GUI.Button(PlatformUtils.GuiRect(
                   120,
                   240,
                   88,
                   88),
                   buttons_layout_list[5],
                   new GUIStyle(s_buttons_layout == 5 ? "button_selected" : "button_small")))
            {
                s_buttons_layout = 5;
            }
        }
        // finaly draw check mark near selected layout
        switch (s_buttons_layout)
        {
            // Each check mark sits 30 units inside its 88-unit button. For example, the button at
            // (220, 240) gets its mark at (250, 270).
            case 3:
                mymy_rect = PlatformUtils.GuiRect(250, 270, 28, 28);
                break;
            case 2:
                mymy_rect = PlatformUtils.GuiRect(50, 360, 28, 28);
                break;
            case 4:
                mymy_rect = PlatformUtils.GuiRect(250, 360, 28, 28);
                break;
            case 0:
                mymy_rect = PlatformUtils.GuiRect(150, 360, 28, 28);
                break;
            case 5:
                mymy_rect = PlatformUtils.GuiRect(150, 270, 28, 28);
                break;
            // Layout 1 and any unknown value share the bottom-right check mark position.
            default:
                mymy_rect = PlatformUtils.GuiRect(50, 270, 28, 28);
                break;
        }
        GUI.DrawTexture(mymy_rect, check_mark, ScaleMode.ScaleToFit);



        // Back only changes the page, because layout and bomb changes were already saved when they
        // happened.
        if (m_gui_my.ButtonCancel(PlatformUtils.GuiRect(
            40,
            425,
            240,
            50),
            "Back", 
            globals.s_chinese_version ? "button" : "button_small"))
        {
            m_menu_type = eSettingsMenuType.SMT_MAIN;
        }

        // Layout is stored per orientation, matching the keys that ReadButtonsLayout reads.
        if(tmp_buttons_layout != s_buttons_layout)
            PlayerPrefs.SetInt(PlatformUtils.IsLandscape() ? "buttons_layout_landscape": "buttons_layout", s_buttons_layout);
        // Only a real change is written, so PlayerPrefs is not touched on every frame.
        if(tmp_bomb_btn_visible != s_bomb_btn_visible)
            PlayerPrefs.SetInt("bomb_btn_visible", s_bomb_btn_visible ? 1 : 0);
        // Weapon button textures are rebuilt only in game and only when the layout or bomb
        // visibility changed this frame.
        if(in_game)
            if (tmp_buttons_layout != s_buttons_layout || tmp_bomb_btn_visible != s_bomb_btn_visible)            
                player_controller.s_instance.RecalcAllSpecialWeaponTextures((eButtonLayout)s_buttons_layout);
    }

    /// <summary>
    /// Draws the quality page. Labels are highlighted for the current s_quality, and the choice is
    /// saved and applied only when Back is pressed.
    /// </summary>
    public virtual void GUIQuality()
    {
        GUI.Box(PlatformUtils.GuiRect(
            0,
            0,
            320,
            100),
            string.Empty,
            new GUIStyle("box_2_gray_75"));

        globals.ShadowTextSmall(PlatformUtils.GuiRect(
            0,
            0,
            320,
            100),
            "Performance\n&\nBattery consumption",
            new Color(2, 2, 2, 1),
            eTextAlign.TA_CENTER);

        Color orange_color = new Color(2, 0.8f, 0.25f, 1.0f);
        Color white_color = new Color(2, 2, 2, 1);

        globals.ShadowTextSmall(PlatformUtils.GuiRect(
            0,
            168,
            250,
            50),
            "Low",
            s_quality == eQuality.QUALITY_LOW ? orange_color : white_color,
            eTextAlign.TA_CENTER);
        globals.ShadowText2(PlatformUtils.GuiRect(
                0,
                193,
                250,
                50),
                "30 FPS\nLower battery consumption",
                s_quality == eQuality.QUALITY_LOW ? orange_color : white_color,
                eTextAlign.TA_CENTER);
        GUIMy.Rectangle(PlatformUtils.GuiRect(
            250,
            185,
            40,
            40));
        // GUI.Toggle returns true while it is on. Clicking the already selected toggle returns
        // false, the assignment is skipped, and exactly one option stays selected.
        if (GUI.Toggle(PlatformUtils.GuiRect(
            250,
            185,
            40,
            40),
            s_quality == eQuality.QUALITY_LOW,
            string.Empty))
            s_quality = eQuality.QUALITY_LOW;

        globals.ShadowTextSmall(PlatformUtils.GuiRect(
            0,
            275,
            250,
            50),
            "Normal",
            s_quality != eQuality.QUALITY_NORMAL ? white_color : orange_color,
            eTextAlign.TA_CENTER);
        globals.ShadowText2(PlatformUtils.GuiRect(
                0,
                305,
                250,
                30),
                "60 FPS",
                s_quality != eQuality.QUALITY_NORMAL ? white_color : orange_color,
                eTextAlign.TA_CENTER);
        GUIMy.Rectangle(PlatformUtils.GuiRect(
            250,
            285,
            40,
            40));
        if (GUI.Toggle(PlatformUtils.GuiRect(
            250,
            285,
            40,
            40),
            s_quality == eQuality.QUALITY_NORMAL,
            string.Empty))
            s_quality = eQuality.QUALITY_NORMAL;
        
        // Saving and applying happen together, so the frame rate always matches what was stored.
        if (m_gui_my.ButtonCancel(PlatformUtils.GuiRect(
            40,
            425,
            240,
            50),
            "Back", 
            globals.s_chinese_version ? "button" : "button_small"))
        {
                PlayerPrefs.SetInt("graphic_quality_new", (int)s_quality);
                ApplyQualitySettings();
                m_menu_type = eSettingsMenuType.SMT_MAIN;
        }
    }

    // on standalone platforms the settings menu shows mouse and gamepad settings
    public virtual void GUIPlayerSettingsStandalone()
    {
        // Standalone page for mouse, gamepad, keyboard and volumes. Everything on it is saved only
        // when Back is pressed.
        if (globals.s_debug)
        {
            if (GUI.Button(PlatformUtils.GuiRect(
                50,
                0,
                220,
                30),
                "Clear Settings",
                new GUIStyle("button_small")))
                ClearSettings();
        }

        // mouse sensitivity
        GUIMy.Rectangle(PlatformUtils.GuiRect(
            3,
            20,
            314,
            120));

        globals.ShadowTextSmall(PlatformUtils.GuiRect(
            0,
            30,
            180,
            50),
            "Use system mouse\nsensitivity",
            new Color(2, 2, 2, 1),
            eTextAlign.TA_CENTER);
        GUIMy.Rectangle(PlatformUtils.GuiRect(
            185,
            40,
            30,
            30));
        s_mouse_use_system = GUI.Toggle(PlatformUtils.GuiRect(
            185,
            40,
            30,
            30),
            s_mouse_use_system,
            string.Empty);

        globals.ShadowTextSmall(PlatformUtils.GuiRect(
            5,
            83,
            170,
            50),
            "Mouse sensitivity",
            s_mouse_use_system == true ? new Color(2, 2, 2, 0.25f) : new Color(2, 2, 2, 1),
            eTextAlign.TA_CENTER);
        // While system sensitivity is in use, the mouse slider is disabled. GUI.enabled is turned
        // back on right after it, so later controls still accept input.
        GUI.enabled = !s_mouse_use_system;
        s_mouse_sensitivity = GUI.HorizontalSlider(PlatformUtils.GuiRect(
            185,
            97,
            120,
            22),
            s_mouse_sensitivity,
            0.25f, 4.0f);
        GUI.enabled = true;

        // 360 gamepad
        GUIMy.Rectangle(PlatformUtils.GuiRect(
            3,
            155,
            314,
            120));
        
        globals.ShadowTextSmall(PlatformUtils.GuiRect(
            0,
            165,
            180,
            50),
            "Use default\ngamepad controls",
            new Color(2, 2, 2, 1),
            eTextAlign.TA_CENTER);

        GUIMy.Rectangle(PlatformUtils.GuiRect(
            185,
            175,
            30,
            30));
        // The gamepad toggle is saved under its key on Back and read back in Awake.
        s_mac_use_default_gamepad_controlls = GUI.Toggle(PlatformUtils.GuiRect(
            185,
            175,
            30,
            30),
            s_mac_use_default_gamepad_controlls,
            string.Empty);

        globals.ShadowTextSmall(PlatformUtils.GuiRect(
            5,
            215,
            170,
            50),
            "Keyboard / Gamepad\nsensitivity",
            new Color(2, 2, 2, 1),
            eTextAlign.TA_CENTER);
        // Keyboard and gamepad sensitivity ranges from 1 to 2.
        s_keyboard_sensitivity = GUI.HorizontalSlider(PlatformUtils.GuiRect(
            185,
            230,
            120,
            22),
            s_keyboard_sensitivity,
            1.0f, 2.0f);



        // look for gamepad
        if (globals.s_debug && Input.GetJoystickNames().Length > 0)
        {
            // Debug only: shows the name of the first connected joystick.
            globals.ShadowTextSmall(PlatformUtils.GuiRect(
            5,
            175,
            170,
            20),
            Input.GetJoystickNames()[0],
            new Color(1, 0, 0, 1),
            eTextAlign.TA_CENTER);
        }


        // The volume block is shifted up 20 units on standalone and the shift is reset after it.
        // Everything drawn between the two calls is offset.
        PlatformUtils.SetGuiOffsetY(-20.0f);
        // music / sound volume
        GUI.Box(PlatformUtils.GuiRect(
            0,
            303,
            320,
            114),
            string.Empty,
            new GUIStyle("box_2_gray_75"));


        globals.ShadowTextSmall(PlatformUtils.GuiRect(
            5,
            311,
            170,
            50),
            "Music volume",
            new Color(2, 2, 2, 1),
            eTextAlign.TA_CENTER);

        // Volumes are captured on press so that the release below plays the sample sound only if
        // the effects volume actually changed during the drag.
        if (Input.GetMouseButtonDown(0))
        {
            m_prev_music_volume = s_music_volume;
            m_prev_sound_volume = s_sound_volume;
        }

        // Music is reapplied only on frames where the slider moved and a source exists.
        float prev_music_volume = s_music_volume;
        s_music_volume = GUI.HorizontalSlider(PlatformUtils.GuiRect(
            185,
            325,
            120,
            22),
            s_music_volume,
            0.0f, 1.0f);
        if (s_music_volume != prev_music_volume && m_music)
        {
            // update current music volume
            SetMusicVolume(s_music_volume);
        }

        globals.ShadowTextSmall(PlatformUtils.GuiRect(
            5,
            361,
            170,
            50),
            "Effects volume",
            new Color(2, 2, 2, 1),
            eTextAlign.TA_CENTER);
        prev_music_volume = s_sound_volume;
        s_sound_volume = GUI.HorizontalSlider(PlatformUtils.GuiRect(
            185,
            375,
            120,
            22),
            s_sound_volume,
            0.0f, 1.0f);

        // On release, button_sound plays once if the effects value differs from the value at press
        // time.
        if (Input.GetMouseButtonUp(0))
        {
            if (m_prev_sound_volume != s_sound_volume)
            {
                if(button_sound)
                    button_sound.Play();
            }
        }

        // Resets the offset before the Back button, so that button keeps its normal position.
        PlatformUtils.SetGuiOffsetY(0);







        if (m_gui_my.ButtonCancel(PlatformUtils.GuiRect(
            40,
            425,
            240,
            50),
            "Back", 
            globals.s_chinese_version ? "button" : "button_small"))
        {
            m_menu_type = eSettingsMenuType.SMT_MAIN;
            PlayerPrefs.SetFloat("music_volume", s_music_volume);
            PlayerPrefs.SetFloat("sound_volume", s_sound_volume);
            PlayerPrefs.SetFloat("mouse_sensitivity", s_mouse_sensitivity);

            PlayerPrefs.SetInt("mouse_use_system", s_mouse_use_system ? 1 : 0);
            PlayerPrefs.SetInt("mac_use_default_gamepad_controlls", s_mac_use_default_gamepad_controlls ? 1 : 0);
            PlayerPrefs.SetFloat("keyboard_sensitivity", s_keyboard_sensitivity);
            // Unity's SendMessage reaches every component on this object, and it logs an error
            // when no component handles OnLeaveSettings.
            SendMessage("OnLeaveSettings");
        }
    }

    /// <summary>
    /// Called every OnGUI pass. It draws the background, then hands off to the standalone page or
    /// the current sub-page, and otherwise draws the main touch page, whose Back button saves and
    /// applies the settings.
    /// </summary>
    public virtual void GUIPlayerSettings()
    {
        // A scaled portrait GUI gets a background 3 units larger on each side.
        if (PlatformUtils.IsGuiScaled() && !PlatformUtils.IsLandscape())
            // iOS -> menu is wider
            GUI.Box(PlatformUtils.GuiRect(
                -3,
                -3,
                326,
                486),
                string.Empty,
                new GUIStyle("box_2_dark"));
        else
            GUI.Box(PlatformUtils.GuiRect(
                0,
                0,
                320,
                480),
                string.Empty,
                new GUIStyle("box_2_dark"));

        

        // Standalone platforms never reach the sub-pages or the touch controls below.
        if (PlatformUtils.IsStandalone())
        {
            GUIPlayerSettingsStandalone();
            return;
        }

        if (m_menu_type == eSettingsMenuType.SMT_CALIBRATION)
        {
            GUICalibration();
            return;
        }
        else if (m_menu_type == eSettingsMenuType.SMT_BUTTON_LAYOUT)
        {
            GUIButtonLayout();
            return;
        }
        else if (m_menu_type == eSettingsMenuType.SMT_QUALITY)
        {
            GUIQuality();
            return;
        }
        




        GUI.Box(PlatformUtils.GuiRect(
            0,
            0,
            320,
            241),
            string.Empty,
            new GUIStyle("box_2_gray_75"));

        globals.ShadowTextSmall(PlatformUtils.GuiRect(
            50,
            5,
            220,
            30),
            "Control", 
            new Color(2, 2, 2, 1),
            eTextAlign.TA_CENTER);

        // The grid shows two columns: Touch, Relative Touch / Tilt, Joypad. Tilt (type 1)
        // therefore sits at grid index 2 and Relative (type 2) at index 1. This mapping and the
        // reverse switch below must stay mirror images.
        int tmp_controll_type = 0;
        // For example, tilt (type 1) is shown at grid index 2, the lower left cell.
        switch (m_controlls_type)
        {
            case 0:
                tmp_controll_type = 0;
                break;
            case 1:
                tmp_controll_type = 2;
                break;
            case 2:
                tmp_controll_type = 1;
                break;
            case 3:
                tmp_controll_type = 3;
                break;
        }

        // sony xperia button select scale
        Color button_color = new Color();
        // Pulses green, blue and alpha between 0.5 and 1.0 with red fixed at 1. When the flag is
        // off, the color keeps all components at zero.
        if (globals.s_sony_xperia)
        {
            button_color.g = button_color.b = button_color.a = Mathf.PingPong(Time.realtimeSinceStartup * 1f, 0.5f) + 0.5f;
            button_color.r = 1.0f;
        }

        GUIStyle buttons = new GUIStyle("button_small_grid");



        // Lowers the grid text by 4 units for the SelectionGrid call only. The offset is set back
        // to 0 right after it.
        if (globals.s_chinese_version && PlatformUtils.IsLandscape())
        {
            Vector2 v = buttons.contentOffset;
            v.y = 4.0f;
            buttons.contentOffset = v;
        }

        // Returns the clicked grid index, or the passed-in index when nothing was clicked this
        // frame.
        tmp_controll_type = GUI.SelectionGrid(PlatformUtils.GuiRect(
            -3,
            30,
            326,
            100),
            tmp_controll_type,
            s_controls_texts_translated,
            2,
            buttons);

        if (globals.s_chinese_version && PlatformUtils.IsLandscape())
        {
            Vector2 v = buttons.contentOffset;
            v.y = 0;
            buttons.contentOffset = v;
        }


        // Xperia pohyb medzi buttonmi
        if (globals.s_sony_xperia && m_button_ix < 4)
        {
            // Left moves only from the right column and Right only from the left column. Accept
            // takes the focused cell as a grid index, so it goes through the reverse mapping
            // below.
            if (m_gui_my.GetKeyDown(KeyCode.LeftArrow) && (m_button_ix % 2) != 0)
                m_button_ix--;
            else if (m_gui_my.GetKeyDown(KeyCode.RightArrow) && (m_button_ix % 2) == 0)
                m_button_ix++;
            else if (m_gui_my.GetKeyDown(KeyCode.DownArrow))
            {
                // From the bottom grid row, Down goes to the sensitivity rows only for types that
                // show them. Touch and joypad skip straight to music volume (6).
                if (m_button_ix < 2)
                    m_button_ix += 2;
                else if (m_controlls_type == (int)eControllsType.UT_RELATIVE_TOUCH || m_controlls_type == (int)eControllsType.UT_TILT)
                    m_button_ix = 4;
                else
                    m_button_ix = 6;
            }
            else if (m_gui_my.GetKeyDown(KeyCode.UpArrow) && m_button_ix >= 2)
                m_button_ix -= 2;
            else if (m_gui_my.GetAcceptKeyDown())
                tmp_controll_type = m_button_ix;



            // select box
            Color backup_color = GUI.color;
            // The box lands at column ix % 2 × 160 and row ix / 2 × 50. For example, ix 3 draws at
            // (162, 80).
            GUI.color = button_color;
            GUI.Box(PlatformUtils.GuiRect(
            2 + (m_button_ix % 2) * 160,
            30 + (m_button_ix / 2) * 50,
            156,
            50),
            string.Empty,
            new GUIStyle("box_2_empty"));
            GUI.color = backup_color;
        }



        // Maps the grid index back to a control type, reversing the swap of indices 1 and 2 above.
        switch (tmp_controll_type)
        {
            case 0:
                m_controlls_type = (int)eControllsType.UT_TOUCH;
                break;
            case 1:
                m_controlls_type = (int)eControllsType.UT_RELATIVE_TOUCH;
                break;
            case 2:
                m_controlls_type = (int)eControllsType.UT_TILT;
                break;
            case 3:
                m_controlls_type = (int)eControllsType.UT_JOYTOUCH;
                break;
        }

        // tilt sensitivity
        if (m_controlls_type == (int)eControllsType.UT_TILT)
        {
            // The calibrate button opens the calibration sub-page from the next frame on.
            if (GUIMy.ButtonStatic(PlatformUtils.GuiRect(
                40,
                130,
                240,
                50),
                "Calibrate Tilt", 
                "button_small"))
                m_menu_type = eSettingsMenuType.SMT_CALIBRATION;

            globals.ShadowTextSmall(PlatformUtils.GuiRect(
                5,
                183,
                170,
                50),
                "Tilt sensitivity", 
                new Color(2, 2, 2, 1), 
                eTextAlign.TA_CENTER);

            // xperia play caliration
            if(globals.s_sony_xperia && m_button_ix >= 4 && m_button_ix <= 5)
            {
                // In the tilt rows, Down from 5 reaches 6 (music) and Up from 4 returns to 3 in
                // the grid.
                if (m_gui_my.GetKeyDown(KeyCode.DownArrow))
                    m_button_ix++;
                else if (m_gui_my.GetKeyDown(KeyCode.UpArrow))
                    m_button_ix--;

                Color backup_color = GUI.color;
                GUI.color = button_color;
                if(m_button_ix == 5)
                {
                    // subtract / add sensitivity
                    if (m_gui_my.GetKeyDown(KeyCode.LeftArrow))
                        m_controls_sensitivity = Mathf.Clamp(m_controls_sensitivity - 0.05f, 0.1f, 0.6f);
                    else if (m_gui_my.GetKeyDown(KeyCode.RightArrow))
                        m_controls_sensitivity = Mathf.Clamp(m_controls_sensitivity + 0.05f, 0.1f, 0.6f);
                // selection box
                    GUI.Box(PlatformUtils.GuiRect(
                        5,
                        180,
                        312,
                        52),
                    string.Empty,
                    new GUIStyle("box_2_empty"));
                }
                // activate calibration
                else 
                {
                    // selection box
                    GUI.Box(PlatformUtils.GuiRect(
                        40,
                        130,
                        240,
                        50),
                    string.Empty,
                    new GUIStyle("box_2_empty"));
                    // Accept on the calibrate row opens calibration, just as a click would.
                    if (m_gui_my.GetAcceptKeyDown())
                        m_menu_type = eSettingsMenuType.SMT_CALIBRATION;
                }
                GUI.color = backup_color;
            }

            // The slider is drawn after the key handling, so a key step shows up on the same
            // frame.
            m_controls_sensitivity = GUI.HorizontalSlider(PlatformUtils.GuiRect(
                185,
                197,
                120,
                22),
                m_controls_sensitivity,
                0.1f, 0.6f);
        }
        else if (m_controlls_type == (int)eControllsType.UT_RELATIVE_TOUCH)
        {
            globals.ShadowTextSmall(PlatformUtils.GuiRect(
                5,
                153,
                170,
                50),
                "Touch sensitivity", 
                new Color(2, 2, 2, 1), 
                eTextAlign.TA_CENTER);

            // xperia play caliration
            if (globals.s_sony_xperia && m_button_ix >= 4 && m_button_ix <= 5)
            {
                // Relative touch uses 4 and 5 as a single row. Down jumps to music (6) and Up to
                // grid cell 3.
                if (m_gui_my.GetKeyDown(KeyCode.DownArrow))
                    m_button_ix = 6;
                else if (m_gui_my.GetKeyDown(KeyCode.UpArrow))
                    m_button_ix = 3;

                // subtract / add sensitivity
                Color backup_color = GUI.color;
                GUI.color = button_color;
                // Steps of 0.25 between 1 and m_relative_sensitivity_max. For example, 4.0 + 0.25
                // is clamped back to 4.0.
                if (m_gui_my.GetKeyDown(KeyCode.LeftArrow))
                    s_relative_sensitivity = Mathf.Clamp(s_relative_sensitivity - 0.25f, 1, m_relative_sensitivity_max);
                else if (m_gui_my.GetKeyDown(KeyCode.RightArrow))
                    s_relative_sensitivity = Mathf.Clamp(s_relative_sensitivity + 0.25f, 1, m_relative_sensitivity_max);

                // selection box
                GUI.Box(PlatformUtils.GuiRect(
                    5,
                    153,
                    312,
                    52),
                string.Empty,
                new GUIStyle("box_2_empty"));
                GUI.color = backup_color;
            }

            s_relative_sensitivity = GUI.HorizontalSlider(PlatformUtils.GuiRect(
                185,
                167,
                120,
                22),
                s_relative_sensitivity,
                1.0f, m_relative_sensitivity_max);
            // Debug only: shows the value to two decimals under the slider.
            if(globals.s_debug)
                globals.ShadowTextSmall(PlatformUtils.GuiRect(
                185,
                197,
                120,
                32),
                s_relative_sensitivity.ToString("f2"),
                new Color(2, 2, 2, 1), 
                eTextAlign.TA_CENTER);
        }
        else if (m_controlls_type == (int)eControllsType.UT_JOYTOUCH)
        {
            globals.ShadowTextSmall(PlatformUtils.GuiRect(
            5,
            153,
            170,
            50),
            "Joypad sensitivity", 
            new Color(2, 2, 2, 1), 
            eTextAlign.TA_CENTER);

            // Joypad has no key-focus row, so this slider responds only to pointer input.
            s_joypad_sensitivity = GUI.HorizontalSlider(PlatformUtils.GuiRect(
                185,
                167,
                120,
                22),
                s_joypad_sensitivity,
                0.5f, 1.5f);
        }
        else if (globals.s_sony_xperia && m_button_ix >= 4 && m_button_ix < 6)
            m_button_ix = 3;


        // not Xperia Play, then allow to pick quality
        if (PlatformUtils.IsPerformanceOptionAvailable())
        {
            // Two half-width buttons appear when the quality page is offered, otherwise one
            // centred layout button. Returning right after the page switch skips the rest of this
            // page for the frame.
            GUI.Box(PlatformUtils.GuiRect(
                0,
                244,
                320,
                56),
                string.Empty,
                new GUIStyle("box_2_gray_75"));
            if (GUIMy.ButtonStatic(PlatformUtils.GuiRect(
                0,
                246,
                158,
                50),
                "Performance /\nBattery", 
                "button_small"))
            {
                m_menu_type = eSettingsMenuType.SMT_QUALITY;
                return;
            }

            if (GUIMy.ButtonStatic(PlatformUtils.GuiRect(
                162,
                246,
                158,
                50),
                "Buttons\nLayout", 
                "button_small"))
            {
                m_menu_type = eSettingsMenuType.SMT_BUTTON_LAYOUT;
                return;
            }
        }
        else
        {
            GUI.Box(PlatformUtils.GuiRect(
                0,
                244,
                320,
                56),
                string.Empty,
                new GUIStyle("box_2_gray_75"));
            if (GUIMy.ButtonStatic(PlatformUtils.GuiRect(
                40,
                246,
                240,
                50), 
                "Buttons Layout", 
                "button_small"))
            {
                m_menu_type = eSettingsMenuType.SMT_BUTTON_LAYOUT;
                return;
            }
        }
        // music / sound volume
        GUI.Box(PlatformUtils.GuiRect(
            0,
            303,
            320,
            114),
            string.Empty,
            new GUIStyle("box_2_gray_75"));
        
       

        globals.ShadowTextSmall(PlatformUtils.GuiRect(
            5,
            311,
            170,
            50),
            "Music volume",
            new Color(2, 2, 2, 1),
            eTextAlign.TA_CENTER);

        // Volumes are captured at press time, as on the standalone page.
        if (Input.GetMouseButtonDown(0))
        {
            m_prev_music_volume = s_music_volume;
            m_prev_sound_volume = s_sound_volume;
        }

        float prev_music_volume = s_music_volume;
        // Xperia volume steps are 0.1 and clamped to 0..1.
        if (globals.s_sony_xperia && m_button_ix == 6)
        {
            // Steps of 0.1 are clamped to 0..1.
            if (m_gui_my.GetKeyDown(KeyCode.LeftArrow))
                s_music_volume = Mathf.Clamp(s_music_volume - 0.1f, 0, 1.0f);
            else if (m_gui_my.GetKeyDown(KeyCode.RightArrow))
                s_music_volume = Mathf.Clamp(s_music_volume + 0.1f, 0, 1.0f);

            // Down goes to effects (7) and Up to 5. On the frame focus moves, no highlight box is
            // drawn.
            if (m_gui_my.GetKeyDown(KeyCode.DownArrow))
                m_button_ix = 7;
            else if (m_gui_my.GetKeyDown(KeyCode.UpArrow))
                m_button_ix = 5;
            else
            {
                Color backup_color = GUI.color;
                GUI.color = button_color;
                GUI.Box(PlatformUtils.GuiRect(
                    5,
                    310,
                    312,
                    52),
                string.Empty,
                new GUIStyle("box_2_empty"));
                GUI.color = backup_color;
            }
        }

        s_music_volume = GUI.HorizontalSlider(PlatformUtils.GuiRect(
            185,
            325,
            120,
            22),
            s_music_volume,
            0.0f, 1.0f);
        // Music is reapplied only when the value moved, whether by key step or by slider.
        if (s_music_volume != prev_music_volume && m_music)
        {
            // update current music volume
            SetMusicVolume(s_music_volume);
        }










        globals.ShadowTextSmall(PlatformUtils.GuiRect(
            5,
            361,
            170,
            50),
            "Effects volume",
            new Color(2, 2, 2, 1),
            eTextAlign.TA_CENTER);
        prev_music_volume = s_sound_volume;
        if (globals.s_sony_xperia && m_button_ix == 7)
        {
            if (m_gui_my.GetKeyDown(KeyCode.LeftArrow))
                s_sound_volume = Mathf.Clamp(s_sound_volume - 0.1f, 0, 1.0f);
            else if (m_gui_my.GetKeyDown(KeyCode.RightArrow))
                s_sound_volume = Mathf.Clamp(s_sound_volume + 0.1f, 0, 1.0f);

            // Effects is the last row, so only Up leaves it.
            if (m_gui_my.GetKeyDown(KeyCode.UpArrow))
                m_button_ix = 6;
            else
            {
                Color backup_color = GUI.color;
                GUI.color = button_color;
                GUI.Box(PlatformUtils.GuiRect(
                    5,
                    360,
                    312,
                    52),
                string.Empty,
                new GUIStyle("box_2_empty"));
                GUI.color = backup_color;
            }
        }
        s_sound_volume = GUI.HorizontalSlider(PlatformUtils.GuiRect(
            185,
            375,
            120,
            22),
            s_sound_volume,
            0.0f, 1.0f);

        // On release, button_sound plays once if the effects value changed since the press.
        if (Input.GetMouseButtonUp(0))
        {
            if (m_prev_sound_volume != s_sound_volume)
            {
                if(button_sound)
                    button_sound.Play();
            }
        }






        // Pushes the page's own m_controls_sensitivity to the player controller and saves it.
        // s_tilt_sensitivity is left as it was.
        if (m_gui_my.ButtonCancel(PlatformUtils.GuiRect(
            40,
            425,
            240,
            50),
            "Back", 
            globals.s_chinese_version ? "button" : "button_small"))
        {
            m_menu_type = eSettingsMenuType.SMT_MAIN;
            player_controller.SetControllsType(m_controlls_type);
            PlayerPrefs.SetInt("controlls_type", m_controlls_type);

            player_controller.SetControllsZeroPos(m_controls_zero_pos);
            PlayerPrefs.SetFloat("controlls_zero_pos", m_controls_zero_pos);

            player_controller.SetControllsSensitivity(m_controls_sensitivity);
            PlayerPrefs.SetFloat("controlls_sensitivity", m_controls_sensitivity);

            PlayerPrefs.SetFloat("relative_sensitivity", s_relative_sensitivity);

            PlayerPrefs.SetFloat("joypad_sensitivity", s_joypad_sensitivity);

            PlayerPrefs.SetFloat("music_volume", s_music_volume);
            PlayerPrefs.SetFloat("sound_volume", s_sound_volume);

            SendMessage("OnLeaveSettings");
        }
    }

    //--------------------------- settings
    static public AudioSource GetMusic()
    {
        // Returns null when there is no instance or the instance has no music source.
        return s_instance ? s_instance.m_music : null;
    }

    static public void SetMusic(AudioSource _music)
    {
        // Stores the reference only. The new source's volume and distances stay untouched until
        // SetMusicVolume runs.
        if (s_instance)
            s_instance.m_music = _music;
    }

    static public float GetMusicVolume()
    {
        return s_music_volume;
    }

    /// <summary>
    /// Static, so ResyncMusic can call it to restore listener volume after muting it.
    /// </summary>
    static public void ApplySoundVolume()
    {
        // Effects volume scales the global listener volume by a per-platform ratio, e.g. iPhone
        // 0.55 × 0.8 = 0.44. Music sets ignoreListenerVolume in Awake, so music is unaffected by
        // this.
        AudioListener.volume = s_volume_ratio * s_sound_volume;
    }

    public virtual void SetMusicVolume(float _volume)
    {
        // set only if exists
        if (m_music)
        {
            // Music volume is relative to the clip's authored volume captured in Awake, e.g. 0.5 ×
            // 0.8 = 0.4.
            m_music.volume = _volume * m_original_music_volume;
            // Equal large min and max distance keeps any 3D attenuation from changing the music
            // level.
            m_music.minDistance = 20000.0f;
            m_music.maxDistance = 20000.0f;
        }
    }

    static public void SetOriginalMusicVolume(float _orig_volume)
    {
        // Used by the next SetMusicVolume call. The current music volume is not recomputed here.
        if(s_instance)
            s_instance.m_original_music_volume = _orig_volume;
    }

    public virtual void ApplyQualitySettings()
    {
        if (PlatformUtils.IsPerformanceOptionAvailable())
        {
            // Frame rate is changed only where the performance option is offered. Elsewhere the
            // target frame rate is left as is.
            if (s_quality == eQuality.QUALITY_LOW)
                Application.targetFrameRate = 30;
            else
                Application.targetFrameRate = 60;
        }
    }

    /// <summary>
    /// For example, SetMusicTime(10) at z 100 followed by ResyncMusic at z 400 with speed 30 seeks
    /// to 10 + 300 / 30 = 20 seconds.
    /// </summary>
    static public void SetMusicTime(float _music_time)
    {
        // Anchors music time to the camera's current z. ResyncMusic later adds distance travelled
        // / speed to this time. A negative time means "no anchor" and falls back to the camera
        // start position.
        s_music_start_time = _music_time;
        s_music_start_pos_z = camera_movement.s_camera_transform.position.z;
    }

    /// <summary>
    /// Seeks the music so that its time matches how far the camera has travelled, then plays it and
    /// restores listener volume.
    /// </summary>
    static public void ResyncMusic()
    {
        if (GetMusic() && GetMusic().clip)
        {
            // A clip of zero length is skipped, because the time wraps modulo the length.
            if (GetMusic().clip.length > 0)
            {
                // only in case of NOT slowdown or speedup phase
                if(Mathf.Abs(camera_movement.s_speed - camera_movement.s_default_speed) < 0.1f)
                {
                    // Resync only once the camera is more than one unit past its start position,
                    // in debug, or after SetMusicTime has recorded an anchor. Otherwise playback
                    // restarts from the clip's current time.
                    if (camera_movement.s_camera_transform.position.z - player_controller.cam_start_position.z > 1.0f || globals.s_debug || s_music_start_time >= 0.0f)
                    {

                        // Listener volume is muted while the seek happens. ApplySoundVolume at the
                        // end restores it, so the two must stay paired.
                        AudioListener.volume = 0.0f;
                        // Both branches wrap the time into the clip. For example, an anchor of 10
                        // s plus 300 units at speed 30 in a 15 s clip gives (10 + 10) % 15 = 5 s.
                        float start_time = 0.0f;
                        if (s_music_start_time >= 0.0f)
                            start_time = Mathf.Max(0.0f, (s_music_start_time + (camera_movement.s_camera_transform.position.z - s_music_start_pos_z) / camera_movement.s_speed) % GetMusic().clip.length);
                        else
                            start_time = Mathf.Max(0.0f, ((camera_movement.s_camera_transform.position.z - player_controller.cam_start_position.z) / camera_movement.s_speed) % GetMusic().clip.length);

                        if (globals.s_debug)
                        {
                            // Logged as minutes:seconds. For example, 125 s shows as 2:05.
                            int min = (int)start_time;
                            Debug.Log("MUSIC RESYNC - Time: " + Mathf.Ceil((min / 60)) + ":" + ((min % 60).ToString("d2")));
                        }

                        GetMusic().time = start_time;
                    }
                }
            }
        }
        // Play and the listener volume restore run in every case, including when the seek was
        // skipped.
        if (GetMusic())
            GetMusic().Play();
        ApplySoundVolume();
    }

    //------------
    static public void ClearSettings()
    {
        // Clearing is only ever done in debug builds, including the call from Awake for the demo.
        if (!globals.s_debug)
            return;
        // Removes the control and volume keys, both layout keys and the bomb key, plus other saved
        // game entries.
        PlayerPrefs.DeleteKey("controlls_type");
        PlayerPrefs.DeleteKey("controlls_zero_pos");
        PlayerPrefs.DeleteKey("controlls_sensitivity");
        PlayerPrefs.DeleteKey("relative_sensitivity");
        PlayerPrefs.DeleteKey("joypad_sensitivity");
        PlayerPrefs.DeleteKey("keyboard_sensitivity");
        PlayerPrefs.DeleteKey("music_volume");
        PlayerPrefs.DeleteKey("sound_volume");
        PlayerPrefs.DeleteKey("buttons_layout");
        PlayerPrefs.DeleteKey("buttons_layout_landscape");
        PlayerPrefs.DeleteKey("bomb_btn_visible");
        PlayerPrefs.DeleteKey("tutorial_views_cnt");

        PlayerPrefs.DeleteKey("rate_this_app_done");
        PlayerPrefs.DeleteKey("finished_game_was_shown");

        // this is not custom option. Shouldn't be deleted
        PlayerPrefs.DeleteKey("VersionCode");

        PlayerPrefs.DeleteKey("selected_plane");
        // The key for the plane chosen in one game mode is built from that mode's suffix.
        PlayerPrefs.DeleteKey("selected_plane" + globals.s_game_mode_sufix[(int)eGameMode.GM_ACE]);
        PlayerPrefs.DeleteKey("last_selected_plane");

        PlayerPrefs.DeleteKey("PlayerNameOnline");

        PlayerPrefs.DeleteKey("lanvora_device_id");

        PlayerPrefs.DeleteKey("bomb_damage_inc_a");
        PlayerPrefs.DeleteKey("bomb_damage_inc_d");
    }
    
    static public void ReadButtonsLayout()
    {
        // Missing keys default to 5 in landscape and 0 in portrait.
        if (PlatformUtils.IsLandscape())
        {
            // Each orientation has its own key, matching the key GUIButtonLayout writes for that
            // orientation.
            if (PlayerPrefs.HasKey("buttons_layout_landscape"))
                s_buttons_layout = PlayerPrefs.GetInt("buttons_layout_landscape");
            else
                s_buttons_layout = 5;
        }
        else
        {
            if (PlayerPrefs.HasKey("buttons_layout"))
                s_buttons_layout = PlayerPrefs.GetInt("buttons_layout");
            else
                s_buttons_layout = 0;
        }
    }

    // music related code
    public static bool IsMusicVolumeControlledByCarrier()
    {
        // Both music queries go to the object returned by BillingCarrierBase.GetInstance(), which
        // must not be null.
        return BillingCarrierBase.GetInstance().IsMusicVolumeControlledByCarrier();
    }

    public static bool IsMusicEnabled()
    {
        return BillingCarrierBase.GetInstance().IsMusicEnabled();
    }
}
