/*
 * Starts or stops the tail gunner through its controller coroutine, with an optional screen fade;
 * a stop is only sent while the controller's object is active.
 */
using System;
using UnityEngine;

[Serializable]
public class EventTailGunner : EventBase
{
	public TailGunnerAction action;
	public bool screen_fade;

	public EventTailGunner()
	{
		action = TailGunnerAction.TG_START;
		screen_fade = true;
	}

	public virtual void OnRunEvent()
	{
		if (!enabled)
			return;
		if (TailGunnerController.s_instance && (action != TailGunnerAction.TG_STOP || TailGunnerController.s_instance.gameObject.active))
			StartCoroutine_Auto(TailGunnerController.s_instance.TailGunnerActivate(action == TailGunnerAction.TG_START, screen_fade));
	}
}
