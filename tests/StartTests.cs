using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	// A clean engine with its own prefs file and the Player's level table, as the Player starts.
	static gui_loading_main_menu Boot()
	{
		EngineLoop.Reset(Path.Combine(Path.GetTempPath(), "start_" + Guid.NewGuid().ToString("N") + ".prefs"));
		Screen.width = 480;
		Screen.height = 800;
		Levels.Fill();
		globals.LevelLoaded();
		Application.LoadLevel(0);
		return (gui_loading_main_menu)UnityEngine.Object.FindObjectOfType(typeof(gui_loading_main_menu));
	}

	// The frames of that many seconds; they run on after a quit request too, as the start meets
	// the package check on the way.
	static void Frames(float seconds)
	{
		for (int n = (int)Math.Ceiling(seconds / EngineLoop.frameStep); n > 0; n--)
			EngineLoop.RunFrame();
	}

	// Job 1: the splash screens show in turn, then a first run loads the tutorial mission and a
	// later one the menu; "Language" is set in PlayerPrefs.
	[Fact]
	public void StartShowsTheSplashesThenLoadsTheTutorialOrTheMenu()
	{
		Missions.s_played_tutorial = false;
		gui_loading_main_menu boot = Boot();
		GameObject splash_1 = boot.splash_textures[0].texture_go, splash_2 = boot.splash_textures[1].texture_go;
		Frames(0.1f);
		Assert.True(splash_1.activeSelf && !splash_2.activeSelf);
		Frames(boot.splash_textures[0].show_time);
		Assert.True(!splash_1.activeSelf && splash_2.activeSelf);
		Assert.Equal(0, Application.loadedLevel);
		Frames(boot.splash_textures[1].show_time + 0.2f);
		Assert.Equal(Levels.FirstMissionLevel + 2 * Array.FindIndex(Missions.s_mission_info_list, m => m.mission_id == MissionId.BERLIN_4) + 1, Application.loadedLevel);
		Assert.True(globals.s_tutorial);
		Assert.Equal("Chinese", PlayerPrefs.GetString("Language"));

		// The menu marks the tutorial as played; the next start goes to the menu.
		Application.LoadLevel(Levels.MenuLevel);
		boot = Boot();
		Frames(boot.splash_textures[0].show_time + boot.splash_textures[1].show_time + 0.2f);
		Assert.Equal(Levels.MenuLevel, Application.loadedLevel);
	}
}
