/*
 * Activates each listed object in turn from a coroutine that OnRunEvent starts, waiting between
 * entries so each object appears at its own delay after the event.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class EventActivateDelayed : EventBase
{
	[Serializable]
	public class ActivateObjectInfo
	{
		public GameObject game_object;

		public float delay;
	}

	public ActivateObjectInfo[] activate_objects;

	public override void OnRunEvent()
	{
		if (!base.enabled)
		{
			return;
		}
		// An empty list starts no coroutine.
		if (activate_objects.Length != 0)
		{
			StartCoroutine(ActivateObjectsDelayed());
		}
	}

	public virtual IEnumerator ActivateObjectsDelayed()
	{
		int list_len = activate_objects.Length;
		int cur_object_ix = 0;
		while (cur_object_ix < list_len)
		{
			// Delays are measured from the event, so entries must ascend. Delays 1, 1, 3 wait 1,
			// 0, then 2 seconds.
			float dt = activate_objects[cur_object_ix].delay - ((cur_object_ix != 0) ? activate_objects[cur_object_ix - 1].delay : 0f);
			// A zero or negative gap skips the yield, so that entry activates in the same frame as
			// the previous one.
			if (!(dt <= 0f))
			{
				yield return new WaitForSeconds(dt);
			}
			// A null entry is skipped, but its delay still counts toward the next gap.
			if (activate_objects[cur_object_ix].game_object)
			{
				activate_objects[cur_object_ix].game_object.SetActive(true);
			}
			cur_object_ix++;
		}
	}
}
