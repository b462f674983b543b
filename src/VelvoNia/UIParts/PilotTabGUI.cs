/*
 * Shows the player's name on a pilot tab and lets them change it once. Until SocialEx reports
 * player data ready a waiting panel is shown. The change button opens PlayerNickNamePageGUI when
 * the player is online and no stored flag says a change already happened; otherwise it shows the
 * offline page or the one-chance panel. The nickname page calls ReloadData by message on both
 * success and cancel, and Update then refreshes the label, stores the name and reloads
 * leaderboards.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using VelvoNia.Helpers;

namespace VelvoNia.UIParts
{
    public class PilotTabGUI : MonoBehaviour
    {
        public UILabel NameLabel;
        public UIButton ChangeNameButton;
        public PlayerNickNamePageGUI nickNamePage;
        public InternetErrorGUI internetErrorPage;
        public UIPanel waitingPanel;
        public UIPanel oneChancePanel;

        /// <summary>
        /// Flags set by clicks and callbacks and acted on in Update.
        /// </summary>
        private bool reload;
        private bool loading;
        private bool showMessage;

        void OnEnable()
        {
            loading = true;
            NGUITools.SetActive(internetErrorPage.gameObject, false);
            // Replacing the list instead of adding to it keeps repeated enables from stacking
            // click handlers.
            ChangeNameButton.onClick = new List<EventDelegate>();
            ChangeNameButton.onClick.Add(new EventDelegate(ChangeNameButtonClick));
        }

        void OnDisable()
        {
            NGUITools.SetActive(internetErrorPage.gameObject, false);
        }

        void ReloadData()
        {
            reload = true;
        }

        void ChangeNameButtonClick()
        {
            Logger.LogInfo("ChangeNameButtonClick");
            string changedValue = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("playerChangedName");
            if (!ConnectionChecker.Instance.Connected)
            {
                NGUITools.SetActive(internetErrorPage.gameObject, true);
            }
            else
            {
                bool playerChangedName = false;
                // The nickname page stores this flag as true.ToString(), which bool.TryParse reads
                // back; a missing or unparsable value counts as not yet changed.
                if (string.IsNullOrEmpty(changedValue) || !bool.TryParse(changedValue, out playerChangedName) || !playerChangedName)
                {
                    // When player data is not ready, the click does nothing.
                    if (SocialEx.Instance != null && SocialEx.Instance.PlayerDataPrepared)
                    {
                        // Both outcomes route to ReloadData, so even a cancel refreshes the name
                        // and reloads leaderboards.
                        nickNamePage.SetCallbackObject(gameObject, "ReloadData", "ReloadData");
                        nickNamePage.gameObject.SetActive(true);
                    }
                }
                else
                {
                    showMessage = true;
                }
            }
        }

        void Update()
        {
            NGUITools.SetActive(waitingPanel.gameObject, loading);
            // Fills the label once, on the first frame the player data is ready.
            if (loading && SocialEx.Instance != null && SocialEx.Instance.PlayerDataPrepared)
            {
                NameLabel.text = SocialEx.Instance.Player.Name;
                loading = false;
            }
            if (reload)
            {
                reload = false;
                NameLabel.text = SocialEx.Instance.Player.Name;
                 CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("player_name", SocialEx.Instance.Player.Name);
                SocialEx.Instance.ReloadLeaderBoards();
            }
            if (showMessage)
            {
                showMessage = false;
                NGUITools.SetActive(oneChancePanel.gameObject, true);
            }
        }
    }
}
