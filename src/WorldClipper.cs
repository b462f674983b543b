/*
 * Shows and hides level objects as the camera moves along z. A renderer_list_check_in entry is
 * shown once its m_min_z comes within clip_far ahead of the camera. A renderer_list_check_out
 * entry is hidden once its m_max_z falls behind camera z plus clip_near. One cursor walks each
 * list forward, so the lists must be sorted by ascending m_min_z and m_max_z respectively.
 * OnPlayerInitialized sets the starting state, Update advances at most one entry per list each
 * frame, and a paused debug mode steps the cursors back when the camera moves backward.
 * SetObjectVisible acts on the static obj_renderer, so callers must assign it first.
 */
using System;
using UnityEngine;

[Serializable]
public class MyRendererInfo
{
	public GameObject m_object;

	public float m_min_z;

	public float m_max_z;
}

[Serializable]
public class WorldClipper : MonoBehaviour
{
	[NonSerialized]
	public static MyRendererInfo obj_renderer;

	[NonSerialized]
	public static float cam_pos_z;

	[NonSerialized]
	public static WorldClipper s_instance;

	public float clip_far;

	public float clip_near;

	public MyRendererInfo[] renderer_list_check_in;

	public MyRendererInfo[] renderer_list_check_out;

	private int m_check_in_ix;

	private int m_check_out_ix;

	private float m_prev_cam_pos_z;

	public WorldClipper()
	{
		clip_far = 350f;
	}

	public virtual void Awake()
	{
		s_instance = this;
		// Replaces the constructor's 350 with 0, plus 80 when PlatformUtils reports landscape.
		clip_far = 0f;
		if (PlatformUtils.IsLandscape())
		{
			clip_far += 80f;
		}
	}

	public virtual void OnPlayerInitialized()
	{
		m_check_in_ix = 0;
		m_check_out_ix = 0;
		// Hides every check-in object first, so only the entries within range end up shown.
		for (; m_check_in_ix < renderer_list_check_in.Length; SetObjectVisible(false), m_check_in_ix++)
		{
			obj_renderer = renderer_list_check_in[m_check_in_ix];
		}
		m_check_in_ix = 0;
		m_check_out_ix = 0;
		cam_pos_z = camera_movement.s_camera_transform.position.z;
		m_prev_cam_pos_z = cam_pos_z;
		// For example, with the camera at z 100 and clip_far 80, entries with m_min_z below 180
		// are shown and the cursor stops at the first one beyond that.
		for (; m_check_in_ix < renderer_list_check_in.Length && renderer_list_check_in[m_check_in_ix].m_min_z < cam_pos_z + clip_far; SetObjectVisible(true), m_check_in_ix++)
		{
			obj_renderer = renderer_list_check_in[m_check_in_ix];
		}
		for (; m_check_out_ix < renderer_list_check_out.Length && renderer_list_check_out[m_check_out_ix].m_max_z < cam_pos_z + clip_near; SetObjectVisible(false), m_check_out_ix++)
		{
			obj_renderer = renderer_list_check_out[m_check_out_ix];
		}
	}

	public virtual void SetObjectVisible(bool _visible)
	{
		if (!obj_renderer.m_object)
		{
			return;
		}
		// Layer 18 toggles the parent's whole subtree, or the object itself when it has no parent.
		if (obj_renderer.m_object.layer == 18)
		{
			Transform transform = obj_renderer.m_object.transform;
			if (transform.parent)
			{
				transform = transform.parent;
			}
			transform.gameObject.SetActiveRecursively(_visible);
		}
		else if (obj_renderer.m_object.layer == 22)
		{
			// Showing activates only the parent, while hiding deactivates the parent's whole
			// subtree.
			if (_visible)
			{
				obj_renderer.m_object.transform.parent.gameObject.active = true;
			}
			else
			{
				obj_renderer.m_object.transform.parent.gameObject.SetActiveRecursively(false);
			}
		}
		else
		{
			obj_renderer.m_object.active = _visible;
		}
	}

	public virtual void Update()
	{
		cam_pos_z = camera_movement.s_camera_pos.z;
		if (globals.s_debug && player_controller.s_paused)
		{
			cam_pos_z = camera_movement.s_camera_transform.position.z;
			// Runs only when the camera has moved back more than 2 units since the last frame.
			// Each cursor then steps back, undoing entries until one is in range or index 0 is
			// reached.
			if (!(m_prev_cam_pos_z <= cam_pos_z + 2f))
			{
				while (m_check_in_ix < renderer_list_check_in.Length && (m_check_in_ix >= 0 && renderer_list_check_in[m_check_in_ix].m_min_z > cam_pos_z + clip_far))
				{
					obj_renderer = renderer_list_check_in[m_check_in_ix];
					SetObjectVisible(false);
					if (m_check_in_ix == 0)
					{
						break;
					}
					m_check_in_ix--;
				}
				while (m_check_out_ix < renderer_list_check_out.Length && (m_check_out_ix >= 0 && renderer_list_check_out[m_check_out_ix].m_max_z > cam_pos_z + clip_near))
				{
					obj_renderer = renderer_list_check_out[m_check_out_ix];
					SetObjectVisible(true);
					if (m_check_out_ix == 0)
					{
						break;
					}
					m_check_out_ix--;
				}
				m_prev_cam_pos_z = cam_pos_z;
				return;
			}
		}
		m_prev_cam_pos_z = cam_pos_z;
		// Handles at most one entry per list each frame, so a large forward jump is caught up over
		// several frames.
		if (m_check_in_ix < renderer_list_check_in.Length && !(renderer_list_check_in[m_check_in_ix].m_min_z >= cam_pos_z + clip_far))
		{
			obj_renderer = renderer_list_check_in[m_check_in_ix];
			SetObjectVisible(true);
			m_check_in_ix++;
		}
		// A 2-unit margin applies here. With the camera at 100 and clip_near 0, entries with
		// m_max_z below 98 are hidden.
		if (m_check_out_ix < renderer_list_check_out.Length && !(renderer_list_check_out[m_check_out_ix].m_max_z >= cam_pos_z + clip_near - 2f))
		{
			obj_renderer = renderer_list_check_out[m_check_out_ix];
			SetObjectVisible(false);
			m_check_out_ix++;
		}
	}

	public virtual void Main()
	{
	}
}
