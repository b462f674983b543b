/*
 * Fires its object's run events when the chosen message arrives. Each entry point checks that it
 * matches trigger_message and the game mode, then RunEvents spends the count and sends OnRunEvent
 * to the object's components. OnTriggerEnable and OnTriggerDisable gate firing apart from the
 * component's enabled flag.
 */
using System;
using UnityEngine;

[Serializable]
public class Trigger : MonoBehaviour
{
	/// <summary>
	/// Remaining firings: -1 means unlimited and 0 means spent.
	/// </summary>
	public int trigger_count;
	/// <summary>
	/// When set, the events fire only once the count reaches zero, so a count of 3 fires on the
	/// third call.
	/// </summary>
	public bool trigger_after_count;
	public TriggerMessage trigger_message;
	public bool arcade;
	public bool survival;
	protected bool m_triggered;
	protected bool m_script_enabled;

	public Trigger()
	{
		trigger_count = 1;
		trigger_message = TriggerMessage.TM_OnTriggerEnterMy;
		arcade = true;
		m_script_enabled = true;
	}

	public virtual void Awake()
	{
		// Only spawned-destroyed triggers register themselves, with an attack_spline on the same
		// object if there is one.
		if (trigger_message != TriggerMessage.TM_OnSpawnedDestroyed)
			return;
		attack_spline attack_spline = GetComponent(typeof (attack_spline)) as attack_spline;
		if (!attack_spline)
			return;
		attack_spline.SetOnSpawnedDestroyedTrigger(this);
	}

	public virtual void OnTriggerEnterMy()
	{
		if (trigger_message != TriggerMessage.TM_OnTriggerEnterMy || !IsValidForGameMode())
			return;
		RunEvents();
	}

	public virtual void OnDestroyMy()
	{
		if (trigger_message != TriggerMessage.TM_OnDestroyMy || !IsValidForGameMode())
			return;
		RunEvents();
	}

	public virtual void OnPathDestroy()
	{
		if (trigger_message != TriggerMessage.TM_OnPathDestroy || !IsValidForGameMode())
			return;
		RunEvents();
	}

	public virtual void OnSpawn()
	{
		if (trigger_message != TriggerMessage.TM_OnSpawn || !IsValidForGameMode())
			return;
		RunEvents();
	}

	public virtual bool IsValidForGameMode()
	{
		bool valid;
		// Mode 1 needs survival set and mode 0 needs arcade set; any other mode value is always
		// valid.
		if (globals.s_game_mode == 1 && !survival)
			valid = false;
		else if (globals.s_game_mode == 0 && !arcade)
			valid = false;
		else
			valid = true;
		return valid;
	}

	public virtual bool RunEvents()
	{
		bool sent;
		if (!enabled || !m_script_enabled)
			sent = false;
		else if (trigger_count == 0)
			sent = false;
		else
		{
			// The count is spent even when trigger_after_count holds the events back.
			if (trigger_count != -1)
				--trigger_count;
			if (trigger_after_count && trigger_count > 0)
				sent = false;
			else
			{
				m_triggered = true;
				SendMessage("OnRunEvent", null, SendMessageOptions.DontRequireReceiver);
				sent = true;
			}
		}
		return sent;
	}

	public virtual void OnEnable()
	{
		if (trigger_message != TriggerMessage.TM_OnEnable || !IsValidForGameMode())
			return;
		RunEvents();
	}

	public virtual void OnRunTrigger()
	{
		if (trigger_message != TriggerMessage.TM_OnRunTrigger || !IsValidForGameMode())
			return;
		RunEvents();
	}

	public virtual void OnSpawnedDestroyed()
	{
		if (trigger_message != TriggerMessage.TM_OnSpawnedDestroyed || !IsValidForGameMode())
			return;
		RunEvents();
	}

	public virtual void OnTriggerEnable()
	{
		m_script_enabled = true;
	}

	public virtual void OnTriggerDisable()
	{
		m_script_enabled = false;
	}

	public virtual void Main()
	{
	}
}
