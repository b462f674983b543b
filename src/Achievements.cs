using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using VelvoNia.Objects;

/// <summary>
/// Single persistent owner of the goals: its child Achievement components are the per-mission
/// achievements, and the online events become AchievementEx children made from the event rows.
/// globals prepares the current mission's goals at each level start and checks them during play.
/// </summary>
[Serializable]
public class Achievements : MonoBehaviour
{
	[NonSerialized]
	public static Achievements s_instance;

	/// <summary>
	/// The event being played; its kills add to the event's progress.
	/// </summary>
	[NonSerialized]
	public static AchievementEx s_event_playing;

	[NonSerialized]
	public static Achievement[] s_mission_achievements;

	[NonSerialized]
	public static Achievement[] s_events_achievements;

	private List<Achievement> m_current_achievements = new List<Achievement>();
	private int m_event_kills_seen;

	/// <summary>
	/// The first instance survives scene loads; later copies destroy themselves.
	/// </summary>
	public virtual void Awake()
	{
		if (s_instance)
		{
			Destroy(gameObject);
			return;
		}
		s_instance = this;
		DontDestroyOnLoad(gameObject);
		List<Achievement> list = new List<Achievement>();
		foreach (Achievement achievement in gameObject.GetComponentsInChildren<Achievement>(true))
		{
			if (!(achievement is AchievementEx))
			{
				achievement.LoadState();
				list.Add(achievement);
			}
		}
		s_mission_achievements = list.ToArray();
		s_events_achievements = new Achievement[0];
	}

	/// <summary>
	/// The mission's goals in their child order; null when there are none.
	/// </summary>
	public static Achievement[] GetAchievementsForMission(MissionId _mission_id, int _mission_part, eDifficulty _difficulty, eGameMode _game_mode)
	{
		if (s_mission_achievements == null)
			return null;
		List<Achievement> list = new List<Achievement>();
		for (int i = 0; i < s_mission_achievements.Length; i++)
		{
			if (s_mission_achievements[i].IsForMission(_mission_id, _mission_part, _difficulty, _game_mode))
				list.Add(s_mission_achievements[i]);
		}
		return list.Count == 0 ? null : list.ToArray();
	}

	/// <summary>
	/// Goals still open for the goals page (which raise the score multiplier through their
	/// rewards): not done, and on an unlocked mission part or on no mission.
	/// </summary>
	public static Achievement[] GetScoreMpAchievements()
	{
		if (s_mission_achievements == null)
			return null;
		List<Achievement> list = new List<Achievement>();
		for (int i = 0; i < s_mission_achievements.Length; i++)
		{
			Achievement achievement = s_mission_achievements[i];
			if (!achievement.done && (achievement.mission_id == MissionId.NONE || Missions.IsMissionPartUnlocked(achievement.mission_id, achievement.mission_part, (int)achievement.mission_difficulty)))
				list.Add(achievement);
		}
		return list.ToArray();
	}

	public static void ClearAllAchievements()
	{
		if (s_mission_achievements == null)
			return;
		for (int i = 0; i < s_mission_achievements.Length; i++)
			s_mission_achievements[i].ClearState();
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// True while the event played is tied to one plane.
	/// </summary>
	public static bool EventAirplaneSpecific()
	{
		return s_event_playing != null && s_event_playing.airplane_type != PlayerPlaneType.PPT_NONE;
	}

	/// <summary>
	/// Called by globals at every level start: in a mission, the open goals of the mission part,
	/// difficulty and mode being played are the ones checked.
	/// </summary>
	public virtual void PrepareAchievementsForCurrentMission()
	{
		m_current_achievements.Clear();
		m_event_kills_seen = 0;
		if (Missions.IsMainMenuLoaded() || globals.s_tutorial)
			return;
		Achievement[] list = GetAchievementsForMission(Missions.s_mission_id, Missions.s_mission_part, globals.GetDifficultyModulo(), (eGameMode)globals.s_game_mode);
		if (list == null)
			return;
		for (int i = 0; i < list.Length; i++)
		{
			if (!list[i].done)
				m_current_achievements.Add(list[i]);
		}
	}

	/// <summary>
	/// Runs each frame of the mission (on globals, so it ends with the level): completes a goal
	/// once its count is reached and adds the event's new kills to the event played.
	/// </summary>
	public virtual IEnumerator CheckAchievementsInGame()
	{
		while (true)
		{
			for (int i = m_current_achievements.Count - 1; i >= 0; i--)
			{
				Achievement achievement = m_current_achievements[i];
				if (achievement.GetCurrentAchievementProgress() >= achievement.condition_cnt)
				{
					m_current_achievements.RemoveAt(i);
					achievement.CompleteAchievement(true);
				}
			}
			if (s_event_playing)
			{
				int kills = Stats.GetLevelStats().stats_killed[(int)s_event_playing.enemy_type].ToInt();
				if (kills < m_event_kills_seen)
					m_event_kills_seen = 0;
				s_event_playing.AddProgress(kills - m_event_kills_seen);
				m_event_kills_seen = kills;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Makes or refreshes one AchievementEx per event row the EventManager has loaded, keeping
	/// the objects of events already known; events no longer listed are dropped.
	/// </summary>
	public virtual void CreateEventsListFromDB()
	{
		List<EventDBO> rows = EventManager.Instance.EventsToShow;
		List<Achievement> list = new List<Achievement>();
		if (rows != null)
		{
			for (int i = 0; i < rows.Count; i++)
			{
				if (rows[i] == null || string.IsNullOrEmpty(rows[i].ID))
					continue;
				AchievementEx event_achievement = FindEvent(rows[i].ID);
				if (!event_achievement)
				{
					GameObject go = new GameObject("event_" + rows[i].ID);
					go.transform.parent = transform;
					event_achievement = go.AddComponent<AchievementEx>();
				}
				event_achievement.SetFromDB(rows[i]);
				list.Add(event_achievement);
			}
		}
		for (int i = 0; i < s_events_achievements.Length; i++)
		{
			if (!list.Contains(s_events_achievements[i]) && s_events_achievements[i] != s_event_playing)
				Destroy(s_events_achievements[i].gameObject);
		}
		s_events_achievements = list.ToArray();
	}

	private AchievementEx FindEvent(string _id)
	{
		for (int i = 0; i < s_events_achievements.Length; i++)
		{
			if (s_events_achievements[i] && s_events_achievements[i].GetIdentifier() == _id)
				return (AchievementEx)s_events_achievements[i];
		}
		return null;
	}
}
