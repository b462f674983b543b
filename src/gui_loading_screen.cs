/*
 * Sets up a loading screen when its scene wakes: it resets global state, starts a music object
 * that survives scene changes, and picks a loading texture and mission title from the current
 * scene index. OnLoadLevel then releases the texture and loads the next scene by index, and
 * MusicFadeInCR can ramp the persistent music back up. MissionData holds per-mission progress
 * arrays, and ScoreComparer orders player scores from highest to lowest.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class gui_loading_screen : MonoBehaviour {
	public Texture loading_texture;
	public string loading_texture_name = string.Empty;
	public bool   show_loading_text = true;
	public GameObject music_go;

	public UILabel  loading_label;
	public UILabel  mission_name_label;

	public UITexture ui_texture_landscape;
	public UITexture ui_texture_portrait;

	public Vector2	 aspect_ratio_landscape = new Vector2( 1.0f, 1.0f );
	public ScaleMode scale_mode_landscape = ScaleMode.ScaleAndCrop;
	public Vector2	 aspect_ratio_portrait = new Vector2( 1.0f, 1.0f );
	public ScaleMode scale_mode_portrait = ScaleMode.ScaleAndCrop;
	public GameObject gui_root;
	public GameObject tap_to_start_root;

	int frame_cnt;

	string m_mission_name = " ";
	bool  m_loading;
	GameObject m_main_cam_go;
	float m_music_volume;
	bool m_music_fade_in;
	[NonSerialized]
	public static GameObject s_music_go;
	[NonSerialized]
	public static Texture s_loading_texture;

	public virtual void Awake() {
		frame_cnt = 0;

		globals.LevelLoaded();

		globals.ClearAllStaticData( false );


		if( music_go ) {
			if( music_go.audio ) {
				s_music_go = music_go as GameObject;
				DontDestroyOnLoad( music_go );
				// The clip's own volume is scaled by the settings volume, for example 0.8 * 0.5 =
				// 0.4. The result is kept as the target for the fade-in.
				m_music_volume = s_music_go.audio.volume * GuiSettings.s_music_volume;
				s_music_go.audio.ignoreListenerVolume = true;
				s_music_go.audio.volume = m_music_volume;
				s_music_go.audio.minDistance = 20000;
				s_music_go.audio.maxDistance = 20000;
				s_music_go.audio.Play();
			}
		}

		if( show_loading_text ) {
			// Mission scenes are taken to sit two indices apart. For example, scene 7 with a first
			// mission index of 3 gives (7 - 3) / 2 = 2.
			int i = (Application.loadedLevel - globals.s_first_mission_level_ix) / 2;

			// Only indices inside the mission list get a mission title and the default
			// "loading_screen" texture. Other scenes use loading_texture_name.
			if( i >=0 && i < Missions.s_mission_info_list.Length ) {
				if( globals.s_tutorial )
					m_mission_name = Localization.Get( "TUTORIAL LEVEL" );
				else if( globals.IsArcade() )
					m_mission_name = Localization.Get( "MISSION" ) + " #" + (Missions.GetMissionPartIx( Missions.s_mission_id, Missions.s_mission_part, globals.s_difficulty ) + 1).ToString();
				else
					m_mission_name = Localization.Get( "SURVIVAL" );


				// A texture assigned in the inspector is kept, and the fallback loads only when
				// none is set.
				if( !loading_texture ) {
					loading_texture = GUIMy.LoadGUITexture( "loading_screen" );
				}
			}
			else {
				if( !loading_texture )
					loading_texture = GUIMy.LoadGUITexture( loading_texture_name );
			}
			if( loading_label ) {
				loading_label.gameObject.SetActive(true);
			}
			if( mission_name_label ) {
				mission_name_label.gameObject.SetActive(true);

				mission_name_label.text = m_mission_name;
			}
		}
		else {
			if( !loading_texture )
				loading_texture = GUIMy.LoadGUITexture( loading_texture_name );

			if( loading_label ) {
				loading_label.gameObject.SetActive(false);
			}
			if( mission_name_label ) {
				mission_name_label.gameObject.SetActive(false);
			}
		}

		// Only the texture for the current orientation is filled, and the other one's object is
		// switched off.
		if( PlatformUtils.IsLandscape() ) {
			ui_texture_landscape.mainTexture = loading_texture;
			ui_texture_portrait.gameObject.SetActive( false );
		} else {
			ui_texture_portrait.mainTexture = loading_texture;
			ui_texture_landscape.gameObject.SetActive( false );
		}

		GUIMy.HideCursor();

		if( PlatformUtils.IsLandscape() )
			PlatformUtils.SetWideGui( true );
	}

	public virtual void Start() {
			Handheld.StartActivityIndicator();
	}

	/// <summary>
	/// The volume rises linearly to m_music_volume over 0.5 s. At 0.25 s it is 2 * 0.25 = half the
	/// target. The final line snaps to the exact target, since the last loop frame ends below it.
	/// It needs s_music_go set up by Awake.
	/// </summary>
	public virtual IEnumerator MusicFadeInCR() {
		m_music_fade_in = true;
		float timer_start= Time.timeSinceLevelLoad;
		while( Time.timeSinceLevelLoad - timer_start < 0.5f ) {
			s_music_go.audio.volume = m_music_volume * 2.0f * (Time.timeSinceLevelLoad - timer_start);
			yield return null;
		}
		s_music_go.audio.volume = m_music_volume;
		m_music_fade_in = false;
	}

	public virtual void OnLoadLevel() {
		// This reference is dropped before UnloadUnusedAssets so the call does not count the
		// texture as used by this field.
		loading_texture = null;
		Resources.UnloadUnusedAssets();
		m_loading = true;
		// Loads the scene index right after this one, so the loading screen must come directly
		// before the scene it leads into.
		Application.LoadLevel( Application.loadedLevel + 1 );
	}

	public virtual void Main() {
	}
} // gui_loading_screen

[Serializable()]
public class MissionData {
	// mission progress part
	public string mission_name;
	public UnityEngine.Texture  mission_texture;
	public UnityEngine.Texture  full_screen_texture;
	public string object_name;
	public int level_ix;	// Unity level ix, escpecially important for the current tutorial 'lessons'

	// scores for each difficulty [0..2]
	public int[,] score;
	public int[,] kill_percentage;	// bonus for killing all in [0..100]% for each difficulty [0..2]
	public Achievement[,]  achievements;
	public int[] achievements_cnt;

	public MissionData() {
		// Each array has two rows. Score and kill percentage hold three difficulties per row, and
		// achievements hold five slots per row.
		score = new int[2,3];
		kill_percentage = new int[2,3];
		achievements = new Achievement[2, 5];
		achievements_cnt = new int[2];
	}
}

[Serializable()]
public class ScoreComparer : IComparer {
	public virtual int Compare( object trA, object trB ) {
		int res = 0;
		// A positive difference means A scored higher and is sorted first. For example, 500 - 300
		// = 200 returns -1.
		res = (trA as PlayerScoreData).score - (trB as PlayerScoreData).score;
		if( res > 0 )	return -1; // A is before B
		else if( res < 0 )	return 1;	// A is after B
		else	return 0;
	}
}
