using UnityEngine;

// A mission's level events beside those of Mission(), on triggers along the level (layer 19, passed by
// the camera) and on event groups that other events run (TM_OnRunTrigger): the start's message runs
// the mission start (fog, music time, searchlights switched on one after the other, a waving flag);
// a warning text; the camera raised and brought back with its speed; a camera fly-through along a spline while a message list hands the camera a water light and takes
// it back; a held camera shot that a run list ends after two seconds, switching the searchlights
// off and stopping the flag; as the shot starts, its own trigger switching the marker off and
// fading the music out; and after the level's attacks the tail gunner's part. Also the tutorial
// mission's text steps.
public static partial class Levels
{
	// Builds the events; returns the mission start's group, which the start trigger's message runs.
	static GameObject LevelEvents(GameObject level)
	{
		GameObject flag = Go("Flag", level);
		Animation flagAnimation = flag.AddComponent<Animation>();
		flagAnimation.wrapMode = WrapMode.Loop;
		GameObject[] searchlights = { Go("Searchlight_1", level, false), Go("Searchlight_2", level, false) };

		Trigger missionStart = EventGroup(level, "Trigger_MissionStart");
		missionStart.gameObject.AddComponent<EventMissionStart>();
		missionStart.gameObject.AddComponent<EventMusicTime>();
		missionStart.gameObject.AddComponent<EventFog>();
		EventAnimation wave = missionStart.gameObject.AddComponent<EventAnimation>();
		wave.animation_play = flagAnimation;
		wave.animation_clip = Clip("flag_wave", 2f);
		EventActivateDelayed lightsOn = EventGroup(level, "Trigger_SearchlightsOn").gameObject.AddComponent<EventActivateDelayed>();
		lightsOn.activate_objects = new EventActivateDelayed.ActivateObjectInfo[]
		{
			new EventActivateDelayed.ActivateObjectInfo { game_object = searchlights[0], delay = 1f },
			new EventActivateDelayed.ActivateObjectInfo { game_object = searchlights[1], delay = 2f }
		};
		missionStart.gameObject.AddComponent<EventRun>().send_to_object = lightsOn.gameObject;

		triggered_events warning = LevelTrigger(level, "Trigger_Enemies", 50f).gameObject.AddComponent<triggered_events>();
		warning.show_info_text_id = TextID.TEXT_ENEMIES_AHEAD;
		warning.survival = true;

		EventCameraPosition raise = LevelTrigger(level, "Trigger_Camera", 230f).gameObject.AddComponent<EventCameraPosition>();
		raise.camera_position = new Vector3(0f, 190f, 0f);
		raise.camera_rotation = new Vector3(60f, 0f, 0f);
		raise.blend_time = 2f;
		Trigger restore = LevelTrigger(level, "Trigger_CameraRestore", 310f);
		restore.gameObject.AddComponent<EventCameraPositionRestore>().blend_time = 2f;
		restore.gameObject.AddComponent<EventCameraSpeedRestore>();

		Trigger sea = LevelTrigger(level, "Trigger_CameraSpline", 390f);
		Spline spline = Go("CameraSpline", level).AddComponent<Spline>();
		foreach (float z in new float[] { 390f, 430f })
		{
			Transform point = Go("CameraSplinePoint", spline.gameObject).transform;
			point.position = new Vector3(0f, 150f, z);
			point.rotation = Quaternion.Euler(55f, 0f, 0f);
		}
		EventCameraSpline fly = sea.gameObject.AddComponent<EventCameraSpline>();
		fly.spline_main_camera = true;
		fly.spline_parent = spline;
		fly.spline_end_to_default = true;
		GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
		GameObject waterLight = Go("WaterLight", level);
		EventMessageList messages = sea.gameObject.AddComponent<EventMessageList>();
		messages.messages_list = new EventMessageList.EventMessageInfo[]
		{
			new EventMessageList.EventMessageInfo { send_to_object = camera, message_string = "OnSetWaterLight", message_param = waterLight },
			new EventMessageList.EventMessageInfo { send_to_object = camera, message_string = "OnSetWaterLight", delay = 3f }
		};

		// The held shot: the camera's parent holds the shot's clip (blank art, so the camera stays at
		// the parent's place with the shot's local position) until the run list stops it.
		GameObject rig = Go("CameraAnimation");
		rig.transform.position = new Vector3(0f, 0f, 540f);
		camera.transform.parent = rig.transform;
		EventCameraAnimation shot = LevelTrigger(level, "Trigger_CameraAnimation", 440f).gameObject.AddComponent<EventCameraAnimation>();
		shot.animation_obj = rig.AddComponent<Animation>();
		shot.animation_clip = Clip("camera_shot", 4f);
		shot.wrap_mode = WrapMode.Loop;
		shot.local_position = new Vector3(0f, 160f, -100f);
		shot.local_rotation = new Vector3(55f, 0f, 0f);
		shot.blend_time_start = 0f;
		shot.blend_time_end = 1f;
		shot.triggers_enabled = true;
		Trigger shotEnd = EventGroup(level, "Trigger_CameraAnimationStop");
		shotEnd.gameObject.AddComponent<EventCameraAnimationStop>();
		EventDeactivateDelayed lightsOff = shotEnd.gameObject.AddComponent<EventDeactivateDelayed>();
		lightsOff.deactivate_objects = new EventDeactivateDelayed.DeactivateObjectInfo[]
		{
			new EventDeactivateDelayed.DeactivateObjectInfo { game_object = searchlights[0], delay = 0.5f },
			new EventDeactivateDelayed.DeactivateObjectInfo { game_object = searchlights[1], delay = 1f }
		};
		Trigger flagStop = EventGroup(level, "Trigger_FlagStop");
		flagStop.gameObject.AddComponent<EventAnimation>().animation_stop = flagAnimation;
		shot.gameObject.AddComponent<EventRunList>().run_events_list = new EventRunList.EventRunInfo[]
		{
			new EventRunList.EventRunInfo { send_to_object = shotEnd.gameObject, delay = 2f },
			new EventRunList.EventRunInfo { send_to_object = flagStop.gameObject, delay = 2f }
		};

		// The shot's own triggers, left out of the camera's list: they fire as the shot's animated
		// parent passes them (held at its place, at once for those behind it).
		shot.animation_linker = Go("CameraAnimationTriggers", level).AddComponent<TriggerAnimationLinker>();
		Trigger end = LevelTrigger(shot.animation_linker.gameObject, "Trigger_End", 500f);
		end.gameObject.AddComponent<EventDeactivate>().deactivate_objects = new GameObject[] { FindChild(level, "Marker") };
		EventMusicFade fadeOut = end.gameObject.AddComponent<EventMusicFade>();
		fadeOut.fade_type = MusicFadeType.FadeOut;
		fadeOut.fade_time = 2f;

		LevelTrigger(level, "Trigger_TailGunner", 1000f).gameObject.AddComponent<EventTailGunner>();
		LevelTrigger(level, "Trigger_TailGunnerStop", 1040f).gameObject.AddComponent<EventTailGunner>().action = TailGunnerAction.TG_STOP;
		return missionStart.gameObject;
	}

	// The tutorial's text steps (no action of their own): how to fly, to shoot before the wave, and
	// the weapon buttons once the wave is past.
	static void TutorialTexts(GameObject level, GameObject root)
	{
		TextID[] texts = { TextID.TEXT_TUTORIAL_MOVE, TextID.TEXT_TUTORIAL_SHOOT, TextID.TEXT_TUTORIAL_WEAPONS };
		float[] at = { 15f, 180f, 380f };
		for (int i = 0; i < texts.Length; i++)
		{
			EventTutorial step = LevelTrigger(level, "Trigger_TutorialText_" + (i + 1), at[i]).gameObject.AddComponent<EventTutorial>();
			step.text_id = texts[i];
			step.tutorial_root = root;
		}
	}

	// A group of events that another event runs (EventRun, EventRunList, or a message "OnRunTrigger").
	static Trigger EventGroup(GameObject level, string name)
	{
		Trigger trigger = Child<Trigger>(level, name);
		trigger.trigger_message = TriggerMessage.TM_OnRunTrigger;
		trigger.survival = true;
		return trigger;
	}
}
