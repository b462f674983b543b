/*
 * Activates every assigned GameObject when the event runs, skipping empty entries and doing
 * nothing while this component is disabled.
 */
using System;
using UnityEngine;

[Serializable]
public class EventActivate : EventBase
{
	public GameObject[] activate_objects;

	public override void OnRunEvent()
	{
		if (!base.enabled)
		{
			return;
		}
		for (int i = 0; i < activate_objects.Length; i++)
		{
			if (activate_objects[i])
			{
				activate_objects[i].SetActive(true);
			}
		}
	}
}
