using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// The level table: the part of the game's scenes that its jobs need, in the plainest working form.
// Each level creates its GameObjects with the project's own scripts and sets every inspector
// reference a script uses (a blank placeholder where it is art), with small data values.
//
// Build indices follow what the code loads: 0 boot, 1 the menu (globals.s_mainmenu_level_ix, loaded
// by name by Missions.LoadMainMenu), 2 the older game-over screen (globals.s_gameover_level_ix), 3 the
// empty scene GuiEmptyScene loads by name, then two levels a mission from 4
// (globals.s_first_mission_level_ix): its loading screen and the mission itself, in
// Missions.s_mission_info_list order, and last the finished-game screen (loaded as levelCount - 1).
public static partial class Levels
{
	public static void Fill()
	{
		Application.levelTable.Clear();
		Add("Loading", Boot);
		Add("AA2_Menu_China", Menu);
		Add("Game_Over", GameOver);
		Add("AirAttack_2_x_Empty_Scene", Empty);
		for (int i = 0; i < Missions.s_mission_info_list.Length; i++)
		{
			int ix = i;
			MissionInfo info = Missions.s_mission_info_list[i];
			Add(info.scene_filename + "_Loading", () => LoadingScreen(ix));
			Add(info.scene_filename, () => Mission(ix));
		}
		Add("Victory_Finished_Game", FinishedGame);
	}

	static void Add(string name, Action build)
	{
		Application.levelTable.Add((name, () =>
		{
			s_created = new List<GameObject>();
			build();
			foreach (GameObject go in s_created)
				foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
					Serialized(mb, 0);
			s_created = null;
		}));
	}

	// ---- what a scene gives its scripts ----

	static List<GameObject> s_created;

	// As Unity's serializer gives them to the scripts of a loaded scene, the serialized fields that
	// a level leaves unset are an empty string, an empty array or list, or an instance of their
	// [Serializable] class (whose own fields are filled the same way).
	static void Serialized(object obj, int depth)
	{
		for (Type t = obj.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
		{
			if (t.Assembly == typeof(UnityEngine.Object).Assembly)
				continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsNotSerialized || f.IsInitOnly || !f.IsPublic)
					continue;
				object value = f.GetValue(obj);
				Type ft = f.FieldType;
				if (value == null)
				{
					if (ft == typeof(string))
						value = "";
					else if (ft.IsArray && ft.GetArrayRank() == 1 && SerializedType(ft.GetElementType()))
						value = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && SerializedType(ft.GetGenericArguments()[0]))
						value = Activator.CreateInstance(ft);
					else if (depth < 7 && SerializedClass(ft))
						value = Activator.CreateInstance(ft, true);
					else
						continue;
					f.SetValue(obj, value);
				}
				if (depth < 7 && value != null && SerializedClass(ft))
					Serialized(value, depth + 1);
			}
		}
	}

	static bool SerializedType(Type t)
	{
		return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(UnityEngine.Object).IsAssignableFrom(t) || SerializedClass(t);
	}

	static bool SerializedClass(Type t)
	{
		return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
			&& t.Assembly != typeof(object).Assembly && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
	}

	// ---- helpers ----

	static GameObject Go(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		s_created?.Add(go);
		if (!active)
			go.SetActive(false);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
		}
		return go;
	}

	static T Child<T>(GameObject parent, string name, bool active = true) where T : Component
	{
		return Go(name, parent, active).AddComponent<T>();
	}

	// An asset that scripts instantiate: it takes no messages and outlives level loads.
	static GameObject Prefab(string name)
	{
		GameObject go = EngineLoop.CreatePrefab(name);
		s_created?.Add(go);
		return go;
	}

	// A blank stand-in for a texture asset.
	static Texture2D Tex(string name)
	{
		return new Texture2D(1, 1, TextureFormat.ARGB32, false) { name = name };
	}

	// A blank animation clip that lasts the given seconds.
	static AnimationClip Clip(string name, float length)
	{
		AnimationClip clip = new AnimationClip { name = name };
		clip.SetCurve("", typeof(Transform), "localPosition.x", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(length, 0f)));
		return clip;
	}

	static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method, bool active = true)
	{
		UIButton button = Child<UIButton>(parent, name, active);
		if (target != null)
			button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	// An NGUI root with its camera.
	static GameObject UiRoot(string name)
	{
		GameObject root = Go(name);
		GameObject cam = Go("Camera", root);
		cam.AddComponent<Camera>();
		cam.AddComponent<UICamera>();
		return root;
	}

	// ---- 0: boot ----

	// The loading screen of the game's start: the splash screens in turn, then (in the don't-destroy
	// mode) the tutorial mission on a first run or the menu is loaded beneath it, and a tap on
	// "TapToStart" takes it away.
	static void Boot()
	{
		GameObject root = UiRoot("UI Root (Loading)");
		gui_loading_main_menu loading = Go("LoadingMainMenu").AddComponent<gui_loading_main_menu>();
		loading.main_menu_loading_type = MainMenuLoadingType.MMLT_DONT_DESTROY_LOAD_THEN_TAP;
		loading.gui_root = root;
		loading.gui_camera = root.GetComponentInChildren<Camera>();
		loading.loading_texture = Tex("loading_main_menu");
		loading.ui_texture_landscape = Child<UITexture>(root, "TextureLandscape");
		loading.ui_texture_portrait = Child<UITexture>(root, "TexturePortrait");
		loading.loading_label = Child<UILabel>(root, "LoadingLabel");
		loading.game_logo_root = Go("GameLogo", root);
		loading.splash_textures = new SplashTextureInfo[2];
		for (int i = 0; i < 2; i++)
		{
			loading.splash_textures[i] = new SplashTextureInfo { show_time = 2f };
			UITexture splash = Child<UITexture>(root, "Splash" + (i + 1), false);
			splash.mainTexture = Tex("splash_" + (i + 1));
			loading.splash_textures[i].texture_go = splash.gameObject;
		}
		loading.tap_to_start_root = Button(root, "TapToStart", loading, "OnTapToStartClicked", false).gameObject;
	}

	// ---- 3: the empty scene between levels ----

	static void Empty()
	{
		Go("EmptyScene").AddComponent<GuiEmptyScene>();
	}

	// ---- 2: the older game-over screen ----

	static void GameOver()
	{
		gui_game_over_level screen = Go("GameOver").AddComponent<gui_game_over_level>();
		screen.gui_game_over_texture = Tex("game_over");
		Music("Music");
	}

	// ---- last: the finished-game screen ----

	static void FinishedGame()
	{
		gui_victory_finished_game_level screen = Go("VictoryFinishedGame").AddComponent<gui_victory_finished_game_level>();
		screen.screen_textures = new Texture[] { Tex("finished_game_1"), Tex("finished_game_2") };
		Music("Music");
	}

	static AudioSource Music(string name)
	{
		AudioSource music = Go(name).AddComponent<AudioSource>();
		music.clip = AudioClip.Create(name, 44100, 1, 44100, false, false);
		music.loop = true;
		return music;
	}

	// ---- i*2+4: a mission's loading screen ----

	// Shows the mission's name; its tap-to-start button loads the mission (OnLoadLevel).
	static void LoadingScreen(int missionIx)
	{
		GameObject root = UiRoot("UI Root (Loading)");
		gui_loading_screen loading = Go("LoadingScreen").AddComponent<gui_loading_screen>();
		loading.gui_root = root;
		loading.loading_texture = Tex("loading_screen");
		loading.music_go = Music("LoadingMusic").gameObject;
		loading.loading_label = Child<UILabel>(root, "LoadingLabel");
		loading.mission_name_label = Child<UILabel>(root, "MissionNameLabel");
		loading.ui_texture_landscape = Child<UITexture>(root, "TextureLandscape");
		loading.ui_texture_portrait = Child<UITexture>(root, "TexturePortrait");
		loading.tap_to_start_root = Button(root, "TapToStart", loading, "OnLoadLevel").gameObject;
	}
}
