/*
 * Shows one timed event, as an item in an events list or on its details page, and handles joining,
 * playing and claiming its rewards. SetAchievement stores the event and clears the known
 * leaderboard position. UpdateGui then fills names, icons, reward rows, progress and buttons, and
 * for a finished event starts GetRankCR, which asks EventManager for the player's position and
 * waits for GetPositionCB. Update recomputes the active flag from internet time each frame and
 * redraws the countdown. OnParticipate, OnNextButtonClick and OnPlayEvent set the shared mission,
 * difficulty and game mode globals before opening plane selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using VelvoNia;
using VelvoNia.Helpers;
using VelvoNia.Objects;
using VelvoNia.UIParts;

using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One row of reward widgets; every field may be left unassigned, because each one is checked
/// before use.
/// </summary>
[System.Serializable]
public class GuiEventElements
{
    public UILabel condition_label;
    public UILabel reward_label;
    public UITexture reward_icon;
	public UISprite background_sprite;
}

[System.Serializable]
public class GuiEventDetails : MonoBehaviour
{
	public UILabel name_label;
	public UILabel description_label;
    public UITexture icon_ui_texture;
    public UITexture icon_cornered;
    public bool icon_cornered_with_parent = false;
	public UISlider progress_slider;
    public GuiEventElements[] gui_event_elements;
    public GuiEventElements[] gui_leaderboards_elements;
	public GameObject participate_button;
	public GameObject play_button;
    public GameObject claim_reward_button;
    public UISlider time_slider;
    public UILabel time_label;

    public PlayerNickNamePageGUI nickNamePage;
    public GameObject waiting_panel;

    public GameObject real_model_label_icon;

    private AchievementEx m_achievement = null;
    /// <summary>
    /// -1 means the leaderboard position is not known yet; SetAchievement resets it and
    /// GetPositionCB fills it in.
    /// </summary>
    private int m_player_position = -1;

    /// <summary>
    /// Set false before the position request and true by GetPositionCB; GetRankCR polls it to learn
    /// that the answer arrived.
    /// </summary>
    private bool m_position_loaded = false;

    public virtual void OnClick()
    {
        // The item hands selection to the nearest GuiEvents on this object or its parents; if
        // there is none, the click does nothing.
        GuiEvents gui_events = (GuiEvents)gameObject.GetComponentInParent(typeof(GuiEvents)); //Find gui_events in the parent object
        if (gui_events)
        {
            gui_events.OnSelectItem(this);
        }
    }

    public virtual void Update()
    {
        bool sic = true;

        // isActive is recomputed here each frame, so the other methods that read it see the state
        // as of the last frame.
        if(m_achievement != null)
        {
            System.DateTime nowDT = InternetTime.ShanghaiNow;   

            // The interval is half-open: at exactly validTo the event already counts as finished.
            m_achievement.isActive =
            m_achievement.validFrom <= nowDT &&
            nowDT < m_achievement.validTo;

            // sic is always true, so this is the active case.
            if(m_achievement.isActive == sic)
            {
                if (time_slider)
                {
                    time_slider.gameObject.SetActive(true);
                    double timeTotal = (m_achievement.validTo - m_achievement.validFrom).TotalSeconds;
                    double timePassed = (nowDT - m_achievement.validFrom).TotalSeconds;
                    // The slider shows the share of the duration already elapsed; for example a
                    // 10-day event 4 days in shows 0.4. A zero or negative duration gives 0
                    // instead of a division.
                    time_slider.value = (float)(timeTotal <= 0 ? 0 : timePassed / timeTotal);
                }

                // Time display (counts remaining time to finish)
                if(time_label)
                {
                    string str = string.Empty;

					// In this branch now is before validTo, so the span is positive. For example 1
					// day 5 h 3 min 9 s left picks the one-day text and then appends 05:03:09.
					int days = (m_achievement.validTo - nowDT).Days;
					if (days == 0) 
						str = Localization.Get("Available_for");
					else if (days == 1) 
						str = Localization.Get("Available_for_1_day");
					else if (days > 1) 
						str = string.Format(Localization.Get("Available_for_X_days"), days.ToString());
        
                    int Hours = (m_achievement.validTo - nowDT).Hours;
                    int Minutes = (m_achievement.validTo - nowDT).Minutes;
                    int Seconds = (m_achievement.validTo - nowDT).Seconds;

                    // Each part below 10 gets a leading zero, so every field shows two digits.
                    time_label.text = str
                                        + string.Format(" {0}:{1}:{2}",
                                          Hours >= 10 ? Hours.ToString() : ("0" + Hours.ToString()),
                                          Minutes >= 10 ? Minutes.ToString() : ("0" + Minutes.ToString()),
                                          Seconds >= 10 ? Seconds.ToString() : ("0" + Seconds.ToString()));
                }
            }
            else
            {
                // A finished event shows a full slider and the Finished text.
                if (time_slider)
                {
					time_slider.gameObject.SetActive(true);
					time_slider.value = 1f;
                }

                if (time_label)
                {
					time_label.text = Localization.Get("Finished");
                }
            }
        }
    }
	
	public virtual void OnShowLeaderboards()
	{
		if(m_achievement)
		{
			// The leaderboard page is activated first and then receives the event identifier;
			// DontRequireReceiver keeps the send silent if the page has no handler.
			GuiMenuPage gui_menu_page_event_leaderboard = GuiMainMenu.FindMenuPage(eGuiMenuPageType.GMP_EVENT_LEADERBOARD);
			if (gui_menu_page_event_leaderboard)
			{
				GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_EVENT_LEADERBOARD);
				gui_menu_page_event_leaderboard.SendMessage("OnShowLeaderboardsForEventId", m_achievement.GetIdentifier(), SendMessageOptions.DontRequireReceiver);
			}
		}
	}

    public virtual void SetAchievement(AchievementEx _achievement)
    {
        // The position is reset so a new event never reuses the rank fetched for the previous one.
        m_achievement = _achievement;
        m_player_position = -1;
    }

    public virtual IEnumerator GetRankCR()
    {
        // The next button is relabelled and disabled first, and is re-enabled at the end only if a
        // reward can still be claimed, so claiming waits until the rank lookup finishes.
        GuiMainMenu.s_instance.SetNextButtonText("Claim");
        GuiMainMenu.s_instance.EnableNextButton(false);


        if (m_player_position == -1)
        {
            if (waiting_panel)
                waiting_panel.SetActive(true);

            // When offline, no request is made and the position stays -1, so only the progress
            // reward can enable the button.
            if (ConnectionChecker.Instance.Connected)
            {

                // Polls every 2 seconds until social player data is ready, because the player ID
                // is read right after.
                while (SocialEx.Instance == null || !SocialEx.Instance.PlayerDataPrepared)
                    yield return new WaitForSeconds(2);

                string playerId = SocialEx.Instance.Player.ID;
                string eventId = m_achievement.GetIdentifier();
                m_position_loaded = false;

                // The answer arrives through GetPositionCB. The loop below rechecks the flag every
                // 3 seconds, so the waiting panel can stay up to 3 seconds after the answer.
                EventManager.Instance.GetPlayerPosition(playerId, eventId, GetPositionCB);

                while (m_position_loaded == false)
                {
                    yield return new WaitForSeconds(3);
                }
            }

            if (waiting_panel)
                waiting_panel.gameObject.SetActive(false);
        }


        // Highlights the first top-player tier, in list order, whose condition is at least the
        // player's position; for example conditions 1, 10, 100 with position 7 highlight row 1.
        // Tiers beyond the number of rows are skipped.
        if (m_player_position != -1 && gui_leaderboards_elements != null && m_achievement.rewards_top_players != null && GuiEvents.s_instance != null)
        {
            for (int i = 0; i < m_achievement.rewards_top_players.Length; ++i)
            {
                Reward reward = m_achievement.rewards_top_players[i];
                if (i < gui_leaderboards_elements.Length)
                {
                    if ( m_player_position <= reward.condition )
                    { //Player position in the range

                        if (gui_leaderboards_elements[i].background_sprite) 
                        {
                            gui_leaderboards_elements[i].background_sprite.gameObject.SetActive(true);
                        }

                        break; //searching for a reward stops
                    }
                }
            }
        }

        if (!m_achievement.HasClaimedReward())
        {
            // The button is enabled only when nothing has been claimed yet and either the progress
            // reward or, with a known position, the top-player reward can be claimed.
            if (m_achievement.CanClaimReward() || ((m_player_position != -1) && (m_achievement.CanClaimTopPlayersReward(m_player_position))))
            {
                GuiMainMenu.s_instance.EnableNextButton(true);
            }
        }
    }

    public virtual void GetPositionCB(int pos)
    {
        // Callback for EventManager.GetPlayerPosition; the position is stored before the flag that
        // ends GetRankCR's wait.
        m_player_position = pos;
        m_position_loaded = true;
    }

	public virtual void OnParticipate()
	{
        if (m_achievement == null)
            return;

        if (SocialEx.Instance.PlayerDataPrepared) // пробуем изменить ник до отправки на сервер
        {
            // Guest or unnamed players are sent to the nickname page first, but only when the
            // stored preference string equals false.ToString(). The page is given OnParticipate
            // and CancelNickName as callback names.
            if (string.IsNullOrEmpty(SocialEx.Instance.Player.Name) || SocialEx.Instance.Player.Name.ToLower().StartsWith("guest")) // если ника нет или он Гость
            {
                if (ObscuredPrefs.GetString("playerDontWantChangeName") == false.ToString())
                {
                    nickNamePage.SetCallbackObject(gameObject, "OnParticipate", "CancelNickName");
                    nickNamePage.gameObject.SetActive(true);
                    return; // до participate не доходим; выходим
                }
            }
        }

        // The server assignment only happens when online with player data ready; the buttons and
        // the local participating flag change in every case, and play starts at once.
        if (ConnectionChecker.Instance.Connected && SocialEx.Instance.PlayerDataPrepared)
            EventManager.Instance.AssignPlayerToEvent(m_achievement.GetIdentifier(), SocialEx.Instance.Player.ID);

        if (participate_button)
            participate_button.gameObject.SetActive(false);

        if (play_button)
            play_button.gameObject.SetActive(true);

        m_achievement.SetParticipating(true);

        OnPlayEvent();
	}
    /// <summary>
    /// Named as the nickname page's cancel callback; its empty body leaves participation unchanged.
    /// </summary>
    public virtual void CancelNickName()
    {
    }

    public virtual void OnMenuPageActivated()
    {
        // Restores the label that GetRankCR may have changed to Claim, then refreshes the page.
        if (GuiMainMenu.s_instance != null)
        {
            GuiMainMenu.s_instance.SetNextButtonText("NEXT");
        }
		UpdateGui();
    }

    public virtual void OnNextButtonClick()
    {
        if (!m_achievement)
            return;

        // While the event is active the button plays. Afterwards it claims the progress reward
        // and, when the rank is known, the top-player reward. The button is disabled first so it
        // stays off after claiming.
        if (m_achievement.isActive)
        {
            OnPlayEvent();
        }
        else
        {
            GuiMainMenu.s_instance.EnableNextButton(false);

            m_achievement.ClaimReward();

            if (m_player_position != -1)
            {
                m_achievement.ClaimTopPlayersReward(m_player_position);
            }
        }
    }

    public virtual void OnPlayEvent()
    {
		if(!m_achievement)
			return;
		
		
		if (!m_achievement.GetParticipating())
		{
			m_achievement.SetParticipating(true);
		}

		// Marks this event as the one being played and clears its stats and the global score and
		// distance before the mission is chosen.
		Achievements.s_event_playing = m_achievement;
		
		m_achievement.ClearStats();
        globals.ClearScoreAndDistance();

        // Each listed game mode maps to a fixed mission, part 1 and easy difficulty; any other
        // mode leaves the previous mission, difficulty and mode in place.
        switch (m_achievement.game_mode)
        {
            case eGameMode.GM_ARCADE:
                Missions.s_mission_id = MissionId.BERLIN_2;
                Missions.s_mission_part = 1;
                globals.s_difficulty = (int)eDifficulty.EASY;
                globals.s_game_mode = (int)eGameMode.GM_ARCADE;
                break;

            case eGameMode.GM_REAL_AIR:
                Missions.s_mission_id = MissionId.SURVIVAL_JAPAN_1;
                Missions.s_mission_part = 1;
                globals.s_difficulty = (int)eDifficulty.EASY;
                globals.s_game_mode = (int)eGameMode.GM_REAL_AIR;
                break;
        }

        GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_PLANE_SELECTION);

		// For plane-specific events, the player's plane model is switched to the event plane, and
		// the selection list is centred on the resulting model index and redrawn.
		if(Achievements.EventAirplaneSpecific())
		{
            player_controller.s_instance.UpdatePlaneModelByType(m_achievement.airplane_type);
			
			GuiMenuPage gui_menu_page_plane_selection = GuiMainMenu.FindMenuPage(eGuiMenuPageType.GMP_PLANE_SELECTION);
			if(gui_menu_page_plane_selection)
			{
				GuiPlaneSelection gui_plane_selection = (GuiPlaneSelection)gui_menu_page_plane_selection.GetComponent(typeof(GuiPlaneSelection));
				if(gui_plane_selection)
				{
					gui_plane_selection.SelectionScrollCenter(player_controller.s_plane_model_ix);
					gui_plane_selection.UpdateGui();
				}
			}
		}
    }

    public virtual void OnShowDetails()
    {
        if (m_achievement == null)
        {
            return;
        }

        // Passes the event to the component on the details page, which can be a different instance
        // from this list item, and then shows that page; without the page or the component nothing
        // changes.
        GuiMenuPage gui_menu_page_event_details = GuiMainMenu.FindMenuPage(eGuiMenuPageType.GMP_EVENT_DETAILS);
        if (gui_menu_page_event_details)
        {
            GuiEventDetails gui_event_details = (GuiEventDetails)gui_menu_page_event_details.GetComponent(typeof(GuiEventDetails));

            if (gui_event_details)
            {
                gui_event_details.SetAchievement(m_achievement);
                GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_EVENT_DETAILS);
            }
        }
    }

    public virtual void OnClaimReward()
    {
        if (m_achievement == null)
        {
            return;
        }

        // Claiming is done on the details page, so this only opens it.
        OnShowDetails();
    }

    public virtual AchievementEx GetAchievement()
    {
        return m_achievement;
    }

    public virtual void UpdateGui()
    {
		if(m_achievement == null)
		{
			return;
		}
		if(m_achievement)
		{
			if (name_label)
			{
                // Events without a mission show short_name and text_1. Otherwise both labels read
                // text_1, mission name and part, then a line break and text_2.
                if (m_achievement.mission_id == MissionId.NONE)
                {
                    name_label.text = m_achievement.short_name;
                }
                else
                {
				    name_label.text = m_achievement.text_1 + "-" + Missions.GetMissionInfo(m_achievement.mission_id).mission_name + "-" + m_achievement.mission_part.ToString() + "\n" + m_achievement.text_2;
                }
			}
			
			if (description_label)
			{
                if (m_achievement.mission_id == MissionId.NONE)
                {
                    description_label.text = m_achievement.text_1;
                }
                else
                {
                description_label.text = m_achievement.text_1 + "-" + Missions.GetMissionInfo(m_achievement.mission_id).mission_name + "-" + m_achievement.mission_part.ToString() + "\n" + m_achievement.text_2;
                }
			}

            if (icon_ui_texture && GuiEvents.s_instance != null)
            {
                Texture event_texture = GuiEvents.s_instance.GetEventIcon(m_achievement.enemy_type);
                // The icon is hidden when GuiEvents has no texture for the enemy type.
                icon_ui_texture.gameObject.SetActive(event_texture != null);
                icon_ui_texture.mainTexture = event_texture;
            }

            if (icon_cornered && GuiEvents.s_instance != null)
            {
                Texture reward_airplane_icon = null;
                if (m_achievement.airplane_type != PlayerPlaneType.PPT_NONE)
                {
                    reward_airplane_icon = GuiEvents.s_instance.GetAirplaneIcon(m_achievement.airplane_type);
                }

                // With icon_cornered_with_parent the parent is toggled instead, so the icon's
                // siblings are shown or hidden along with it.
                if (icon_cornered_with_parent && icon_cornered.transform.parent)
                {
                    icon_cornered.transform.parent.gameObject.SetActive(reward_airplane_icon != null);
                }
                else
                {
                icon_cornered.gameObject.SetActive(reward_airplane_icon != null);
                }
                icon_cornered.mainTexture = reward_airplane_icon;
            }

            // Set rewards texts and icons

            Reward reward = null;

            if (gui_event_elements != null && m_achievement.rewards_list != null && GuiEvents.s_instance != null)
            {
                // Reward i fills row i; rewards beyond the number of rows are not shown, and rows
                // without a reward keep their previous text.
                for (int i = 0; i < m_achievement.rewards_list.Length; ++i)
                {
                    reward = m_achievement.rewards_list[i];

                    if (i < gui_event_elements.Length)
                    {
                        if (gui_event_elements[i].reward_label)
                        {
                            gui_event_elements[i].reward_label.text = reward.reward.ToString();
                        }

                        if (gui_event_elements[i].reward_icon)
                        {
                            gui_event_elements[i].reward_icon.mainTexture = GuiEvents.s_instance.GetRewardIcon((int)(reward.reward_type));
                        }

                        if (gui_event_elements[i].condition_label)
                        {
                            gui_event_elements[i].condition_label.text = reward.condition.ToString();
                        }
                    }
                }
            }
            if (gui_leaderboards_elements != null && m_achievement.rewards_top_players != null && GuiEvents.s_instance != null)
            {
                for (int i = 0; i < m_achievement.rewards_top_players.Length; ++i)
                {
                    reward = m_achievement.rewards_top_players[i];

                    if (i < gui_leaderboards_elements.Length)
                    {
                        if (gui_leaderboards_elements[i].reward_label)
                        {
                            // A real-model plane reward shows the shared real_model_label_icon
                            // instead of a number and icon. Only row 0 hides that shared icon, so
                            // a later real-model row turns it back on after row 0 cleared it.
                            if (reward.reward_type == RewardType.RT_PLANE_REAL_MODEL_1)
                            {
                                if (real_model_label_icon)
                                {
                                    real_model_label_icon.gameObject.SetActive(true); // Plane icon
                                }
                                gui_leaderboards_elements[i].reward_label.gameObject.SetActive(false); // Number on real-model plane does not need
                            }
                            else
                            {
                                if (real_model_label_icon && i == 0)
                                {
                                    real_model_label_icon.gameObject.SetActive(false);
                                }
                                gui_leaderboards_elements[i].reward_label.gameObject.SetActive(true);
                                gui_leaderboards_elements[i].reward_label.text = reward.reward.ToString();
                            }
                        }

                        if (gui_leaderboards_elements[i].reward_icon)
                        {
                            if (reward.reward_type == RewardType.RT_PLANE_REAL_MODEL_1)
                            {
                                gui_leaderboards_elements[i].reward_icon.gameObject.SetActive(false);
                            }
                            else
                            {
                                gui_leaderboards_elements[i].reward_icon.gameObject.SetActive(true);
                                gui_leaderboards_elements[i].reward_icon.mainTexture = GuiEvents.s_instance.GetRewardIcon((int)(reward.reward_type));
                            }
                        }

                        if (gui_leaderboards_elements[i].condition_label)
                        {
                            // The condition is the lowest rank that still earns the row, matching
                            // GetRankCR's position check. A condition of 1 uses the first-prize
                            // text, and for example 10 uses the top-10 text.
                            if (reward.condition == 1)
                            {
                                gui_leaderboards_elements[i].condition_label.text = Localization.Get("First_price");
                            }
                            else
                            {
                                gui_leaderboards_elements[i].condition_label.text = string.Format(Localization.Get("TOP_X_players_get"), reward.condition.ToString());
                            }
                        }

						// All highlights are cleared here, and GetRankCR turns on the row that
						// matches the player's rank.
						if (gui_leaderboards_elements[i].background_sprite) 
						{
							gui_leaderboards_elements[i].background_sprite.gameObject.SetActive(false);
						}
                    }
                }


                //GetRank meta -----

                if (!m_achievement.isActive)
                {
                    // The rank is fetched only for finished events and only inside this block, so
                    // events without top-player rewards or rows never request it.
                    StartCoroutine(GetRankCR());
                }
                else
                {
                    if (waiting_panel)
                        waiting_panel.gameObject.SetActive(false);
                }

            }
            
        }
        else
        {
			if(name_label) name_label.text = " ";
            if (description_label) description_label.text = " ";
        }

        if ( progress_slider )
        {
            // The bar is split into three equal thirds, one per reward threshold, each filled
            // linearly. For example thresholds 100, 300, 600 with progress 200 give 1/3 +
            // 100/200/3 = 0.5. Thresholds that fail the increasing or positive checks move to a
            // later third or to full. Lists without exactly three rewards leave the bar at 0.
            float progress_fl = 0;
            Reward[] rewards_arr = m_achievement.rewards_list;
            if (rewards_arr != null && rewards_arr.Length == 3)
            {
                float achievement_progress = m_achievement.GetAchievementProgress();
                if ( achievement_progress < rewards_arr[0].condition && rewards_arr[0].condition > 0)
                {
                    progress_fl = (achievement_progress / rewards_arr[0].condition) / 3;
                }
                else if (achievement_progress < rewards_arr[1].condition && rewards_arr[1].condition > rewards_arr[0].condition && rewards_arr[0].condition > 0)
                {
                    progress_fl = 0.3333333f + (achievement_progress - rewards_arr[0].condition) / (rewards_arr[1].condition - rewards_arr[0].condition) / 3;
                }
                else if (achievement_progress < rewards_arr[2].condition && rewards_arr[2].condition > rewards_arr[1].condition && rewards_arr[1].condition > 0)
                {
                    progress_fl = 0.6666667f + (achievement_progress - rewards_arr[1].condition) / (rewards_arr[2].condition - rewards_arr[1].condition) / 3;
                }
                else
                {
                    progress_fl = 1;
                }
            }

            progress_slider.value = Mathf.Clamp01( progress_fl );
        }

        if ( participate_button )
        {
            // Participate shows while active and not joined, play while active and joined, and
            // claim once finished, so exactly one of the three is visible.
            participate_button.gameObject.SetActive( m_achievement.isActive && !m_achievement.GetParticipating() );        
        }

        if ( play_button )
        {
            play_button.gameObject.SetActive( m_achievement.isActive && m_achievement.GetParticipating() );
        }
        if ( claim_reward_button )
        {
            claim_reward_button.gameObject.SetActive( !m_achievement.isActive );
        }
    }
}
