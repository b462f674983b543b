/*
 * Runs a mission's ending. With survival mode and an active survival controller, it starts that
 * controller's win routine and stops. Otherwise it waits, spawns the boss bonus, waits again, logs
 * the result and reports an arcade victory.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using System.Collections;

[Serializable]
public class EventMissionVictory : EventBase
{
	public float bonus_delay;
	public Transform bonus_transform;
	public float victory_delay;

	public EventMissionVictory()
	{
		bonus_delay = 5f;
		victory_delay = 10f;
	}

	public virtual IEnumerator OnRunEvent()
	{
		if (enabled)
		{
			if (globals.IsSurvival() && GameplaySurvival.s_instance && GameplaySurvival.s_instance.gameObject.activeSelf)
			{
				StartCoroutine_Auto(GameplaySurvival.s_instance.OnLevelWin());
				yield break;
			}

			yield return new WaitForSeconds(bonus_delay);

			if (BonusManager.s_instance)
			{
				BonusManager.s_instance.SpawnBossBonus(!bonus_transform ? null : bonus_transform.gameObject);
			}

			// Both delays count from the event's start, so only the remainder is waited: the
			// defaults give 10 - 5 = 5 seconds, and a victory_delay shorter than bonus_delay waits
			// zero.
			yield return new WaitForSeconds(Mathf.Max(victory_delay - bonus_delay, 0));

			Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Victory ", Missions.s_mission_id.ToString()), "-"), Missions.s_mission_part.ToString()), " "), globals.GetDifficultyModulo().ToString()));

			if (gui_main_menu.s_initialized)
			{
				globals.GameFinished(GameFinishedReason.GFR_ARCADE_VICTORY);
			}
		}
	}
}
