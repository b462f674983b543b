// Stand-ins for NGUI's tweens: UITweener runs its factor from 0 to 1 (PlayForward) or back
// (PlayReverse) over duration seconds of real time, one step a frame, then runs its onFinished
// calls; TweenAlpha puts the value between from and to on the alpha of its object's widget;
// UIPlayTween.Play plays the tweens of its own object.
using System.Collections.Generic;
using UnityEngine;

public partial class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float tweenFactor;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	private float m_direction = 1f;

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	public void Play(bool forward)
	{
		m_direction = forward ? 1f : -1f;
		enabled = true;
	}

	protected virtual void Update()
	{
		float step = duration > 0f ? RealTime.deltaTime / duration : 1f;
		tweenFactor = Mathf.Clamp01(tweenFactor + step * m_direction);
		OnUpdate(tweenFactor);
		if (tweenFactor == (m_direction > 0f ? 1f : 0f))
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	protected virtual void OnUpdate(float factor) { }
}

public partial class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	private float m_value = 1f;

	public float value
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w ? w.alpha : m_value; }
		set { m_value = value; UIWidget w = GetComponent<UIWidget>(); if (w) w.alpha = value; }
	}

	protected override void OnUpdate(float factor) { value = Mathf.Lerp(from, to, factor); }
}

public partial class UIPlayTween : MonoBehaviour
{
	public void Play(bool forward)
	{
		foreach (UITweener tween in gameObject.GetComponents<UITweener>())
			tween.Play(forward);
	}
}
