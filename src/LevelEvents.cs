/*
 * Level event components act when they receive "OnRunEvent". Each first checks its own enabled
 * flag, then either plays or stops animations, drives the shared camera_movement singleton (camera
 * animation, position blends, speed ramps, splines), deactivates objects, or forwards SendMessage
 * calls. Anything that takes time runs as a coroutine on the component. Delay lists treat each
 * delay as a time measured from the run and wait only for the gap since the previous entry. Camera
 * speed ramps are measured by distance the camera travels along z rather than by time.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class EventAnimation: EventBase
{
	public Animation animation_play;
	public AnimationClip animation_clip;
	
	public Animation animation_stop;

	public float animation_speed = 1.0f;
	public float anim_start_time;
	public float anim_end_time;

	public bool rewind = true;
	public float blend_time = 2.0f;

	/// <summary>
	/// Runs as a coroutine: swaps in the clip if needed, plays, sets the first state's speed, then,
	/// if an end time is set, waits until the state nears it and brings the speed down to zero.
	/// </summary>
	public virtual IEnumerator OnRunEvent()
	{
		if (!enabled) yield break;
		
		// After this, a zero blend_time takes the instant-speed branches and SmoothAnimSpeedCR
		// skips its loop.
		blend_time = Mathf.Max(0.0f,blend_time);

		if (animation_play)
		{
			if (animation_clip && animation_clip!=animation_play.clip)
			{
				// Clips are gathered first and removed afterwards, so the states are not changed
				// while they are being enumerated.
				ArrayList old_clips = new ArrayList();
				foreach (AnimationState state in animation_play)
				{
					if (state && state.clip)
					{
						old_clips.Add(state.clip);
					}
				}
				foreach (AnimationClip old_clip in old_clips)
				{
					animation_play.RemoveClip(old_clip);
				}
				animation_play.AddClip(animation_clip,animation_clip.name);
				// Setting the default clip lets the plain Play() below start this clip.
				animation_play.clip = animation_clip;
			}

			AnimationState anim_state = null;
			// With rewind the speed ramps up from zero and time jumps to anim_start_time; without
			// it the current speed is the blend's starting point and playback time is kept.
			if(rewind) {
				animation_play.Play();
				foreach(AnimationState anim_state_iterator in animation_play) {
					anim_state = anim_state_iterator;
					if (blend_time > 0.0f)
					{
						anim_state.speed = 0.0f;
						StartCoroutine(SmoothAnimSpeedCR(anim_state, animation_speed));
					}		
					else
					{
						anim_state.speed = animation_speed;
					}	
					anim_state.time = anim_start_time;
					// Only the first state is driven; after a swap it is the only state.
					break;
				}
			}
			else 
			{
				animation_play.Play();
				foreach(AnimationState anim_state_iterator in animation_play) {
					anim_state = anim_state_iterator;
					if (blend_time > 0.0f)
					{
						StartCoroutine(SmoothAnimSpeedCR(anim_state, animation_speed));
					}
					else
					{
						anim_state.speed = animation_speed;
					}
					break;
				}
			}
	

			// An anim_end_time of 0 means play on with no stop point.
			if (anim_state && anim_end_time!=0)
			{
				if (animation_speed>0)
				{
					// A linear ramp to zero over blend_time covers half of blend_time times speed
					// in clip time, so braking starts early: blend 2, speed 1, end 10 waits until
					// time 9.
					float anim_end_time_plus_blend = anim_end_time -
                    blend_time * 0.5f * animation_speed;					
					while (anim_state.time<anim_end_time_plus_blend)
					{
						yield return null;
					}
				}
				else
				{
					// Time runs backwards here, so the threshold sits above the end: speed -2,
					// blend 2, end 3 waits until time drops to 5.
					float anim_end_time_plus_blend = anim_end_time +
                    blend_time * 0.5f * Mathf.Abs(animation_speed);					
					while (anim_state.time>anim_end_time_plus_blend)
					{
						yield return null;
					}
				}
				if (blend_time > 0.0f)
				{
					StartCoroutine(SmoothAnimSpeedCR(anim_state, 0.0f));
				}
				else
				{
					anim_state.speed = 0.0f;
				}
			}
			

		}

		// With rewind the animation is stopped outright; otherwise its first state glides to zero
		// speed and is then disabled.
		if (animation_stop)
		{
			if (rewind)
			{
				animation_stop.Stop();
			}
			else
			{			
				foreach(AnimationState state in animation_stop)
				{
					StartCoroutine(SmoothAnimSpeedCR(state, 0.0f));
					break;
				}
			}
		}
	}

	/// <summary>
	/// Moves the speed linearly from its current value to the target over blend_time seconds; the
	/// weight smooth_time/blend_time falls from 1 to 0, so Lerp starts at start_speed.
	/// </summary>
	public virtual IEnumerator SmoothAnimSpeedCR(AnimationState _anim_state, float _anim_speed)
	{
		float start_speed = _anim_state.speed;
		float smooth_time = blend_time;
		while (smooth_time > 0)
		{
			_anim_state.speed = Mathf.Lerp(_anim_speed, start_speed, smooth_time / blend_time);
			smooth_time-=Time.deltaTime;
			yield return null;
		}
		_anim_state.speed = _anim_speed;
		if (_anim_speed == 0)
		{
			// A state brought to zero speed is disabled when the ramp finishes.
			_anim_state.enabled = false;
		}
  }

}
public class EventBase: MonoBehaviour
{
	public virtual void Main () {}

	// Each event does its work here when a Trigger or EventRun sends "OnRunEvent".
	public virtual void OnRunEvent() {}

}
public class EventCameraAnimation : MonoBehaviour
{
	public Animation animation_obj;
	public AnimationClip animation_clip;

	public float animation_speed = 1.0f;
	public float animation_start_time;
	public float animation_stop_time;

	public float blend_time_start = 4.0f;
	public float blend_time_end = 4.0f;

	public WrapMode wrap_mode = WrapMode.Default;
	public Vector3 local_position = Vector3.zero;
	public Vector3 local_rotation = Vector3.zero;
	public float fov;

	public float player_cam_offset_y;
	public float clip_far;

	public float bullets_speed_ratio = 1.0f;

	public bool triggers_enabled;
	public TriggerAnimationLinker animation_linker;


	public virtual void Start()
	{		
		// Negative start and stop times are clamped to 0, and a stop time past the clip's length
		// is also reset to 0.
		if (animation_start_time >= 0)
		{
		}
		else
		{
			animation_start_time = 0;
		}

		if (animation_stop_time >= 0)
		{

		}
		else
		{
			animation_stop_time = 0;
		}		
	
		if (animation_clip && animation_stop_time > animation_clip.length)
		{
			animation_stop_time = 0;
		}

	}

	public virtual void OnRunEvent() 
	{	
		if (!enabled) return;		
		if (!animation_clip || !animation_obj) return;			

		// The whole component is passed so camera_movement reads its settings; a camera_movement
		// instance must exist.
		StartCoroutine(camera_movement.s_instance.StartAnimation(this));	

		//START_TRIGGERS
		if (animation_linker)
		{
			StartCoroutine(animation_linker.CheckTriggersByAnimationCR(animation_obj.transform, true));
		}
		//END_TRIGGERS	
		
	}
}
public class EventCameraAnimationStop: MonoBehaviour
{
	public Transform end_position_trans;

	/// <summary>
	/// Hands the end transform to camera_movement.StopAnimation.
	/// </summary>
	public virtual void OnRunEvent() 
	{	
		if (!enabled) return;		
				
		camera_movement.s_instance.StopAnimation(end_position_trans);
	}
}
public class EventCameraPosition : MonoBehaviour
{
	public Vector3 camera_position = Vector3.zero;
	public Vector3 camera_rotation = Vector3.zero;
	public float fov;
	public float player_cam_offset_y;

	public float blend_time = 4.0f;
	public bool reset_z_pos;

	public bool move_along_camera_dir;
	
	public virtual void OnRunEvent() 
	{	
		if (!enabled) return;		
				
		// Fields are forwarded in this order to the camera's position blend.
		camera_movement.s_instance.StartPositionLerp(camera_position, camera_rotation, 
        fov,player_cam_offset_y, blend_time, reset_z_pos, move_along_camera_dir);
	}
}
public class EventCameraPositionRestore: MonoBehaviour
{
	public float blend_time = 4.0f;
	public float position_z;

	public virtual void OnRunEvent() 
	{	
		if (!enabled) return;		

		// Starts the camera's blend back to its stored position, over blend_time with position_z.
		camera_movement.s_instance.StartPositionRestoreLerp(blend_time, position_z);
	}
}
public class EventCameraSpeed: MonoBehaviour
{
	public float camera_speed;

	/// <summary>
	/// Static, so every instance shares one ramp length, in world units of z travel.
	/// </summary>
	static public float s_camera_speed_lerp_len = 10.0f;
	
	public virtual void OnRunEvent() 
	{	
		if (!enabled) return;			
		print("SET_CAMERA_SPEED" +""+ camera_speed.ToString());

		StartCoroutine(SetCameraSpeed(camera_speed));
	}

		
	/// <summary>
	/// Ramps the camera speed over the next s_camera_speed_lerp_len units of z travel. Start is
	/// floored at 0.25 and end at 1 so the camera keeps moving and the loop can end. For example,
	/// from 2 to 6 the speed is 4 after 5 units.
	/// </summary>
	public virtual IEnumerator SetCameraSpeed(float new_speed)
	{
		float start_speed = Mathf.Max(0.25f, camera_movement.s_speed);
		float end_speed = Mathf.Max(1, new_speed);

		float start_pos_z = camera_movement.s_camera_pos.z;

		while (camera_movement.s_camera_pos.z - start_pos_z < s_camera_speed_lerp_len)
		{
			camera_movement.s_speed = Mathf.Lerp(start_speed, end_speed, (camera_movement.s_camera_pos.z - start_pos_z) / s_camera_speed_lerp_len);
			yield return null;
		}

		// The raw target is assigned here, so a target below 1 drops from about 1 to that value at
		// the end of the ramp.
		camera_movement.s_speed = new_speed;

		print("CAMERA_SPEED: " + camera_movement.s_speed.ToString());
	}

}
public class EventCameraSpeedRestore: MonoBehaviour
{
	/// <summary>
	/// Independent of EventCameraSpeed's length; changing one does not affect the other.
	/// </summary>
	static public float s_camera_speed_lerp_len = 10.0f;

	public bool resync_music;
	public virtual void OnRunEvent() 
	{	
		if (!enabled) return;
		print("RESTORE_CAMERA_SPEED" + "" + camera_movement.s_default_speed.ToString());
		// Same ramp as EventCameraSpeed, aimed at camera_movement.s_default_speed.
		StartCoroutine(SetCameraSpeed(camera_movement.s_default_speed));
	}
	
	public virtual IEnumerator SetCameraSpeed(float new_speed)
	{
	    float start_speed = Mathf.Max(0.25f,camera_movement.s_speed);
	    float end_speed = Mathf.Max(1,new_speed);

		float start_pos_z = camera_movement.s_camera_pos.z;


		while (camera_movement.s_camera_pos.z - start_pos_z < s_camera_speed_lerp_len)
		{
			camera_movement.s_speed = Mathf.Lerp(start_speed,end_speed,(camera_movement.s_camera_pos.z - start_pos_z)/s_camera_speed_lerp_len);
			yield return null;
		}


		camera_movement.s_speed = new_speed;

		// Music is resynced only after the speed has settled.
		if (resync_music) player_controller.s_instance.ResyncMusicWithFade(false);

		print("CAMERA_SPEED: " + camera_movement.s_speed.ToString());


	}
	
}
public class EventCameraSpline : MonoBehaviour
{
	public float player_cam_offset_y;

	public SplineControllerEx spline_contr_ex;
	public bool spline_main_camera;


	public Spline spline_parent;
	public AnimationClip anim_clip;	


	public bool spline_end_to_default = false;

	public TriggerAnimationLinker animation_linker;

	

	public virtual void OnRunEvent() 
	{	
		if (!enabled) return;	
		
		if (spline_main_camera)			
			spline_contr_ex = (SplineControllerEx) camera_movement.s_instance.gameObject.GetComponent(typeof(SplineControllerEx)) as SplineControllerEx;

		if (spline_contr_ex)
		{
			// A spline parent wins over an animation clip; only one of them is started.
			if (spline_parent)
			{
				player_controller.s_instance.ResetPlaneRotation();
				spline_contr_ex.StartSplineEx(spline_parent, Vector3.zero, 0.0f);
			}
			else if (anim_clip)
			{
				spline_contr_ex.StartAnimation();
				// The clip is always stored as "anim_1", so a later event's clip replaces the
				// earlier one.
				if (spline_contr_ex.gameObject.animation.GetClipCount()!=0)
					spline_contr_ex.gameObject.animation.RemoveClip("anim_1");
				spline_contr_ex.gameObject.animation.AddClip(anim_clip,"anim_1");
				spline_contr_ex.gameObject.animation.Play("anim_1");
			}
		}

		// This only ever sets the flag, never clears it.
		if (spline_end_to_default)
			camera_movement.s_spline_end_to_default = true;

		// Zero leaves the player camera offset target unchanged.
		if (player_cam_offset_y != 0)
		{
			player_controller.s_lerp_end_player_cam_offset_y = player_cam_offset_y;
		}

	}		
}
public class EventDeactivate: EventBase
{
	public GameObject[] deactivate_objects;

	public virtual void OnRunEvent() 
	{	
		if (!enabled) return;			

		for (int i=0; i< deactivate_objects.Length; i++)
		{
			// Null entries are skipped; the array itself must not be null.
			if(deactivate_objects[i])deactivate_objects[i].SetActive(false);
		}

	}

}
public class EventDeactivateDelayed: EventBase
{
	public DeactivateObjectInfo[] deactivate_objects;

	[System.Serializable]
	public class DeactivateObjectInfo
	{
		public GameObject game_object;
		public float delay;
	}     

	public virtual void OnRunEvent() 
	{	
		if (!enabled) return;			

		if (deactivate_objects.Length > 0)
		{
			StartCoroutine(DeactivateObjectsDelayed());
		}
	}

	public virtual IEnumerator DeactivateObjectsDelayed()
	{
		int deactivate_objects_count = deactivate_objects.Length;
		float delay_value;

		for (int i = 0; i <  deactivate_objects_count; i++)
		{
			// Delays count from the run: 1, 3, 3 waits 1, then 2, then 0, so the last two go in
			// the same frame. A smaller delay after a larger one waits nothing.
			delay_value = deactivate_objects[i].delay - ((i == 0) ? 0 : deactivate_objects[i-1].delay);

			if (delay_value > 0)
			{
				yield return new WaitForSeconds(delay_value);
			}
			
			if (deactivate_objects[i].game_object) 
				deactivate_objects[i].game_object.SetActive(false);
		}
	}

}
public class EventFog: MonoBehaviour
{
	public float fog_intensity = 1.0f;

	public virtual void Main () {}

}
public class EventMessage: EventBase
{
	public GameObject send_to_object;
	public string message_string;
	public GameObject message_param;

	public bool send_to_parent;
	public bool send_to_root;
	public bool send_self_as_param;

	public virtual void OnRunEvent() 
	{	
		if (!enabled) return;
				

		// An empty string sends nothing; a null one throws on Length.
		if (message_string.Length!=0)
		{
			// This overwrites message_param, so later runs keep sending this object.
			if (send_self_as_param)
				message_param = gameObject;

			// Each target is tried independently, so overlapping targets (a parent that is also
			// the root) receive the message more than once.
			if (send_to_parent && transform.parent)
				transform.parent.gameObject.SendMessage( message_string, message_param, SendMessageOptions.DontRequireReceiver);

			if (send_to_root)
				transform.root.gameObject.SendMessage( message_string, message_param, SendMessageOptions.DontRequireReceiver);

			if (send_to_object)
				send_to_object.SendMessage(message_string, message_param, SendMessageOptions.DontRequireReceiver);
		}

	}
}
public class EventMessageList : EventBase
{
	public EventMessageInfo[] messages_list;

	[System.Serializable]
	public class EventMessageInfo
	{
		public GameObject send_to_object;
		public string message_string;
		public GameObject message_param;
		public float delay;

		public virtual void SendMessageMy()
		{
			if (message_string.Length != 0)
			{
				if (send_to_object)
				send_to_object.SendMessage(message_string, message_param, SendMessageOptions.DontRequireReceiver);
			}
		}
	}     
	
	/// <summary>
	/// Once set, it stays true for later runs of this component.
	/// </summary>
	private bool m_is_delayed;

	public virtual void OnRunEvent() 
	{	
		if (!enabled) return;			

		int messages_count = messages_list.Length;
		for (int i=0; i< messages_count; i++)
		{
			// Any nonzero delay, even a negative one, sends the whole list through the coroutine.
			if (messages_list[i].delay != 0)
			{
				m_is_delayed = true;
				break;
			}
		}

		if (m_is_delayed)
		{
			StartCoroutine(SendMessageToObjectsDelayed());
		}
		else
		{	
			for (int i=0; i< messages_count; i++)
			{
				messages_list[i].SendMessageMy();
			}
		}

	}

	public virtual IEnumerator SendMessageToObjectsDelayed()
	{
		int messages_count = messages_list.Length;
		float delay_value;


		for (int i=0; i< messages_count; i++)
		{
			// Same gap scheme as EventDeactivateDelayed: each entry waits only for the difference
			// from the previous entry's delay.
			delay_value = messages_list[i].delay - ((i == 0) ? 0 : messages_list[i-1].delay);

			if (delay_value > 0)
			{
				yield return new WaitForSeconds(delay_value);
			}

			messages_list[i].SendMessageMy();
		}

	}

}
public class EventMissionStart: EventBase
{
	

	/// <summary>
	/// Beyond the enabled check this handler does nothing.
	/// </summary>
	public virtual void OnRunEvent() 
	{	
		if (!enabled) 
		{
			return;
		}

	}
}
