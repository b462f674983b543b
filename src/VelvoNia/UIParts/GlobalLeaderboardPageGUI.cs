/*
 * Shows the campaign and survival leaderboards as two tabs that share one waiting panel, one
 * tableLoaded flag and the reposition flags. OpenCampaignTab or OpenSurvivalTab clears all four
 * tab flags and starts a load, Update polls the social service until that board is prepared and
 * then builds the rows by cloning the tab's template lines, and LateUpdate repositions the table a
 * frame later. OnEnable and Update also watch the connection, showing the internet error page
 * while offline and rerunning OnEnable once it returns, and OnEnable may first send a guest or
 * unnamed player to the nickname page.
 */
using UnityEngine;
using System.Collections.Generic;
using VelvoNia.Helpers;
using CodeStage.AntiCheat.ObscuredTypes;

namespace VelvoNia.UIParts
{
	public class GlobalLeaderboardPageGUI : MonoBehaviour
	{
		const int top_score_count = 25;
		public SocialPlayerGUI campaignPlayerLine;
		public SocialPlayerGUI campaignOtherPlayerLine;
		public UILabel campaignNoPlayersLabel;
		public UITable campaignLeaderboardTable;

		public SocialPlayerGUI survivalPlayerLine;
		public SocialPlayerGUI survivalOtherPlayerLine;
		public UILabel survivalNoPlayersLabel;
		public UITable survivalLeaderboardTable;


		public UIToggle pilotToggle;
		public UIToggle thisTogle;
		public UIToggle campaignTogle;
		public UIToggle survivalTogle;

		public UIPanel waitingPanel;
		public PlayerNickNamePageGUI nickNamePage;

		public InternetErrorGUI internetErrorPage;

		/// <summary>
		/// SetSwitchesToFalse clears all four flags before any one is set, so at most one of them
		/// is true at a time.
		/// </summary>
		bool campaignLeaderboardLoading = false;
		bool campaignLeaderboardOpened = false;
		bool survivalLeaderboardLoading = false;
		bool survivalLeaderboardOpened = false;
		bool tableLoaded = false;

		bool tableJustLoaded = false;
		bool waitingForRepositionTable = false;

		/// <summary>
		/// Connection state seen on the previous Update, used to notice the frame when the
		/// connection comes back.
		/// </summary>
		bool lastTimeInternetConnected;

		// Use this for initialization
		void OnEnable()
		{
			Logger.LogInfo("GlobalLeaderboardPageGUI OnEnable() Begin");

			// Forces the table of whichever tab is open to be rebuilt on the next Update.
			tableLoaded = false;

			NGUITools.SetActive(campaignPlayerLine.gameObject, false);
			NGUITools.SetActive(campaignOtherPlayerLine.gameObject, false);
			NGUITools.SetActive(survivalPlayerLine.gameObject, false);
			NGUITools.SetActive(survivalOtherPlayerLine.gameObject, false);
			NGUITools.SetActive(internetErrorPage.gameObject, false);

			lastTimeInternetConnected = ConnectionChecker.Instance.Connected;

			if (!ConnectionChecker.Instance.Connected)
			{
				internetErrorPage.gameObject.SetActive(true);
				return;
			}
			else
			{
				if(SocialEx.Instance.PlayerDataPrepared)
				{
					// The name is lowercased first, so an empty name or one starting with guest in
					// any case qualifies.
					if (string.IsNullOrEmpty(SocialEx.Instance.Player.Name) || SocialEx.Instance.Player.Name.ToLower().StartsWith("guest"))
					{
						// The nickname page opens only when the stored preference equals the
						// string form of false, which is False.
						if (ObscuredPrefs.GetString("playerDontWantChangeName") == false.ToString())
						{
							// The page is given this object and the names of OpenCampaignTab and
							// CancelNickName as its callbacks; returning here skips the closing
							// log.
							nickNamePage.SetCallbackObject(gameObject, "OpenCampaignTab", "CancelNickName");
							
							nickNamePage.gameObject.SetActive(true);
							return;
						}
					}
				}
			}
			Logger.LogInfo("GlobalLeaderboardPageGUI OnEnable() End");
		}

		/// <summary>
		/// Set by CancelNickName and handled by the next Update, which hides this page and switches
		/// the toggles to the pilot page.
		/// </summary>
		bool goBackToPilotPage = false;
		void CancelNickName()
		{
			goBackToPilotPage = true;
		}

		void OnDisable()
		{
			NGUITools.SetActive(campaignNoPlayersLabel.gameObject, false);
			NGUITools.SetActive(survivalNoPlayersLabel.gameObject, false);
			NGUITools.SetActive(nickNamePage.gameObject, false);
			NGUITools.SetActive(internetErrorPage.gameObject, false);
		}

		


		void Update()
		{
			// While offline the error page is kept shown every frame; on the first frame back
			// online OnEnable runs again, hiding the error page and resetting tableLoaded.
			if (!ConnectionChecker.Instance.Connected)
			{
				internetErrorPage.gameObject.SetActive(true);
			}
			else if (!lastTimeInternetConnected)
			{
				OnEnable();
			}

			// The openSurvivalTab preference is a one-shot request: true opens the survival tab
			// and false the campaign tab, unless that tab is already loading or open, and the key
			// is deleted either way.
			if (ObscuredPrefs.HasKey("openSurvivalTab") && ObscuredPrefs.GetBool("openSurvivalTab"))
			{
				if (!survivalLeaderboardLoading && !survivalLeaderboardOpened)
				{
					OpenSurvivalTab();
				}
				ObscuredPrefs.DeleteKey("openSurvivalTab");
			}
			else  if (ObscuredPrefs.HasKey("openSurvivalTab") && !ObscuredPrefs.GetBool("openSurvivalTab"))
			{
				if (!campaignLeaderboardLoading && !campaignLeaderboardOpened)
				{
					OpenCampaignTab();
				}
				ObscuredPrefs.DeleteKey("openSurvivalTab");
			}

			// Updated only after the check above, so that check compares against the previous
			// frame's state.
			lastTimeInternetConnected = ConnectionChecker.Instance.Connected;

			if (goBackToPilotPage)
			{
				goBackToPilotPage = false;

				NGUITools.SetActive(gameObject, false);
				thisTogle.OnToggleSetFalse();
				pilotToggle.OnToggleSetTrue();
			}

			PrepareGUI();

			if (SocialEx.Instance == null)
			{
				Logger.LogInfo("SocialEx.Instance == null");
				return;
			}



			// Offline, PrepareGUI has run but no state change or table build happens.
			if (!ConnectionChecker.Instance.Connected)
			{
				return;
			}


			// Keeps the tab toggles in line with the tab that is loading, without touching them
			// once it is open.
			if (campaignLeaderboardLoading)
			{
				if (!campaignTogle.value)
				{
					campaignTogle.OnToggleSetTrue();	
					survivalTogle.OnToggleSetFalse();
				}
			}
			else if (survivalLeaderboardLoading)
			{
				if (!survivalTogle.value)
				{
					campaignTogle.OnToggleSetFalse();	
					survivalTogle.OnToggleSetTrue();
				}
			}


			// Each tab moves from loading to opened when its board is prepared, and back to
			// loading if it stops being prepared while open; each move clears tableLoaded so the
			// rows are rebuilt.
			if (campaignLeaderboardLoading && SocialEx.Instance.LeaderboardPrepared(VelvoNia.Helpers.ScoreTypes.Campaign))
			{
				SetSwitchesToFalse();
				campaignLeaderboardOpened = true;
				tableLoaded = false;
			}
			else if (campaignLeaderboardOpened && !SocialEx.Instance.LeaderboardPrepared(VelvoNia.Helpers.ScoreTypes.Campaign))
			{
				SetSwitchesToFalse();
				campaignLeaderboardLoading = true;
				tableLoaded = false;
			}

			if (survivalLeaderboardLoading && SocialEx.Instance.LeaderboardPrepared(VelvoNia.Helpers.ScoreTypes.Survival))
			{
				SetSwitchesToFalse();
				survivalLeaderboardOpened = true;
				tableLoaded = false;
			}
			else if (survivalLeaderboardOpened && !SocialEx.Instance.LeaderboardPrepared(VelvoNia.Helpers.ScoreTypes.Survival))
			{
				SetSwitchesToFalse();
				survivalLeaderboardLoading = true;
				tableLoaded = false;
			}


			// Campaign rows: the logged player's row clones campaignPlayerLine and the others
			// clone campaignOtherPlayerLine, stacked 105 units apart.
			if (!tableLoaded && campaignLeaderboardOpened)
			{
				List<SocialPlayerGUI> guiLines = new List<SocialPlayerGUI>();

				foreach (VelvoNia.Objects.LeaderBoardPlayerInfo player in SocialEx.Instance.Leaderboard[ScoreTypes.Campaign.ToString()])
				{
					Logger.LogInfo(player.ID + " " + player.GetScore(VelvoNia.Helpers.ScoreTypes.Campaign).ToString() + " " + player.Name);

					if (SocialEx.Instance.Player == null)
					{
						Logger.LogInfo("SocialEx.Instance.Player == null");
					}

					if (player == null)
					{
						Logger.LogInfo("player == null");
					}
					Logger.LogInfo("player.ID == " + player.ID + ", SocialEx.Instance.Player.ID == " + SocialEx.Instance.Player.ID);
					SocialPlayerGUI line;
					SocialPlayerGUI.PlayerType playerType;

					if (player.ID == SocialEx.Instance.Player.ID)
					{
						line = Instantiate(campaignPlayerLine) as SocialPlayerGUI;
						playerType = SocialPlayerGUI.PlayerType.LoggedPlayer;
					}
					else
					{
						line = Instantiate(campaignOtherPlayerLine) as SocialPlayerGUI;
						playerType = SocialPlayerGUI.PlayerType.EventPlayer;
					}


					line.FillPlayerInfo(player, VelvoNia.Helpers.ScoreTypes.Campaign, playerType);
					NGUITools.SetActive(line.gameObject, true);
					guiLines.Add(line);

					// With more than 25 entries, an extra row filled with a null player follows
					// position 25, so 30 entries give 31 rows.
					if (player.Position == top_score_count && SocialEx.Instance.Leaderboard[ScoreTypes.Campaign.ToString()].Count > top_score_count)
					{
						line = Instantiate(campaignOtherPlayerLine) as SocialPlayerGUI;
						line.FillPlayerInfo(null, VelvoNia.Helpers.ScoreTypes.Campaign, playerType);
						NGUITools.SetActive(line.gameObject, true);
						guiLines.Add(line);
					}
				}

				// ClearTable runs after the new rows are built and picks the table to clear from
				// the tab flags set above.
				ClearTable();

				for (int i = 0; i < guiLines.Count; i++)
				{
					guiLines[i].transform.parent = campaignLeaderboardTable.transform;
					guiLines[i].transform.localScale = new Vector3(1f, 1f, 1f);
					guiLines[i].transform.localPosition = new Vector3(0, -105 * i, 0);
				}
				tableLoaded = true;

				tableJustLoaded = true;
			}

			// Survival rows are built the same way from the survival templates and table.
			if (!tableLoaded && survivalLeaderboardOpened)
			{
				List<SocialPlayerGUI> guiLines = new List<SocialPlayerGUI>();

				foreach (VelvoNia.Objects.LeaderBoardPlayerInfo player in SocialEx.Instance.Leaderboard[ScoreTypes.Survival.ToString()])
				{
					Logger.LogInfo(player.ID + " " + player.GetScore(VelvoNia.Helpers.ScoreTypes.Survival).ToString() + " " + player.Name);

					if (SocialEx.Instance.Player == null)
					{
						Logger.LogInfo("SocialEx.Instance.Player == null");
					}

					if (player == null)
					{
						Logger.LogInfo("player == null");
					}

					SocialPlayerGUI line;
					SocialPlayerGUI.PlayerType playerType;

					if (player.ID == SocialEx.Instance.Player.ID)
					{
						line = Instantiate(survivalPlayerLine) as SocialPlayerGUI;
						playerType = SocialPlayerGUI.PlayerType.LoggedPlayer;
					}
					else
					{
						line = Instantiate(survivalOtherPlayerLine) as SocialPlayerGUI;
						playerType = SocialPlayerGUI.PlayerType.EventPlayer;
					}


					line.FillPlayerInfo(player, VelvoNia.Helpers.ScoreTypes.Survival, playerType);
					NGUITools.SetActive(line.gameObject, true);
					guiLines.Add(line);

					if (player.Position == top_score_count && SocialEx.Instance.Leaderboard[ScoreTypes.Survival.ToString()].Count > top_score_count)
					{
						line = Instantiate(survivalOtherPlayerLine) as SocialPlayerGUI;
						line.FillPlayerInfo(null, VelvoNia.Helpers.ScoreTypes.Survival, playerType);
						NGUITools.SetActive(line.gameObject, true);
						guiLines.Add(line);
					}
				}

				ClearTable();

				for (int i = 0; i < guiLines.Count; i++)
				{
					guiLines[i].transform.parent = survivalLeaderboardTable.transform;
					guiLines[i].transform.localScale = new Vector3(1f, 1f, 1f);
					guiLines[i].transform.localPosition = new Vector3(0, -105 * i, 0);
				}
				tableLoaded = true;

				tableJustLoaded = true;
			}
		}

		/// <summary>
		/// Repositions the open tab's table one frame after a build: the build frame's LateUpdate
		/// sets waitingForRepositionTable and the next LateUpdate repositions, after the cleared
		/// rows' Destroy calls have taken effect.
		/// </summary>
		void LateUpdate()
		{
			if (waitingForRepositionTable)
			{
				if (campaignLeaderboardOpened)
				{
					Logger.LogInfo("LateUpdate campaignLeaderboardOpened");
					campaignLeaderboardTable.Reposition();
					UIScrollView scrollView = campaignLeaderboardTable.GetComponent(typeof(UIScrollView)) as UIScrollView;
					scrollView.ResetPosition();
				}

				if (survivalLeaderboardOpened)
				{
					Logger.LogInfo("LateUpdate survivalLeaderboardOpened");
					survivalLeaderboardTable.Reposition();
					UIScrollView scrollView = survivalLeaderboardTable.GetComponent(typeof(UIScrollView)) as UIScrollView;
					scrollView.ResetPosition();
				}
				
				waitingForRepositionTable = false;
			}

			if (tableJustLoaded)
			{
				tableJustLoaded = false;
				waitingForRepositionTable = true;
			}
		}

		/// <summary>
		/// Checks the states in the order campaign loading, campaign opened, survival loading,
		/// survival opened, and the first true one drives the shared waiting panel, that tab's
		/// table and its no-players label; the templates are hidden every frame.
		/// </summary>
		void PrepareGUI()
		{
			if (campaignLeaderboardLoading)
			{
				NGUITools.SetActive(waitingPanel.gameObject, true);
				NGUITools.SetActive(campaignNoPlayersLabel.gameObject, false);
				NGUITools.SetActive(campaignLeaderboardTable.gameObject, false);
			}
			else if (campaignLeaderboardOpened)
			{
				NGUITools.SetActive(waitingPanel.gameObject, false);
				NGUITools.SetActive(campaignLeaderboardTable.gameObject, true);
				if (SocialEx.Instance != null)
				{
					// The leaderboard dictionary is keyed by the score type's name string.
					if (SocialEx.Instance.Leaderboard[ScoreTypes.Campaign.ToString()].Count > 0)
					{
						NGUITools.SetActive(campaignNoPlayersLabel.gameObject, false);
					}
					else
					{
						NGUITools.SetActive(campaignNoPlayersLabel.gameObject, true);
					}
				}
				else
				{
					NGUITools.SetActive(campaignNoPlayersLabel.gameObject, false);
				}
			}
			else if (survivalLeaderboardLoading)
			{
				NGUITools.SetActive(waitingPanel.gameObject, true);
				NGUITools.SetActive(survivalNoPlayersLabel.gameObject, false);
				NGUITools.SetActive(survivalLeaderboardTable.gameObject, false);
			}
			else if (survivalLeaderboardOpened)
			{
				NGUITools.SetActive(waitingPanel.gameObject, false);
				NGUITools.SetActive(survivalLeaderboardTable.gameObject, true);
				if (SocialEx.Instance != null)
				{
					if (SocialEx.Instance.Leaderboard[ScoreTypes.Survival.ToString()].Count > 0)
					{
						NGUITools.SetActive(survivalNoPlayersLabel.gameObject, false);
					}
					else
					{
						NGUITools.SetActive(survivalNoPlayersLabel.gameObject, true);
					}
				}
				else
				{
					NGUITools.SetActive(survivalNoPlayersLabel.gameObject, false);
				}
			}

			NGUITools.SetActive(campaignPlayerLine.gameObject, false);
			NGUITools.SetActive(campaignOtherPlayerLine.gameObject, false);
			NGUITools.SetActive(survivalPlayerLine.gameObject, false);
			NGUITools.SetActive(survivalOtherPlayerLine.gameObject, false);
		}

		/// <summary>
		/// Removes every child of the current tab's table except its two templates; campaign is
		/// checked first, and with no tab flag set nothing is removed.
		/// </summary>
		void ClearTable()
		{
			if (campaignLeaderboardLoading || campaignLeaderboardOpened)
			{
				for (int i = campaignLeaderboardTable.transform.childCount; i > 0; --i)
				{
					Transform go = campaignLeaderboardTable.transform.GetChild(i - 1);
					if (go != campaignPlayerLine.gameObject.transform && go != campaignOtherPlayerLine.gameObject.transform)
					{
						Destroy(go.gameObject);
					}
				}
			}
			else if (survivalLeaderboardLoading || survivalLeaderboardOpened)
			{
				for (int i = survivalLeaderboardTable.transform.childCount; i > 0; --i)
				{
					Transform go = survivalLeaderboardTable.transform.GetChild(i - 1);
					if (go != survivalPlayerLine.gameObject.transform && go != survivalOtherPlayerLine.gameObject.transform)
					{
						Destroy(go.gameObject);
					}
				}
			}
		}

		void SetSwitchesToFalse()
		{
			campaignLeaderboardLoading = false;
			survivalLeaderboardLoading = false;
			campaignLeaderboardOpened = false;
			survivalLeaderboardOpened = false;
		}

		/// <summary>
		/// Starts loading only when the connection checker has done its first check and reports a
		/// connection; otherwise all tab flags stay false and PrepareGUI leaves the panels as they
		/// are.
		/// </summary>
		public void OpenCampaignTab()
		{
			SetSwitchesToFalse();
			
			if (ConnectionChecker.Instance.FirstTimeChecked && ConnectionChecker.Instance.Connected)
			{
				campaignLeaderboardLoading = true;
				SocialEx.Instance.LoadLeaderboard(ScoreTypes.Campaign);
			}
		}

		/// <summary>
		/// Same as OpenCampaignTab, for the survival board.
		/// </summary>
		public void OpenSurvivalTab()
		{
			SetSwitchesToFalse();
			
			if (ConnectionChecker.Instance.FirstTimeChecked && ConnectionChecker.Instance.Connected)
			{
				survivalLeaderboardLoading = true;
				SocialEx.Instance.LoadLeaderboard(ScoreTypes.Survival);
			}
		}
	}
}
