/*
 * Holds the player's persistent economy as static fields: coins, gems, event points, XP/rank,
 * energy and the score multiplier, with most of them in obscured anti-cheat types. It also keeps
 * per-instance weapon and ammo lists on a singleton component. Awake registers the singleton,
 * collects weapons from the root hierarchy and applies tuning values from the game data store.
 * Start then loads saved state, or sets up tutorial or max-upgrade loadouts. Currency changes go
 * through Add methods that clamp at zero, and most of them write straight to obscured prefs, while
 * rank gains drive energy and gem rewards and the score multiplier. A coroutine refills energy
 * from a wall-clock stamp kept in prefs.
 */
using UnityEngine;
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using VelvoNia.Objects;

[Serializable]
public class PlayerInventory : MonoBehaviour
{
	// singleton
	[NonSerialized]
	public static PlayerInventory s_instance;
	
	//----------------------------------
	// ANTI CHEATING WATCH OVER HERE:
	// COINS - USING ANTI CHEATS
	// GEMS - USING ANTI CHEATS
	[NonSerialized]
	private static ObscuredInt s_coins = 2000;
	[NonSerialized]
	private static ObscuredInt s_gems  = 20;
	[NonSerialized]
	private static ObscuredInt s_event_points  = 0;
	
	[NonSerialized]
	private static ObscuredFloat s_xp          = 1.0f;
	[NonSerialized]
	public static float s_xp_progress_calc_offset = -15.0f;
	[NonSerialized]
	public static float s_xp_progress_calc_mp     = 20.0f;
	[NonSerialized]
	public static int s_daily_reward_day = 0;
	 

	[NonSerialized]
	private static ObscuredFloat s_score_mp    = 1.0f;
	[NonSerialized]
	public static float s_score_mp_calc_mp     = 1.0f;
	[NonSerialized]
	public static float s_score_mp_calc_offset = 0.0f;
	[NonSerialized]
	public static float s_score_mp_max         = 100.0f;

    [NonSerialized]
    private static ObscuredInt s_max_energy = 20;
    [NonSerialized]
    private static float s_energy_step_minutes = 10f;
    [NonSerialized]
    public static float s_energy_wait_seconds = s_energy_step_minutes * 60f;
    [NonSerialized]
	private static ObscuredInt s_energy = s_max_energy;
	[NonSerialized]
	public static int s_rank_reward_max_energy_repeat         = 3;
	[NonSerialized]
	public static int s_rank_reward_max_energy_amount         = 1;
	[NonSerialized]
	public static int s_rank_reward_max_energy_special_repeat = 30;
	[NonSerialized]
	public static int s_rank_reward_max_energy_special_amount = 5;
	[NonSerialized]
	public static int s_rank_reward_gem_repeat                = 1;
	[NonSerialized]
	public static int s_rank_reward_gem_inc_after             = 10;

	[NonSerialized]
	public static int s_revive_price_start = 5;
	[NonSerialized]
	public static int s_revive_price_increment = 0;
	[NonSerialized]
	public static float s_revive_price_mp = 2;
	/// <summary>
	/// Reset to s_revive_price_start by OnGameStarted at the beginning of each game.
	/// </summary>
	[NonSerialized]
	public static ObscuredInt s_revive_price = 5;
	[NonSerialized]
	public static int s_game_start_coins = 0;

	// equipment
	public AmmoInfo[] ammo_info_list;
	/// <summary>
	/// Overwritten in Awake with every PlayerSpecialWeapon found under this object's root, so
	/// inspector assignments do not survive.
	/// </summary>
	public PlayerSpecialWeapon[] m_weapons_all;

	public static void ClearStaticData()
	{
		// Only the singleton reference is cleared; the static currency, XP and energy values keep
		// their current values.
		s_instance = null;
	}

	public void Awake()
	{
		s_instance = this;
		Reward.LoadState();
		m_weapons_all = transform.root.gameObject.GetComponentsInChildren<PlayerSpecialWeapon>();
		// Depends on m_weapons_all, so it must run after the weapon lookup above.
		UpdateFromGameData();
	}
	
	public void Start()
	{
		// Outside this case, such as in the tutorial or before the main menu has initialised, the
		// static defaults stay in effect instead of saved values.
		if (gui_main_menu.s_initialized && !globals.s_tutorial)
			LoadState();
		if (globals.s_max_weapons_upgrade)
		{
			SetMaxWeaponsUpgrade();
			SetMaxWeaponsAmmo();
		}
		if (globals.s_tutorial)
		{
			// In the tutorial, weapons are fully upgraded but every ammo count is emptied.
			SetMaxWeaponsUpgrade();
			if (ammo_info_list!=null)
			{
				for (var i = 0; i < ammo_info_list.Length; i++)
					ammo_info_list[i].ammo = 0;
			}
		}
	}

	public void UpdateFromGameData()
	{
		for (int i = 0; i < m_weapons_all.Length; i++)
		{
			if (m_weapons_all[i])
			{
				// Each weapon is matched to a game data item by the string form of its weapon type
				// and is left unchanged when no item exists.
				GameDataItem game_data_item = GameDataWrapper.GetItem(m_weapons_all[i].weapon_type.ToString());
				if (game_data_item != null)
					m_weapons_all[i].Deserialize(game_data_item);
			}
		}
		// Each tuning value passes its current value as the default, so keys missing from the game
		// data keep the compiled values.
		s_xp_progress_calc_offset = GameDataWrapper.DeserializeKey("s_xp_progress_calc_offset", s_xp_progress_calc_offset);
		s_xp_progress_calc_mp = GameDataWrapper.DeserializeKey("s_xp_progress_calc_mp", s_xp_progress_calc_mp);
		s_score_mp_calc_offset = GameDataWrapper.DeserializeKey("s_score_mp_calc_offset", s_score_mp_calc_offset);
		s_score_mp_calc_mp = GameDataWrapper.DeserializeKey("s_score_mp_calc_mp", s_score_mp_calc_mp);
		s_score_mp_max = GameDataWrapper.DeserializeKey("s_score_mp_max", s_score_mp_max);
		s_rank_reward_max_energy_repeat = GameDataWrapper.DeserializeKey("s_rank_reward_max_energy_repeat", s_rank_reward_max_energy_repeat);
		s_rank_reward_max_energy_amount = GameDataWrapper.DeserializeKey("s_rank_reward_max_energy_amount", s_rank_reward_max_energy_amount);
		s_rank_reward_max_energy_special_repeat = GameDataWrapper.DeserializeKey("s_rank_reward_max_energy_special_repeat", s_rank_reward_max_energy_special_repeat);
		s_rank_reward_max_energy_special_amount = GameDataWrapper.DeserializeKey("s_rank_reward_max_energy_special_amount", s_rank_reward_max_energy_special_amount);
		s_rank_reward_gem_repeat = GameDataWrapper.DeserializeKey("s_rank_reward_gem_repeat", s_rank_reward_gem_repeat);
		s_rank_reward_gem_inc_after = GameDataWrapper.DeserializeKey("s_rank_reward_gem_inc_after", s_rank_reward_gem_inc_after);
		s_energy_step_minutes = GameDataWrapper.DeserializeKey("s_energy_step_minutes", s_energy_step_minutes);
		s_revive_price_start = GameDataWrapper.DeserializeKey("s_revive_price_start", s_revive_price_start);
		s_revive_price_increment = GameDataWrapper.DeserializeKey("s_revive_price_increment", s_revive_price_increment);
		s_revive_price_mp = GameDataWrapper.DeserializeKey("s_revive_price_mp", s_revive_price_mp);
		// Recomputed last because the score tuning values just loaded change the multiplier for
		// the current rank.
		UpdateScoreMP();
	}

	/// <summary>
	/// Writes the counterpart of UpdateFromGameData under the "PlayerInventory" group; the key
	/// strings must match those read there for values to round-trip.
	/// </summary>
	public void UploadGameData()
	{
		for (int i = 0; i < m_weapons_all.Length; i++)
		{
			if (m_weapons_all[i])
				GameDataWrapper.SaveItem("PlayerInventory", m_weapons_all[i].Serialize());
		}
		GameDataWrapper.SaveItem("PlayerInventory", GameDataWrapper.CreateGameDataItem("s_xp_progress_calc_offset", s_xp_progress_calc_offset));
		GameDataWrapper.SaveItem("PlayerInventory", GameDataWrapper.CreateGameDataItem("s_xp_progress_calc_mp", s_xp_progress_calc_mp));
		GameDataWrapper.SaveItem("PlayerInventory", GameDataWrapper.CreateGameDataItem("s_score_mp_calc_offset", s_score_mp_calc_offset));
		GameDataWrapper.SaveItem("PlayerInventory", GameDataWrapper.CreateGameDataItem("s_score_mp_calc_mp", s_score_mp_calc_mp));
		GameDataWrapper.SaveItem("PlayerInventory", GameDataWrapper.CreateGameDataItem("s_score_mp_max", s_score_mp_max));
		GameDataWrapper.SaveItem("PlayerInventory", GameDataWrapper.CreateGameDataItem("s_rank_reward_max_energy_repeat", s_rank_reward_max_energy_repeat));
		GameDataWrapper.SaveItem("PlayerInventory", GameDataWrapper.CreateGameDataItem("s_rank_reward_max_energy_amount", s_rank_reward_max_energy_amount));
		GameDataWrapper.SaveItem("PlayerInventory", GameDataWrapper.CreateGameDataItem("s_rank_reward_max_energy_special_repeat", s_rank_reward_max_energy_special_repeat));
		GameDataWrapper.SaveItem("PlayerInventory", GameDataWrapper.CreateGameDataItem("s_rank_reward_max_energy_special_amount", s_rank_reward_max_energy_special_amount));
		GameDataWrapper.SaveItem("PlayerInventory", GameDataWrapper.CreateGameDataItem("s_rank_reward_gem_repeat", s_rank_reward_gem_repeat));
		GameDataWrapper.SaveItem("PlayerInventory", GameDataWrapper.CreateGameDataItem("s_rank_reward_gem_inc_after", s_rank_reward_gem_inc_after));
		GameDataWrapper.SaveItem("PlayerInventory", GameDataWrapper.CreateGameDataItem("s_energy_step_minutes", s_energy_step_minutes));
		GameDataWrapper.SaveItem("PlayerInventory", GameDataWrapper.CreateGameDataItem("s_revive_price_start", s_revive_price_start));
		GameDataWrapper.SaveItem("PlayerInventory", GameDataWrapper.CreateGameDataItem("s_revive_price_increment", s_revive_price_increment));
		GameDataWrapper.SaveItem("PlayerInventory", GameDataWrapper.CreateGameDataItem("s_revive_price_mp", s_revive_price_mp));
	}

	public void SetMaxWeaponsUpgrade()
	{
		for (var i = 0; i < m_weapons_all.Length; i++)
			m_weapons_all[i].upgrade = m_weapons_all[i].max_upgrade;
	}
	
	public void SetMaxWeaponsAmmo()
	{
		if (ammo_info_list!=null)
		{
			for (var i = 0; i < ammo_info_list.Length; i++)
				ammo_info_list[i].ammo = ammo_info_list[i].max_ammo;
		}
	}
	
	/// <summary>
	/// Persists weapons, ammo and coins; gems, event points, energy and max energy are saved by
	/// their own Add methods instead.
	/// </summary>
	public void SaveState()
	{
		for (var i = 0; i < m_weapons_all.Length; i++)
			m_weapons_all[i].SaveState();
		if (ammo_info_list!=null)
		{
			for (var i = 0; i < ammo_info_list.Length; i++)
				ammo_info_list[i].SaveState();
		}
		SaveCoins();
	}
	
	public void LoadState()
	{
		for (var i = 0; i < m_weapons_all.Length; i++)
			m_weapons_all[i].LoadState();
		if (ammo_info_list!=null)
		{
			for (var i = 0; i < ammo_info_list.Length; i++)
				ammo_info_list[i].LoadState();
		}
		LoadEnergy();
		LoadMaxEnergy();
		LoadXP();
		LoadCoins();
		LoadGems();
		LoadEventPoints();
		// Runs after LoadXP because the multiplier is derived from the loaded rank.
		UpdateScoreMP();
	}
	
	/// <summary>
	/// Deletes only the weapon, ammo, coin and gem keys; the XP, energy, max energy, event point
	/// and daily reward keys stay in prefs.
	/// </summary>
	public void ClearSavedState()
	{
		for (var i = 0; i < m_weapons_all.Length; i++)
			m_weapons_all[i].ClearSavedState();
		if (ammo_info_list!=null)
		{
			for (var i = 0; i < ammo_info_list.Length; i++)
				ammo_info_list[i].ClearSavedState();
		}
		ObscuredPrefs.DeleteKey("player_coins");
		ObscuredPrefs.DeleteKey("player_gems");
	}
	
	/// <summary>
	/// Returns the first weapon matching both the slot and the type, or null when the list is null
	/// or nothing matches.
	/// </summary>
	public PlayerSpecialWeapon GetWeapon(eSpecialWeaponType _weapon_type, eWeaponSlotType _slot_type)
	{
		if (m_weapons_all == null) 
			return null;
		for (int i = 0; i < m_weapons_all.Length; i++)
		{
			PlayerSpecialWeapon weapon = m_weapons_all[i];
			if (weapon && weapon.slot_type == _slot_type && weapon.weapon_type == _weapon_type)
				return weapon;
		}
		return null;
	}
	
	public void DeactivateAllWeapons()
	{
		if (m_weapons_all == null) 
			return;
		for (var i = 0; i < m_weapons_all.Length; i++)
		{
			if (m_weapons_all[i])
				m_weapons_all[i].DeactivateWeapon();
		}
	}
	
	/// <summary>
	/// Weapons of the excepted type stay active in every slot; all other non-null weapons are
	/// deactivated.
	/// </summary>
	public void DeactivateAllWeaponsExcept(eSpecialWeaponType _weapon_type_except)
	{
		if (m_weapons_all == null) 
			return;
		for (var i = 0; i < m_weapons_all.Length; i++)
		{
			if (m_weapons_all[i] && m_weapons_all[i].weapon_type != _weapon_type_except)
				m_weapons_all[i].DeactivateWeapon();
		}
	}
	
	public static void SaveCoins()
	{
		ObscuredPrefs.SetInt ("player_coins", (int)s_coins);
		ObscuredPrefs.Save();
	}
	public static void LoadCoins()
	{
		// A stored negative coin count loads as 0.
		s_coins = Mathf.Max(0, ObscuredPrefs.GetInt("player_coins", (int) s_coins));	
	}
	/// <summary>
	/// Changes coins in memory only; the value is lost unless SaveCoins or SaveState runs later. A
	/// spend larger than the balance floors at 0, e.g. 50 + (-80) gives 0.
	/// </summary>
	public static void AddCoinsInGame(int _add_coins)
	{
		s_coins = Mathf.Max(GetCoins() + _add_coins, 0);
	}
	public static void AddCoins(int _add_coins)
	{
		AddCoinsInGame (_add_coins);
		SaveCoins ();
	}
	public static int GetCoins()
	{
		return s_coins;
	}
	
	public static void LoadGems()
	{
		s_gems = ObscuredPrefs.GetInt ("player_gems", (int)s_gems);
	}
	public static void AddGems(int _add_gems)
	{
		s_gems = Mathf.Max(GetGems() + _add_gems, 0);
		ObscuredPrefs.SetInt ("player_gems", (int)s_gems);
		ObscuredPrefs.Save();
	}
	public static int GetGems()
	{
		return s_gems;
	}

	public static void LoadEventPoints()
	{
		s_event_points = ObscuredPrefs.GetInt ("player_event_points", (int)s_event_points);
	}
	public static void AddEventPoints(int _add_event_points)
	{
		s_event_points = Mathf.Max(GetEventPoints() + _add_event_points, 0);
		ObscuredPrefs.SetInt ("player_event_points", (int)s_event_points);
		ObscuredPrefs.Save();
	}
	public static int GetEventPoints()
	{
		return s_event_points;
	}
	

	
	public static void SaveXP()
	{
		ObscuredPrefs.SetFloat ("player_xp", (float)s_xp);
		ObscuredPrefs.Save();
	}
	public static void LoadXP()
	{
		s_xp = ObscuredPrefs.GetFloat ("player_xp", (float)s_xp);
	}
	public static void AddXPDirectly(float _add_xp)
	{
		// Adds raw rank units, skipping the per-rank XP scaling used by AddXP.
		s_xp = Mathf.Max(1f, (GetXP() + _add_xp));
	}
	/// <summary>
	/// Converts XP to rank progress one rank at a time, recursing while the gain crosses a rank.
	/// Example: xp 2.5 (rank 2) gives a per-rank cost of -15 + 40 = 25, so 0.5 * 25 = 12.5 is
	/// needed; adding 20 leaves 7.5 and sets xp to 3, then the rank 3 cost is 45, so xp becomes 3 +
	/// 7.5 / 45 ≈ 3.167.
	/// </summary>
	public static void AddXP(float _add_xp)
	{
		float xp_progress_calc_mp = s_xp_progress_calc_offset + s_xp_progress_calc_mp * GetRank();
		float sub_rank_xp_to_next = ((GetRank() + 1f) - GetXP()) * xp_progress_calc_mp;
		if (_add_xp > sub_rank_xp_to_next)
		{
			_add_xp -= sub_rank_xp_to_next;
			s_xp = (GetRank() + 1f);
			AddXP(_add_xp);
		}
		else
		{
			// The divisor is floored at 1, so a per-rank cost below 1 never shrinks to zero or
			// flips the sign of the gain.
			_add_xp /= Mathf.Max(1f, xp_progress_calc_mp);
			s_xp = Mathf.Max(1f, GetXP() + _add_xp);
		}
	}
	public static int GetRank()
	{
		// Truncates the fractional progress, e.g. xp 3.9 gives rank 3.
		return Mathf.FloorToInt(GetXP());
	}

	public static float GetXP()
	{
		return s_xp;
	}

	public static void SaveEnergy()
	{
		ObscuredPrefs.SetInt("player_energy", (int)s_energy);
		ObscuredPrefs.Save();

	}

	public static void LoadEnergy()
	{
		s_energy = ObscuredPrefs.GetInt("player_energy", (int)s_energy);
	}
	public static void LoadMaxEnergy()
	{
		s_max_energy = ObscuredPrefs.GetInt("player_max_energy", (int)s_max_energy);
	}

	public static int GetEnergy()
	{
		return s_energy;
	}

	public static void AddEnergy(int _energy_to_add)
	{
		// Spending from exactly full energy stamps the refill clock now, so regeneration is timed
		// from the first point spent.
		if (GetEnergy() == GetMaxEnergy() && (_energy_to_add < 0))
			SaveEnergyDateTime(DateTime.Now);
		// Any gain beyond the missing amount is discarded, and spending below zero stops at 0.
		s_energy = Mathf.Clamp(GetEnergy() + _energy_to_add, 0, GetMaxEnergy());
		SaveEnergy();
	}
	public static int GetMaxEnergy()
	{
		return s_max_energy;
	}
	public static void AddMaxEnergy(int _max_energy_to_add)
	{
		int new_max_energy = GetMaxEnergy() + _max_energy_to_add;
		// The current energy is not changed here, so raising the max leaves a gap that the
		// coroutine or AddRankRewards fills.
		s_max_energy = new_max_energy;
		ObscuredPrefs.SetInt ("player_max_energy", (int)s_max_energy);
		ObscuredPrefs.Save();
	}
	public static DateTime s_energy_last_save_date_time;
	public static void SaveEnergyDateTime(DateTime _date_time)
	{
		// Stored using the current culture's DateTime text form and parsed back with
		// DateTime.TryParse in UpdateEnergyByTimeCR.
		ObscuredPrefs.SetString("player_energy_date_time", _date_time.ToString());
		s_energy_last_save_date_time = _date_time;
		ObscuredPrefs.Save();
	}
	/// <summary>
	/// Runs without end, ticking once per second, and must be started as a coroutine by its caller.
	/// A stored stamp that cannot be parsed is replaced by the current time. Example with 10-minute
	/// steps: after 25 minutes, FloorToInt(2.5) adds 2 energy and re-stamps the clock; after 4
	/// minutes, no energy is added and the wait becomes (10 - 4) * 60 = 360 seconds.
	/// </summary>
	public IEnumerator UpdateEnergyByTimeCR()
	{
		DateTime date_time_now = DateTime.Now;
		string last_save_string = ObscuredPrefs.GetString("player_energy_date_time", date_time_now.ToString());
		s_energy_wait_seconds = s_energy_step_minutes * 60f;
		if (!DateTime.TryParse(last_save_string, out s_energy_last_save_date_time))
			s_energy_last_save_date_time = date_time_now;
		while (true)
		{
			date_time_now = DateTime.Now;
			if (GetEnergy() < GetMaxEnergy())
			{
				// When the clock reads earlier than the stamp, nothing is added and the previous
				// wait value is kept.
				if (date_time_now > s_energy_last_save_date_time)
				{
					TimeSpan time_span = date_time_now.Subtract(s_energy_last_save_date_time);
					float time_total_minutes = (float)time_span.TotalMinutes;
					if (time_total_minutes >= s_energy_step_minutes)
					{
						AddEnergy(Mathf.FloorToInt(time_total_minutes / s_energy_step_minutes));
						SaveEnergyDateTime(date_time_now);
					}
					s_energy_wait_seconds = (s_energy_step_minutes - (time_total_minutes % s_energy_step_minutes)) * 60f;
				}
			}
			else
				s_energy_wait_seconds = 0;
			// The menu display is refreshed on every tick, whether or not the energy changed.
			GuiMainMenu.UpdateGuiPlayerInfoStatic();
			yield return new WaitForSeconds(1f);
		}
	}


	public static int GetCurrency(CurrencyType _currency_type)
	{
		switch (_currency_type)
		{
		case CurrencyType.CT_COINS:
			return GetCoins();
		case CurrencyType.CT_GEMS:
			return GetGems();
		case CurrencyType.CT_EVENT_POINTS:
			return GetEventPoints();
		case CurrencyType.CT_ENERGY:
			return GetEnergy();
		}
		// Currency types not listed read as 0, and AddCurrency ignores them.
		return 0;
	}

	public static void AddCurrency(CurrencyType _currency_type, int _add_currency)
	{
		switch (_currency_type)
		{
		case CurrencyType.CT_COINS:
			AddCoins(_add_currency);
			break;
		case CurrencyType.CT_GEMS:
			AddGems(_add_currency);
			break;
		case CurrencyType.CT_EVENT_POINTS:
			AddEventPoints(_add_currency);
			break;
		case CurrencyType.CT_ENERGY:
			AddEnergy(_add_currency);
			break;
		}
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// Grants the rewards for every rank passed since _last_rank, e.g. 2 to 5 covers ranks 3, 4 and
	/// 5. It then refills energy to the possibly raised max, since AddEnergy clamps the full max
	/// amount, and refreshes the score multiplier.
	/// </summary>
	public static void AddRankRewards(int _last_rank)
	{
		for (int rank = _last_rank+1; rank <= GetRank(); rank++)
		{
			int max_energy_reward = GetRankRewardMaxEnergy(rank);
			if (max_energy_reward != 0)
				AddMaxEnergy(max_energy_reward);
			int gem_reward = GetRankRewardGem(rank);
			if (gem_reward != 0)
				AddGems(gem_reward);
		}
		AddEnergy(GetMaxEnergy());
		ObscuredPrefs.Save();
		UpdateScoreMP();
	}
	public static int GetRankRewardGem(int _rank)
	{
		if ((_rank % s_rank_reward_gem_repeat) == 0)
			return 1+Mathf.Max(0, s_rank_reward_gem_inc_after == 0 ? 0 : ((_rank-1) / s_rank_reward_gem_inc_after));
		return 0;
	}
	
	public static int GetRankRewardMaxEnergy(int _rank)
	{
		// The special repeat is checked first, so rank 30 gives 5 rather than 1 or 6, rank 3 gives
		// 1, and rank 4 gives 0.
		if ((_rank % s_rank_reward_max_energy_special_repeat) == 0)
			return s_rank_reward_max_energy_special_amount;
		if((_rank % s_rank_reward_max_energy_repeat) == 0)
			return s_rank_reward_max_energy_amount;
		return 0;
	}

	public static float CalcScoreMPFromRank(int _rank)
	{
		// With the defaults, rank 7 gives 7, rank 0 is lifted to 1 and rank 150 is capped at 100.
		return Mathf.Clamp(s_score_mp_calc_offset + _rank*s_score_mp_calc_mp, 1f, s_score_mp_max);
	}

	public static void UpdateScoreMP()
	{
		s_score_mp = CalcScoreMPFromRank(GetRank());
	}

	public static float GetScoreMP()
	{
		return s_score_mp;
	}

	// ammo
	public int GetAmmo(eSpecialWeaponType _weapon_type)
	{
		// Returns the first entry matching the weapon type; a missing entry and an empty one both
		// give 0.
		if (ammo_info_list != null)
		{
			for (var i = 0; i < ammo_info_list.Length; i++)
			{
				if (ammo_info_list[i].weapon_type == _weapon_type)
					return ammo_info_list[i].ammo;
			}
		}
		return 0;
	}

	public int GetMaxAmmo(eSpecialWeaponType _weapon_type)
	{
		if (ammo_info_list != null)
		{
			for (var i = 0; i < ammo_info_list.Length; i++)
			{
				if (ammo_info_list[i].weapon_type == _weapon_type)
					return ammo_info_list[i].max_ammo;
			}
		}
		return 0;
	}

	public void AddAmmo(eSpecialWeaponType _weapon_type, int _add_ammo)
	{
		if (ammo_info_list != null)
		{
			for (var i = 0; i < ammo_info_list.Length; i++)
			{
				if (ammo_info_list[i].weapon_type == _weapon_type)
				{
					// Only the first matching entry changes, and the result stays within 0 to
					// max_ammo.
					ammo_info_list[i].ammo = Mathf.Clamp(ammo_info_list[i].ammo + _add_ammo, 0, ammo_info_list[i].max_ammo);
					break;
				}
			}
		}
	}

	public void SetAmmo(eSpecialWeaponType _weapon_type, int _ammo)
	{
		if (ammo_info_list != null)
		{
			for (var i = 0; i < ammo_info_list.Length; i++)
			{
				if (ammo_info_list[i].weapon_type == _weapon_type)
				{
					ammo_info_list[i].ammo = Mathf.Clamp(_ammo, 0, ammo_info_list[i].max_ammo);
					break;
				}
			}
		}
	}

	public static void SaveDailyRewardDay(int _day_of_year)
	{
		// Writes the current s_daily_reward_day, so callers set it first; ObscuredPrefs.Save is
		// not called here.
		ObscuredPrefs.SetInt("daily_reward_day_sequence", s_daily_reward_day);
		ObscuredPrefs.SetInt("daily_reward_last_played_day_of_year", _day_of_year);
	}
	/// <summary>
	/// Returns true when a reward is due. The next consecutive day, including day 1 after day 365
	/// or later, advances the 7-day sequence (6 wraps to 0). A gap of more than one day, or no
	/// stored day, restarts it at 0. The same day, or one day earlier, returns false without
	/// saving.
	/// </summary>
	public static bool CheckDailyReward()
	{
		s_daily_reward_day = ObscuredPrefs.GetInt("daily_reward_day_sequence", 0);
		int day_of_year_now = DateTime.Now.DayOfYear;
		if (ObscuredPrefs.HasKey("daily_reward_last_played_day_of_year"))
		{
			int last_played_day_of_year = ObscuredPrefs.GetInt("daily_reward_last_played_day_of_year", 0);
			if ((last_played_day_of_year + 1) == day_of_year_now || (last_played_day_of_year >= 365 && day_of_year_now == 1))
			{
				s_daily_reward_day = (s_daily_reward_day + 1) % 7;
				SaveDailyRewardDay(day_of_year_now);
				return true;
			}
			else if (Mathf.Abs(day_of_year_now - last_played_day_of_year) > 1) // the day reward counter broke!
			{
				s_daily_reward_day = 0;
				SaveDailyRewardDay(day_of_year_now);
				return true;
			}
		}
		else
		{
			s_daily_reward_day = 0;
			SaveDailyRewardDay(day_of_year_now);
			return true;
		}
        return false;
	}

	public static void OnGameStarted()
	{
		// The coin snapshot and the revive price are reset for each game, and one event point is
		// awarded per game started while an event is playing.
		s_game_start_coins = GetCoins();
		s_revive_price = s_revive_price_start;
		if (Achievements.s_event_playing != null)
		   AddCurrency(CurrencyType.CT_EVENT_POINTS, 1);
	}
}
