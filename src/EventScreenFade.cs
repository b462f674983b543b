/*
 * Draws a full-screen black overlay. It blackens the screen over fade_out_len, holds for
 * fade_sustain, then clears over fade_in_len. The coroutine sets the intensity that OnGUI draws
 * each frame, and the component stays disabled until run.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class EventScreenFade : EventBase
{
	public GUISkin gui_skin;
	public float fade_out_len;
	public float fade_sustain;
	public float fade_in_len;
	private float m_black_intenstity;
	private bool m_activated_from_run_event;

	public EventScreenFade()
	{
		fade_out_len = 0.5f;
		fade_in_len = 0.5f;
	}

	public virtual void Awake()
	{
		// Disabled at load, so OnGUI draws nothing until OnRunEvent enables it.
		if (!m_activated_from_run_event)
			enabled = false;
	}

	public virtual IEnumerator OnRunEvent()
	{
		enabled = true;
		m_activated_from_run_event = true;
		gameObject.SetActive(true);
		float fade_timer = fade_out_len;
		while (fade_timer > 0)
		{
			fade_timer -= Time.deltaTime;
			m_black_intenstity = Mathf.SmoothStep(1f, 0f, Mathf.Clamp01(fade_timer / fade_out_len));
			yield return null;
		}
		m_black_intenstity = 1f;
		if (!(fade_sustain <= 0))
			yield return new WaitForSeconds(fade_sustain);
		else
			yield return null;
		fade_timer = fade_in_len;
		while (fade_timer > 0)
		{
			fade_timer -= Time.deltaTime;
			m_black_intenstity = Mathf.SmoothStep(0f, 1f, Mathf.Clamp01(fade_timer / fade_in_len));
			yield return null;
		}
		m_black_intenstity = 0.0f;
		yield return null;
		enabled = false;
	}

	public virtual void OnGUI()
	{
		GUI.skin = gui_skin;
		Rect rect = PlatformUtils.GuiRectFull();
		// Pushes the rectangle past every screen edge, by one pixel at the left and top and by two
		// at the right and bottom.
		rect.xMin = rect.xMin - 1;
		rect.yMin = rect.yMin - 1;
		rect.xMax = rect.xMax + 2;
		rect.yMax = rect.yMax + 2;
		GUIMy.BoxColored(rect, new Color(0f, 0f, 0f, m_black_intenstity));
	}
}
