/*
 * Drives the mission victory screen. Start zeroes the stat labels, binds achievement items to the
 * mission's achievements, grants mission XP, shows a rank-up panel when the rank rose, and then
 * launches ShowAchievementsCompletionCR. That coroutine submits the event or high score, reveals
 * completed stars one by one, may grant a one-time three-star reward, and then counts each stat
 * label up in turn through CountLabelCR. SetMissionInfo has to be called before Start for Start to
 * use the right mission; otherwise the field defaults apply.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using CodeStage.AntiCheat.ObscuredTypes;
using VelvoNia.Helpers;
using VelvoNia.Objects;
using VelvoNia.Wrappers;
using System.Collections;

[System.Serializable]
public class GuiVictory : MonoBehaviour
{
	public UILabel event_name;
	public UILabel event_description;
	public UILabel event_counter_label;
	public UILabel distance_label;
	public UILabel enemy_destroyed_label;
	public UILabel money_earned_label;
	public UILabel score_rank_label;
	public UILabel score_label;
	public AudioSource achievement_sound;
	public AudioSource counting_sound;
	public GameObject continue_button;
	public GuiScoreMp score_mp;
	public UILabel score_mp_label;
	public UIWidget score_rank_waitingPanel;
	public GameObject rank_level_up_panel;
	public UILabel rank_level_up_energy_label;
	public UILabel rank_level_up_score_mp_label;
	public GameObject reward_3_stars;
	
	private GuiAchievementItem[] m_gui_achievement_items;
	private Achievement[] m_mission_achievements;
	private MissionId m_mission_id = MissionId.BERLIN_2;
	private int m_mission_part = 1;
	private eDifficulty m_difficulty = eDifficulty.EASY;
	private eGameMode m_game_mode = eGameMode.GM_ARCADE;
	
	static public AchievementEx s_played_event;
	/// <summary>
	/// Player id read from ObscuredPrefs at send time and reused later by ScoreSendCB.
	/// </summary>
	static public string s_score_send_player_id = "";

	public virtual void Start()
	{
	  if (continue_button)
	    continue_button.SetActive(false);
	  
	  if (score_rank_waitingPanel)
	    score_rank_waitingPanel.gameObject.SetActive(true);
	  
	  // Item order decides which achievement each item shows: item i gets mission achievement i,
	  // or null when the mission has fewer achievements.
	  m_gui_achievement_items = gameObject.GetComponentsInChildren<GuiAchievementItem>();
	  m_mission_achievements = Achievements.GetAchievementsForMission(m_mission_id, m_mission_part, m_difficulty, m_game_mode);
	  
	  if (m_gui_achievement_items != null)
		{
			for (int i = 0; i < m_gui_achievement_items.Length; ++i)
			{
			  m_gui_achievement_items[i].SetAchievement((m_mission_achievements != null && i < m_mission_achievements.Length) ? m_mission_achievements[i] : null);
			  m_gui_achievement_items[i].UpdateGui();
			  
			  // Stars start off so ShowAchievementsCompletionCR can reveal them.
			  if (m_gui_achievement_items[i].star_ui_toggle)
			    m_gui_achievement_items[i].star_ui_toggle.value = false;
			}
		}
	  
	  if (s_played_event)
	  {
	    if (event_name)
	      event_name.text = s_played_event.short_name;

      if (event_description)
		    event_description.text = s_played_event.text_1;
	  }
	  
	  // Labels start at zero so the later counting runs up from it; CountLabelCR leaves a label as
	  // it is for values of zero or below.
	  if (distance_label)
	    distance_label.text = "0";
	  
	  if (enemy_destroyed_label)
	    enemy_destroyed_label.text = "0 %";
	  
	  if (score_label)
	    score_label.text = "0";
	  
	  if (money_earned_label)
	    money_earned_label.text = "0";
	  
	  if (event_counter_label)
	    event_counter_label.text = "0 / 0";
	  
	  if (score_mp_label)
	  {
	    score_mp_label.text = PlayerInventory.GetScoreMP().ToString("f1");
	  }

	  if (rank_level_up_panel)
	  {
	    // XP is granted and saved only when a rank-up panel is assigned.
	    MissionPartData mission_part_data = Missions.GetMissionPartData(m_mission_id, m_mission_part, (int)m_difficulty);
	    PlayerInventory.AddXP(mission_part_data.experience_gain);
	    PlayerInventory.SaveXP();
	    
	    // When the rank is above GuiMainMenu.s_last_rank, rank rewards are added for that old rank
	    // and s_last_rank is raised, so the same rise does not match again.
	    if (GuiMainMenu.s_last_rank < PlayerInventory.GetRank())
	      {
	        // Values are captured before AddRankRewards so the labels can show before → after.
	        int old_energy = PlayerInventory.GetMaxEnergy();
	        int old_gems = PlayerInventory.GetGems();
	        float old_score_mp = PlayerInventory.GetScoreMP();
		    PlayerInventory.AddRankRewards(GuiMainMenu.s_last_rank);
	        GuiMainMenu.s_last_rank = PlayerInventory.GetRank();
	        rank_level_up_panel.SetActive(true);
	        
	        if (rank_level_up_energy_label)
	          {
	            // The energy row is hidden when the rewards left max energy unchanged; the
	            // score_mp row is always shown.
	            if (old_energy != PlayerInventory.GetMaxEnergy())
	              {
	                rank_level_up_energy_label.gameObject.SetActive(true);
			        rank_level_up_energy_label.text = old_energy.ToString() + " → " + PlayerInventory.GetMaxEnergy().ToString();
	              }
	            else
	              rank_level_up_energy_label.gameObject.SetActive(false);
	          }
	        
	        if (rank_level_up_score_mp_label)
	          {
	            rank_level_up_score_mp_label.gameObject.SetActive(true);
			    rank_level_up_score_mp_label.text = old_score_mp.ToString("f1") + " → " + PlayerInventory.GetScoreMP().ToString("f1");
	          }
	        
	        Analytics.OnUpdateRankLevel(PlayerInventory.GetRank());
	      }
	    else
	      rank_level_up_panel.SetActive(false);
	  }
		
		if (this.reward_3_stars != null)
	    this.reward_3_stars.SetActive(false);
		
	  if (this.score_mp)
	    score_mp.UpdateGui();
	  
	  if (m_gui_achievement_items != null)
	    StartCoroutine_Auto(ShowAchievementsCompletionCR());
	}
	  
	public virtual void SetMissionInfo(MissionId _mission_id, int _mission_part, eDifficulty _difficulty, eGameMode _game_mode)
	{
	  m_mission_id = _mission_id;
	  m_mission_part = _mission_part;
	  m_difficulty = _difficulty;
	  m_game_mode = _game_mode;
	}

  public virtual IEnumerator ShowAchievementsCompletionCR()
  {
    // Event scores go out in a parallel coroutine that is not awaited; otherwise a score is sent
    // only for a new high score.
    if (s_played_event)
      StartCoroutine_Auto(SendEventScoreAndGetRankCR());
    else if (globals.s_new_high_score_achieved)
      SendScore();
      
    yield return new WaitForSeconds(0.25f);
    
    if (continue_button)
      continue_button.SetActive(true);

    int achieved_stars = 0;

    // Each done achievement plays the sound and pauses one second before the next item is checked.
    for (int i = 0; i < m_gui_achievement_items.Length; ++i)
    {
      m_gui_achievement_items[i].UpdateGui();
      
      if (m_gui_achievement_items[i].GetAchievement() && m_gui_achievement_items[i].GetAchievement().done)
        {
          achieved_stars++;

          if (achievement_sound)
            achievement_sound.Play();
          
          yield return new WaitForSeconds(1.0f);
        }
    }

	// With all three stars done, the reward is shown and claimed only if the mission part has not
	// claimed it before.
	if (this.reward_3_stars != null && achieved_stars == 3)
	  {
	    MissionPartData mission = Missions.GetMissionPartData(this.m_mission_id, this.m_mission_part, (int)this.m_difficulty);

		if (mission && !mission.GetReward3StarsClaimed())
	    {
	      this.reward_3_stars.SetActive(true);
		  mission.ClaimReward3Stars();
		  GuiMainMenu.UpdateGuiStatic();
		}
	  }

	// The counts run one after another, each awaited; the event counter shows current progress
	// over total progress.
	if (s_played_event)
	  yield return StartCoroutine_Auto(CountLabelCR(event_counter_label, s_played_event.GetCurrentAchievementProgress(), s_played_event.GetAchievementProgress(), false));
	
	yield return StartCoroutine_Auto(CountLabelCR(distance_label, globals.GetTraveledDistance(), -1, false));
	yield return StartCoroutine_Auto(CountLabelCR(enemy_destroyed_label, Stats.GetLevelStats().GetKillPercentage(), -1, true));
	// Coins earned are coins now minus coins at game start, floored at zero, e.g. 1200 − 900 =
	// 300.
	yield return StartCoroutine_Auto(CountLabelCR(money_earned_label, Mathf.Max(0, PlayerInventory.GetCoins() - PlayerInventory.s_game_start_coins), -1, false));
	// Shows the last arcade mission score or the last survival score, depending on the mode.
	yield return StartCoroutine_Auto(CountLabelCR(score_label, globals.IsArcade() ? globals.GetScoreArcadeMissionLast() : globals.GetScoreSurvivalLast(), -1, false));
  }

  public virtual IEnumerator SendEventScoreAndGetRankCR()
  {
    if (this.score_rank_waitingPanel)
      this.score_rank_waitingPanel.gameObject.SetActive(true);
    
    s_score_send_player_id = ObscuredPrefs.GetString("player_id");

    // The score is handed to SavingManager before any network call; the server submit and the rank
    // query run only when connected.
    SavingManager.Instance.BeforeSavePlayerEventScore(s_score_send_player_id, GuiVictory.s_played_event.GetIdentifier(), GuiVictory.s_played_event.GetAchievementProgress());
    if (ConnectionChecker.Instance.Connected)
    {
        EventManager.Instance.SavePlayerScore(GuiVictory.s_played_event.GetIdentifier(), GuiVictory.s_played_event.GetAchievementProgress());
    
    if (EventManager.Instance)
    {
      string event_id = GuiVictory.s_played_event.GetIdentifier();
      // Reset before the request so an earlier result cannot end the wait; GetPositionCB sets it,
      // and the loop checks every 0.1 s.
      this.position_loaded=false;
      EventManager.Instance.GetScorePosition(GuiVictory.s_played_event.GetAchievementProgress(), event_id, GetPositionCB);
      while (!this.position_loaded)
        yield return new WaitForSeconds(0.1f);
      
      if (this.score_rank_label)
        this.score_rank_label.text = this.player_position.ToString();
    }
    }
    // The waiting panel is hidden on both the connected and offline paths.
    if (this.score_rank_waitingPanel)
      this.score_rank_waitingPanel.gameObject.SetActive(false);
  }
  
  public virtual void SendScore()
  {
    GuiVictory.s_score_send_player_id = ObscuredPrefs.GetString("player_id");
    // Arcade submits the summed arcade score and survival its best score; ScoreSendCB recomputes
    // the same value instead of keeping it.
    long score_send = globals.IsArcade() ? globals.GetScoreArcadeSum() : globals.GetScoreSurvivalMax();
    SavingManager.Instance.BeforeSavePlayerScore(s_score_send_player_id, globals.IsArcade() ? ScoreTypes.Arcade : ScoreTypes.Survival, score_send);
    if (ConnectionChecker.Instance.Connected)
        ParseDBAdapter.SavePlayerScore(GuiVictory.s_score_send_player_id, globals.IsArcade() ? ScoreTypes.Arcade : ScoreTypes.Survival, score_send, ScoreSendCB);
  }
  
  public virtual void ScoreSendCB(bool _ret_val)
  {
    bool success = true;
    // Only a true result marks the score as saved.
    if (_ret_val == success)
    {
        long score_send = globals.IsArcade() ? globals.GetScoreArcadeSum() : globals.GetScoreSurvivalMax();
        SavingManager.OnPlayerScoreSaved(GuiVictory.s_score_send_player_id, globals.IsArcade() ? ScoreTypes.Arcade : ScoreTypes.Survival, score_send);
    }
  }
  
  public virtual IEnumerator CountLabelCR(UILabel _label, int _value, int _max_value, bool _percentage)
  {
    // For a value of zero or less, or a missing label, there is no sound or delay, and the label
    // keeps its text from Start.
    if (_value <= 0 || !_label)
      yield break;
    
    if (counting_sound)
      counting_sound.Play();
    
    int counter = 0;
    
    while (counter < _value)
      {
        // Each frame adds half the value per second, rounded up to at least 1. For example, 1000
        // at deltaTime 0.016 adds 8 per frame, so large values take about two seconds, while 100
        // adds 1 per frame and takes about 100 frames.
        counter += (int) Mathf.Ceil(_value * 0.5f * Time.deltaTime);
        // Clamped so the last step never overshoots the target.
        if (counter >= _value)
          counter = _value;
        
        _label.text = !_percentage ? counter.ToString() : counter.ToString() + " %";
        
        // A value of -1 means no maximum; otherwise " / max" is appended, e.g. "3 / 10".
        if (_max_value != -1)
          _label.text += " / " + _max_value;
        
        yield return null;
      }
    
    if (counting_sound)
      counting_sound.Stop();
    
    yield return new WaitForSeconds(0.25f);
  }
  
  /// <summary>
  /// Passed to EventManager as the rank callback; setting the flag ends the polling loop in
  /// SendEventScoreAndGetRankCR.
  /// </summary>
  public virtual void GetPositionCB(int pos)
  {
    this.player_position = pos;
    this.position_loaded = true;
  }

  public virtual void OnDisable()
  {
    // Clearing the static event here keeps a later victory screen from reusing it.
    s_played_event = null;
  }
  
  public virtual void OnContinueClick()
  {
    gameObject.SetActive(false);
  }
	
	private int player_position = -1;
	private bool position_loaded = false;
}
