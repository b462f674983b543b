/*
 * Forwards a run event to the parent, the root and a chosen object, in that order, for whichever
 * of them are selected.
 */
using System;
using UnityEngine;

[Serializable]
public class EventRun : EventBase
{
	public GameObject send_to_object;
	public bool send_to_parent;
	public bool send_to_root;

	public EventRun()
	{
	}

	public virtual void OnRunEvent()
	{
		if (!enabled)
			return;
		if (send_to_parent && transform.parent)
			SendOnRunEventMessage(transform.parent.gameObject);
		if (send_to_root)
			SendOnRunEventMessage(transform.root.gameObject);
		if (send_to_object)
			SendOnRunEventMessage(send_to_object);
	}

	public virtual void SendOnRunEventMessage(GameObject _send_to_object)
	{
		// Skips its own object; a Trigger there fires through OnRunTrigger, otherwise OnRunEvent
		// goes to the object's components.
		if (_send_to_object != gameObject)
		{
			Trigger trigger = _send_to_object.GetComponent(typeof(Trigger)) as Trigger;
			if (trigger)
				trigger.OnRunTrigger();
			else
				_send_to_object.SendMessage("OnRunEvent", null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
