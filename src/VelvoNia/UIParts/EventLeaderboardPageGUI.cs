/*
 * Shows one event's leaderboard: OnShowLeaderboardsForEventId asks the event manager to load it
 * and marks the page as loading, and Update polls the manager until the board is prepared. The
 * page then builds one row per player by cloning two template lines into the table, and
 * repositions the table two frames later. PrepareGUI runs every frame to switch the waiting panel,
 * the table and the no-players label to match the loading and opened flags.
 */
using UnityEngine;
using System.Collections.Generic;
using VelvoNia.Helpers;
using VelvoNia.Objects;
using CodeStage.AntiCheat.ObscuredTypes;

namespace VelvoNia.UIParts
{
	public class EventLeaderboardPageGUI : MonoBehaviour
	{
		const int top_score_count = 25;
		public SocialPlayerGUI playerLine;
		public SocialPlayerGUI otherPlayerLine;
		public UIPanel waitingPanel;
		public UILabel noPlayersLabel;
		public UITable leaderboardTable;

		/// <summary>
		/// At most one of loading and opened is true after any transition; tableLoaded turns false
		/// on each transition so the rows are rebuilt.
		/// </summary>
		bool leaderboardLoading = false;
		bool leaderboardOpened = false;
		bool tableLoaded = false;

		/// <summary>
		/// tableJustLoaded marks a build in this frame; the next Update turns it into
		/// waitingForRepositionTable and the Update after that repositions, so the Destroy calls
		/// from ClearTable have taken effect by then.
		/// </summary>
		bool tableJustLoaded = false;
		bool waitingForRepositionTable = false;

		string event_id = string.Empty;

		void OnShowLeaderboardsForEventId(string _event_id)
		{
			event_id = _event_id;

			Logger.LogInfo("EventLeaderboardPageGUI OnEnable() Begin event_id = " + event_id);

			leaderboardOpened = false;
			leaderboardLoading = true;

			if (!ConnectionChecker.Instance.Connected)
			{
			}
			EventManager.Instance.LoadEventLeaderboard(event_id);
			Logger.LogInfo("EventLeaderboardPageGUI OnEnable() End");
		}

		void OnDisable()
		{
			NGUITools.SetActive(waitingPanel.gameObject, false);
			NGUITools.SetActive(noPlayersLabel.gameObject, false);
		}

		void Update()
		{
			PrepareGUI();

			if (waitingForRepositionTable)
			{
				if (leaderboardOpened)
				{
					leaderboardTable.Reposition();
					UIScrollView scrollView = leaderboardTable.GetComponent(typeof(UIScrollView)) as UIScrollView;
					scrollView.ResetPosition();
				}
				waitingForRepositionTable = false;
			}

			if (tableJustLoaded)
			{
				tableJustLoaded = false;
				waitingForRepositionTable = true;
			}

			if (EventManager.Instance == null)
			{
				Logger.LogInfo("EventManager.Instance == null");
				return;
			}

			if (leaderboardLoading && EventManager.Instance.LeaderboardPrepared)
			{
				leaderboardOpened = true;
				leaderboardLoading = false;
				tableLoaded = false;
			}
			else if (leaderboardOpened && !EventManager.Instance.LeaderboardPrepared)
			{
				// If the board stops being prepared while shown, the page drops back to loading
				// and waits for it again.
				leaderboardOpened = false;
				leaderboardLoading = true;
				tableLoaded = false;
			}


			if (!tableLoaded && leaderboardOpened)
			{
				// Rows are built into a list first and only attached after ClearTable has removed
				// the old ones.
				List<SocialPlayerGUI> guiLines = new List<SocialPlayerGUI>();

				foreach (LeaderBoardPlayerInfo player in EventManager.Instance.Leaderboard)
				{
					Logger.LogInfo(player.ID + " " + player.GetScore(VelvoNia.Helpers.ScoreTypes.Events).ToString() + " " + player.Name);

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

					// The logged player's row is cloned from playerLine and all others from
					// otherPlayerLine.
					if (player.ID == SocialEx.Instance.Player.ID)
					{
						line = Instantiate(playerLine) as SocialPlayerGUI;
						playerType = SocialPlayerGUI.PlayerType.LoggedPlayer;
					}
					else
					{
						line = Instantiate(otherPlayerLine) as SocialPlayerGUI;
						playerType = SocialPlayerGUI.PlayerType.EventPlayer;
					}


					line.FillPlayerInfo(player, VelvoNia.Helpers.ScoreTypes.Events, playerType);
					NGUITools.SetActive(line.gameObject, true);
					guiLines.Add(line);

					// After the player at position 25, when the board has more than 25 entries,
					// one extra row filled with a null player is added, so 30 entries give 31
					// rows.
					if (player.Position == top_score_count && EventManager.Instance.Leaderboard.Count > top_score_count)
					{
						line = Instantiate(otherPlayerLine) as SocialPlayerGUI;
						line.FillPlayerInfo(null, VelvoNia.Helpers.ScoreTypes.Events, playerType);
						NGUITools.SetActive(line.gameObject, true);
						guiLines.Add(line);
					}
				}

				ClearTable();

				for (int i = 0; i < guiLines.Count; i++)
				{
					guiLines[i].transform.parent = leaderboardTable.transform;
					guiLines[i].transform.localScale = new Vector3(1f, 1f, 1f);
					// Rows are stacked 105 units apart from the top, so row 3 sits at y = -315.
					guiLines[i].transform.localPosition = new Vector3(0, -105 * i, 0);
				}
				tableLoaded = true;
				tableJustLoaded = true;
			}
		}

		void LateUpdate()
		{

		}

		/// <summary>
		/// Hides both template lines every frame so that only their clones appear.
		/// </summary>
		void PrepareGUI()
		{
			if (leaderboardLoading)
			{
				NGUITools.SetActive(waitingPanel.gameObject, true);
				NGUITools.SetActive(noPlayersLabel.gameObject, false);
				NGUITools.SetActive(leaderboardTable.gameObject, false);
			}
			else if (leaderboardOpened)
			{
				NGUITools.SetActive(waitingPanel.gameObject, false);
				NGUITools.SetActive(leaderboardTable.gameObject, true);
				if (EventManager.Instance != null)
				{
					if (EventManager.Instance.Leaderboard != null && EventManager.Instance.Leaderboard.Count>0)
					{
						NGUITools.SetActive(noPlayersLabel.gameObject, false);
					}
					else
					{
						NGUITools.SetActive(noPlayersLabel.gameObject, true);
					}
				}
				else
				{
					NGUITools.SetActive(noPlayersLabel.gameObject, false);
				}
			}

			NGUITools.SetActive(playerLine.gameObject, false);
			NGUITools.SetActive(otherPlayerLine.gameObject, false);
		}

		/// <summary>
		/// Destroys every table child except the two templates, which must stay because later
		/// builds clone them.
		/// </summary>
		void ClearTable()
		{
			for (int i = leaderboardTable.transform.childCount; i > 0; --i)
			{
				Transform go = leaderboardTable.transform.GetChild(i - 1);
				if (go != playerLine.gameObject.transform && go != otherPlayerLine.gameObject.transform)
				{
					Destroy(go.gameObject);
				}
			}
		}
	}
}
