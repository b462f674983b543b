using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using VelvoNia.Objects;

/// <summary>
/// An online event made from an event row: kills of enemy_type add up over every play of the
/// event between validFrom and validTo. rewards_list holds the goals (condition = kills), and
/// rewards_top_players the prizes by leaderboard place (condition = lowest place that wins).
/// Progress, participation and the claimed flag are saved under the event's identifier.
/// </summary>
[Serializable]
public class AchievementEx : Achievement
{
	public string short_name;
	public PlayerPlaneType airplane_type = PlayerPlaneType.PPT_NONE;
	public Reward[] rewards_top_players;
	public DateTime validFrom;
	public DateTime validTo;
	public bool isActive;

	private int m_progress;
	private int m_current_progress;
	private bool m_participating;
	private bool m_reward_claimed;
	private bool m_top_reward_claimed;

	public virtual void SetFromDB(EventDBO _event)
	{
		identifier = _event.ID;
		short_name = _event.Name;
		text_1 = _event.Description;
		mission_id = MissionId.NONE;
		game_mode = _event.survival ? eGameMode.GM_REAL_AIR : eGameMode.GM_ARCADE;
		enemy_type = ParseEnum(_event.Enemy, "", eEnemyType.NONE);
		airplane_type = ParseEnum(_event.Airplane, "PPT_", PlayerPlaneType.PPT_NONE);
		rewards_list = Reward.CreateRewardsFromString(_event.Goals);
		rewards_top_players = Reward.CreateRewardsFromString(_event.Prizes);
		validFrom = _event.ValidFrom;
		validTo = _event.ValidTo;
		isActive = _event.Active;
		LoadState();
		if (_event.Participate)
			m_participating = true;
	}

	/// <summary>
	/// Accepts the enum name with or without its prefix; anything else gives the default.
	/// </summary>
	private static T ParseEnum<T>(string _name, string _prefix, T _default)
	{
		if (string.IsNullOrEmpty(_name))
			return _default;
		if (Enum.IsDefined(typeof(T), _name))
			return (T)Enum.Parse(typeof(T), _name);
		if (Enum.IsDefined(typeof(T), _prefix + _name))
			return (T)Enum.Parse(typeof(T), _prefix + _name);
		return _default;
	}

	public override void SaveState()
	{
		string id = GetIdentifier();
		ObscuredPrefs.SetInt("event_progress_" + id, m_progress);
		ObscuredPrefs.SetInt("event_participating_" + id, m_participating ? 1 : 0);
		ObscuredPrefs.SetInt("event_reward_claimed_" + id, m_reward_claimed ? 1 : 0);
		ObscuredPrefs.SetInt("event_top_reward_claimed_" + id, m_top_reward_claimed ? 1 : 0);
		ObscuredPrefs.Save();
	}

	public override void LoadState()
	{
		string id = GetIdentifier();
		m_progress = ObscuredPrefs.GetInt("event_progress_" + id, 0);
		m_participating = ObscuredPrefs.GetInt("event_participating_" + id, 0) == 1;
		m_reward_claimed = ObscuredPrefs.GetInt("event_reward_claimed_" + id, 0) == 1;
		m_top_reward_claimed = ObscuredPrefs.GetInt("event_top_reward_claimed_" + id, 0) == 1;
	}

	public override void ClearState()
	{
		m_progress = 0;
		m_current_progress = 0;
		m_participating = false;
		m_reward_claimed = false;
		m_top_reward_claimed = false;
		SaveState();
	}

	public virtual void SetParticipating(bool _participating)
	{
		m_participating = _participating;
		SaveState();
	}

	public virtual bool GetParticipating()
	{
		return m_participating;
	}

	/// <summary>
	/// Starts a new play of the event: the kills of this play count from zero again.
	/// </summary>
	public virtual void ClearStats()
	{
		m_current_progress = 0;
	}

	/// <summary>
	/// Kills made while the event is played, in this play and in the event as a whole.
	/// </summary>
	public virtual void AddProgress(int _add)
	{
		if (_add <= 0)
			return;
		m_current_progress += _add;
		m_progress += _add;
		SaveState();
	}

	public override int GetCurrentAchievementProgress()
	{
		return m_current_progress;
	}

	public override int GetAchievementProgress()
	{
		return m_progress;
	}

	public virtual bool HasClaimedReward()
	{
		return m_reward_claimed || m_top_reward_claimed;
	}

	/// <summary>
	/// Goal rewards are claimed once, after the event has ended, for the goals reached.
	/// </summary>
	public virtual bool CanClaimReward()
	{
		if (m_reward_claimed || isActive || rewards_list == null)
			return false;
		for (int i = 0; i < rewards_list.Length; i++)
		{
			if (m_progress >= rewards_list[i].condition)
				return true;
		}
		return false;
	}

	public virtual void ClaimReward()
	{
		if (!CanClaimReward())
			return;
		m_reward_claimed = true;
		SaveState();
		for (int i = 0; i < rewards_list.Length; i++)
		{
			if (m_progress >= rewards_list[i].condition)
				rewards_list[i].ClaimReward();
		}
	}

	/// <summary>
	/// The first prize whose condition is at or below the player's place, tiers ordered from the
	/// best place down (as GetRankCR highlights them).
	/// </summary>
	public virtual Reward GetTopPlayersReward(int _position)
	{
		if (rewards_top_players == null || _position < 1)
			return null;
		for (int i = 0; i < rewards_top_players.Length; i++)
		{
			if (_position <= rewards_top_players[i].condition)
				return rewards_top_players[i];
		}
		return null;
	}

	public virtual bool CanClaimTopPlayersReward(int _position)
	{
		return !isActive && !m_top_reward_claimed && GetTopPlayersReward(_position) != null;
	}

	public virtual void ClaimTopPlayersReward(int _position)
	{
		if (!CanClaimTopPlayersReward(_position))
			return;
		m_top_reward_claimed = true;
		SaveState();
		GetTopPlayersReward(_position).ClaimReward();
	}
}
