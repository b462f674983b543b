using UnityEngine;

// The settings pages' controls (GuiSettings): the menu's settings page and the pause page's, which
// the pause page opens and closes as a page of its own (GuiMenuPage), saving the settings as it closes.
public static partial class Levels
{
	static GuiSettings SettingsControls(GameObject settings)
	{
		GuiSettings options = settings.AddComponent<GuiSettings>();
		options.sensitivity_ui_slider = Child<UISlider>(settings, "Sensitivity");
		options.sensitivity_ui_slider.onChange.Add(new EventDelegate(options, "OnSensitivitySliderValueChanged"));
		options.sensitivity_ui_label = Child<UILabel>(settings, "SensitivityLabel");
		options.music_volume_ui_slider = Child<UISlider>(settings, "MusicVolume");
		options.music_volume_ui_slider.onChange.Add(new EventDelegate(options, "OnMusicVolumeSliderValueChanged"));
		options.sound_volume_ui_slider = Child<UISlider>(settings, "SoundVolume");
		options.sound_volume_ui_slider.onChange.Add(new EventDelegate(options, "OnSoundVolumeSliderValueChanged"));
		string[] controls = { "Touch", "Tilt", "Relative", "Joypad" };
		options.control_type_buttons = new UIButton[controls.Length];
		for (int i = 0; i < controls.Length; i++)
		{
			options.control_type_buttons[i] = Button(settings, "Control" + controls[i], options, "On" + controls[i] + "ButtonClick");
			options.control_type_buttons[i].gameObject.AddComponent<UIToggle>().group = 15;
		}
		SettingsArt(options);
		return options;
	}

	static void PauseSettings(GameObject pause)
	{
		GameObject settings = Go("PauseSettings", pause, false);
		GuiMenuPage page = settings.AddComponent<GuiMenuPage>();
		SettingsControls(settings).in_game = true;
		Button(pause, "PauseOpenSettings", page, "ActivatePage");
		Button(settings, "PauseCloseSettings", page, "DeactivatePage");
	}
}
