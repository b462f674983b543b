// Stand-in for NGUI's UISlider: holds its value (0..1) and alpha; a changed value runs its
// onChange delegates, whether the player or a script changed it.
using System.Collections.Generic;
using UnityEngine;

public partial class UISlider : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public float alpha = 1f;
	private float m_value = 1f;

	public float value
	{
		get { return m_value; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (m_value == v)
				return;
			m_value = v;
			EventDelegate.Execute(onChange);
		}
	}
}
