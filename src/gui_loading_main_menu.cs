/*
 * Startup loading screen. Awake sets pref defaults (language, carrier-controlled volumes, tutorial
 * flag), initialises quality, and puts the loading image on the UI texture for the current
 * orientation. Start runs a coroutine that shows each splash object for its show_time.
 * AfterSplashScreensFinished then picks a flow by main_menu_loading_type. NORMAL loads at once.
 * TAP_THEN_LOAD shows a tap prompt and loads on tap. DONT_DESTROY_LOAD_THEN_TAP loads while this
 * object survives, shows the prompt once the new scene's globals exist, and destroys itself on
 * tap. Each load goes to the tutorial unless Missions.s_played_tutorial is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SplashTextureInfo
{
	public GameObject texture_go;
	/// <summary>
	/// Defaults are five seconds on a black background.
	/// </summary>
	public float show_time = 5.0f;
	public Color background_color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
}

[Serializable]
public class gui_loading_main_menu : MonoBehaviour
{
	public Texture loading_texture;
	/// <summary>
	/// Used only when loading_texture is not assigned.
	/// </summary>
	public string loading_texture_name = string.Empty;
	public GameObject music_go;
	public GameObject game_logo_root;
	public UILabel loading_label;
	
	public UITexture ui_texture_landscape;
	public UITexture ui_texture_portrait;
	
	public GameObject gui_root;

	public MainMenuLoadingType main_menu_loading_type = MainMenuLoadingType.MMLT_NORMAL;
	public GameObject tap_to_start_root;

	public SplashTextureInfo[] splash_textures;
	public Camera gui_camera;


	private string  m_mission_name = " ";
	private bool m_loading;

	private GameObject  m_main_cam_go;

	private float m_music_volume;
	private bool m_music_fade_in;

	[NonSerialized]
	public static GameObject s_music_go;
	[NonSerialized]
	public static Texture s_loading_texture;
	/// <summary>
	/// Set only in DONT_DESTROY_LOAD_THEN_TAP mode once a load has started, and cleared in Awake
	/// and on tap.
	/// </summary>
	[NonSerialized]
	public static gui_loading_main_menu s_instance;


	public virtual IEnumerator ChangeSplashScreensCR()
	{
		// A null or empty array skips straight to AfterSplashScreensFinished.
		if (splash_textures != null && splash_textures.Length > 0)
		{
			Handheld.StartActivityIndicator();
			
			for (m_splash_texture_ix = 0; m_splash_texture_ix < splash_textures.Length; m_splash_texture_ix++)
			{
				if (!splash_textures[m_splash_texture_ix].texture_go)
					continue;
				
				splash_textures[m_splash_texture_ix].texture_go.SetActive(true);
				// Only an object that reports active after SetActive(true) is waited on and hidden
				// again; otherwise the loop moves on without waiting.
				if (splash_textures[m_splash_texture_ix].texture_go.active)
				{
					if (gui_camera)
						gui_camera.backgroundColor = splash_textures[m_splash_texture_ix].background_color;

					yield return new WaitForSeconds(splash_textures[m_splash_texture_ix].show_time);
					
					splash_textures[m_splash_texture_ix].texture_go.SetActive(false);
				}
			}

			// The load coroutines start the indicator again.
			Handheld.StopActivityIndicator();
		}

		AfterSplashScreensFinished();
	}
	
	
	// Use this for initialization
	public virtual void Awake()
	{
		s_instance = null;
		
		if (main_menu_loading_type == MainMenuLoadingType.MMLT_DONT_DESTROY_LOAD_THEN_TAP)
		{
			// Keeping this object and gui_root across the load leaves the loading screen and tap
			// prompt over the new scene.
			DontDestroyOnLoad(gameObject);
			if (gui_root)
				DontDestroyOnLoad(gui_root);
		}

		// With no saved language, Chinese becomes the default.
		if (!PlayerPrefs.HasKey("Language"))
			PlayerPrefs.SetString("Language", "Chinese");

		if (GuiSettings.IsMusicVolumeControlledByCarrier())
		{
			// When the carrier controls volume, music and sound are both forced to 1 or 0 by the
			// music-enabled setting.
			float music_vol = GuiSettings.IsMusicEnabled() ? 1.0f : 0.0f;
			PlayerPrefs.SetFloat("music_volume", music_vol);
			PlayerPrefs.SetFloat("sound_volume", music_vol);
			GuiSettings.s_music_volume = music_vol;
		}
		
		Missions.s_played_tutorial = PlayerPrefs.GetInt("s_played_tutorial", 0) == 1;

        QualityManager.InitQuality();

		// An assigned texture wins over loading by name.
		if (!loading_texture)
			loading_texture = GUIMy.LoadGUITexture(loading_texture_name);
		if (loading_label)
			loading_label.gameObject.SetActive(false);
		
		// Both UI textures must be assigned, since one gets the image and the other is hidden.
		if (PlatformUtils.IsLandscape())
		{
			ui_texture_landscape.mainTexture = loading_texture;
			ui_texture_portrait.gameObject.SetActive(false);
		}
		else
		{
			ui_texture_portrait.mainTexture = loading_texture;
			ui_texture_landscape.gameObject.SetActive(false);
		}
        
		GUIMy.HideCursor();
		if (PlatformUtils.IsLandscape())
			PlatformUtils.SetWideGui(true);

		// The logo stays hidden until the splash screens end.
		if (game_logo_root)
			game_logo_root.SetActive(false);
	}
	
	public virtual void Start()
	{
		StartCoroutine(ChangeSplashScreensCR());
		
		Analytics.OnGameStarted();
	}
	
	public virtual void AfterSplashScreensFinished()
	{
		if (game_logo_root)
			game_logo_root.SetActive(true);
		
		if (main_menu_loading_type == MainMenuLoadingType.MMLT_DONT_DESTROY_LOAD_THEN_TAP)
		{
			if (Missions.s_played_tutorial)
				StartCoroutine(LoadMainMenuCR());
			else
				StartCoroutine(LoadTutorialCR());
		}
		else if (main_menu_loading_type == MainMenuLoadingType.MMLT_TAP_THEN_LOAD && tap_to_start_root != null)
		{
			tap_to_start_root.SetActive(true);
		}
		else if (main_menu_loading_type == MainMenuLoadingType.MMLT_NORMAL)
		{
			if (Missions.s_played_tutorial)
				StartCoroutine(LoadMainMenuCR());
			else
				StartCoroutine(LoadTutorialCR());
		}
	}
	
	
	public virtual IEnumerator LoadTutorialCR()
	{
        Handheld.StartActivityIndicator();
		// frame_cnt goes 1 to 0, so the loop yields exactly one frame and the current frame is
		// drawn before the blocking load.
		int frame_cnt = 1;
		while (frame_cnt > 0)
		{
			frame_cnt--;
			yield return null;
		}
		
		if (main_menu_loading_type == MainMenuLoadingType.MMLT_DONT_DESTROY_LOAD_THEN_TAP)
		{
			// Arms Update to show the tap prompt after the load, and marks through s_instance that
			// the load has started.
			m_after_loading_frames_cnt = 1;
			s_instance = this;
		}
		
		// This flag is set only on the tutorial path.
		gui_main_menu.s_initialized = true;
		Missions.LoadTutorialMission(false);
	}
	
	public virtual IEnumerator LoadMainMenuCR()
	{
        Handheld.StartActivityIndicator();
		int frame_cnt = 1;
		while (frame_cnt > 0)
		{
			frame_cnt--;
			yield return null;
		}
		
		if (main_menu_loading_type == MainMenuLoadingType.MMLT_DONT_DESTROY_LOAD_THEN_TAP)
		{
			m_after_loading_frames_cnt = 1;
			s_instance = this;
		}
		
		Missions.LoadMainMenu(false);
	}


	private int m_splash_texture_ix;
	private int m_after_loading_frames_cnt;

	public virtual void Update()
	{
		// Counting waits until globals.s_instance exists; with a count of 1, the prompt appears on
		// the first Update that finds it.
		if (m_after_loading_frames_cnt > 0 && globals.s_instance != null)
		{
			m_after_loading_frames_cnt--;
			if (m_after_loading_frames_cnt == 0 && tap_to_start_root != null)
				tap_to_start_root.SetActive(true);
		}
	}

	public virtual void OnTapToStartClicked()
	{
		// A null s_instance means no load has been started yet, so in this mode such a tap does
		// nothing.
		if (main_menu_loading_type == MainMenuLoadingType.MMLT_DONT_DESTROY_LOAD_THEN_TAP && s_instance != null)
		{
			s_instance = null;
			
			gameObject.SetActive(false);
			if (gui_root)
				gui_root.SetActive(false);
			
			// The texture reference is dropped before UnloadUnusedAssets so the image can be
			// freed, and only then are the objects destroyed.
			loading_texture = null;
			Resources.UnloadUnusedAssets();
			
			Destroy(gameObject);
			if (gui_root)
				Destroy(gui_root);
		}
		else if (main_menu_loading_type == MainMenuLoadingType.MMLT_TAP_THEN_LOAD)
		{
			// The prompt is swapped for the loading label before the load coroutine starts.
			if (tap_to_start_root != null)
				tap_to_start_root.SetActive(false);
			if (loading_label)
				loading_label.gameObject.SetActive(true);
			
			if (Missions.s_played_tutorial)
				StartCoroutine(LoadMainMenuCR());
			else
				StartCoroutine(LoadTutorialCR());
		}
	}
}
