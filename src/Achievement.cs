using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One goal of a mission part: kill condition_cnt enemies of enemy_type in that mission, with a
/// plane carrying weapon_type when one is set. The Achievements object holds them as children in
/// the menu level; done is saved under the identifier and rewards_list is claimed on completion.
/// </summary>
[System.Serializable]
public class Achievement : MonoBehaviour
{
	public string identifier;
	public MissionId mission_id = MissionId.NONE;
	public int mission_part = 1;
	public eDifficulty mission_difficulty = eDifficulty.EASY;
	public eGameMode game_mode = eGameMode.GM_ARCADE;
	public eEnemyType enemy_type = eEnemyType.NONE;
	public eSpecialWeaponType weapon_type = eSpecialWeaponType.SW_NONE;
	public int condition_cnt = 1;
	public string text_1;
	public string text_2;
	public Texture icon;
	public Reward[] rewards_list;
	public bool done;

	/// <summary>
	/// The identifier names the saved state and the HUD text; an unset one falls back to the
	/// object's name.
	/// </summary>
	public virtual string GetIdentifier()
	{
		return string.IsNullOrEmpty(identifier) ? gameObject.name : identifier;
	}

	public virtual void SaveState()
	{
		ObscuredPrefs.SetInt("achievement_" + GetIdentifier(), done ? 1 : 0);
		ObscuredPrefs.Save();
	}

	public virtual void LoadState()
	{
		done = ObscuredPrefs.GetInt("achievement_" + GetIdentifier(), 0) == 1;
	}

	public virtual void ClearState()
	{
		done = false;
		ObscuredPrefs.DeleteKey("achievement_" + GetIdentifier());
	}

	public virtual bool IsForMission(MissionId _mission_id, int _mission_part, eDifficulty _difficulty, eGameMode _game_mode)
	{
		return mission_id == _mission_id && mission_part == _mission_part && mission_difficulty == _difficulty && game_mode == _game_mode;
	}

	/// <summary>
	/// Kills of enemy_type in the level being played; none count while the active plane lacks the
	/// required weapon.
	/// </summary>
	public virtual int GetCurrentAchievementProgress()
	{
		if (weapon_type != eSpecialWeaponType.SW_NONE)
		{
			if (!player_controller.s_instance || !player_controller.s_instance.GetActivePlaneModel() || !player_controller.s_instance.GetActivePlaneModel().FindWeapon(weapon_type))
				return 0;
		}
		return Stats.GetLevelStats().stats_killed[(int)enemy_type].ToInt();
	}

	public virtual int GetAchievementProgress()
	{
		return condition_cnt;
	}

	/// <summary>
	/// Marks the goal done, saves it and claims its rewards; _show_in_hud announces it in play.
	/// Callers check done first, as the debug completion sets it before calling.
	/// </summary>
	public virtual void CompleteAchievement(bool _show_in_hud)
	{
		done = true;
		SaveState();
		if (rewards_list != null)
		{
			for (int i = 0; i < rewards_list.Length; i++)
				rewards_list[i].ClaimReward();
		}
		if (_show_in_hud && GuiHud.s_instance)
			GuiHud.s_instance.StartCoroutine(GuiHud.s_instance.ShowAchievement(this));
	}
}
