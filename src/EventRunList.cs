/*
 * Runs a list of targets, firing a Trigger on each or sending it OnRunEvent. If any entry has a
 * nonzero delay, the whole list runs in a coroutine; otherwise all entries run at once.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class EventRunList : EventBase
{
	public EventRunInfo[] run_events_list;
	private bool m_is_delayed;

	public EventRunList()
	{
	}

	public virtual void OnRunEvent()
	{
		if (!enabled)
			return;
		int length = run_events_list.Length;
		for (int index = 0; index < length; ++index)
		{
			if (run_events_list[index].delay != 0)
			{
				m_is_delayed = true;
				break;
			}
		}
		if (m_is_delayed)
		{
			StartCoroutine_Auto(RunEventsOnObjectsDelayed());
		}
		else
		{
			for (int index = 0; index < length; ++index)
				run_events_list[index].SendMessageMy();
		}
	}

	public virtual IEnumerator RunEventsOnObjectsDelayed()
	{
		int length = run_events_list.Length;
		float delay_gap;
		for (int i = 0; i < length; ++i)
		{
			// Delays count from the start, so each wait is the gap to the previous entry: delays
			// 1, 3, 3 wait 1, 2 and 0 seconds, and a smaller delay than the previous one gives no
			// wait.
			delay_gap = run_events_list[i].delay - (i == 0 ? 0 : run_events_list[i - 1].delay);
			if (delay_gap > 0)
				yield return new WaitForSeconds(delay_gap);
			run_events_list[i].SendMessageMy();
		}
	}

	[Serializable]
	public class EventRunInfo
	{
		public GameObject send_to_object;
		public float delay;

		public EventRunInfo()
		{
		}

		public virtual void SendMessageMy()
		{
			if (!send_to_object)
				return;
			Trigger trigger = send_to_object.GetComponent(typeof(Trigger)) as Trigger;
			if (trigger)
				trigger.OnRunTrigger();
			else
				send_to_object.SendMessage("OnRunEvent", null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
