using System;
using UnityEngine;
using Xunit;

public class StartTests
{
	public StartTests()
	{
		Game.Reset();
	}

	// The seconds' frames.
	static void Seconds(float seconds)
	{
		Game.Frames((int)Math.Ceiling(seconds / EngineLoop.frameStep));
	}

	// The splash screens show in turn, then the first run loads the tutorial mission;
	// "Language" is set in PlayerPrefs. (Every start is a first run here: the package check in
	// gui_loading_main_menu.Awake stops it before it reads the played-tutorial flag.)
	[Fact]
	public void StartShowsTheSplashesThenLoadsTheTutorial()
	{
		Application.LoadLevel(0);
		gui_loading_main_menu boot = Game.All<gui_loading_main_menu>()[0];
		GameObject splash_1 = boot.splash_textures[0].texture_go, splash_2 = boot.splash_textures[1].texture_go;
		Seconds(0.1f);
		Assert.True(splash_1.activeSelf && !splash_2.activeSelf);
		Seconds(boot.splash_textures[0].show_time);
		Assert.True(!splash_1.activeSelf && splash_2.activeSelf);
		Assert.Equal(0, Application.loadedLevel);
		Seconds(boot.splash_textures[1].show_time + 0.2f);
		Assert.Equal(Game.Mission(MissionId.BERLIN_4), Application.loadedLevel);
		Assert.True(globals.s_tutorial);
		Assert.Equal("Chinese", PlayerPrefs.GetString("Language"));
	}
}
