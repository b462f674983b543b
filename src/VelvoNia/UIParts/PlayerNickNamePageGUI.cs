/*
 * Lets the player choose a nickname and reports the outcome to a caller page. Confirm rejects
 * names starting with "guest" or containing a blocked word, then asks EventManager to save the
 * name; on a wrongInput answer a unique suggestion is fetched and placed in the input. Results
 * from clicks and async callbacks are kept as flags and handled in Update, which stores a
 * preference flag, sends the success or fail message to the page given by SetCallbackObject and
 * hides this page. SetCallbackObject must run before any result is handled, since Update sends to
 * parentPage.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using VelvoNia.Objects;
using VelvoNia.Helpers;

namespace VelvoNia.UIParts
{
    public class PlayerNickNamePageGUI : MonoBehaviour
    {
        public UIInput NameInput;
        public UILabel NameExistsLabel;
        public UIButton ConfirmButton;
        public UIButton CancelButton;
        public UIPanel waitingPanel;
        public UIPanel oneChancePanel;

        public BlockedWords blockedWords;

        /// <summary>
        /// Page and method names from SetCallbackObject; Update sends the chosen method name to
        /// parentPage with SendMessage.
        /// </summary>
        GameObject parentPage;
        string successCallback;
        string failCallback;

        /// <summary>
        /// English messages that also serve as Localization keys.
        /// </summary>
        string usedNameText = "The name you entered is already in use recommends using the following name";
        string guestNameText = "Sorry name cant start with Guest Type another name please";
        string blockedNameText = "Sorry name is blocked";
        /// <summary>
        /// The name being entered, or the server's suggestion once GenerateUniqueNick returns.
        /// </summary>
        string nameText = string.Empty;
        /// <summary>
        /// Each error flag selects a message in Update; ConfirmButtonClick clears all three first.
        /// </summary>
        bool guestNameTyped;
        bool blockedNameTyped;
        bool nameExists;
        bool loading;
        /// <summary>
        /// Set by the suggestion callback so Update writes the new name into the input.
        /// </summary>
        bool justLoaded;
        bool getUniqueName;
        bool callSuccessCallback;
        bool callFailCallback;

        void Start()
        {
        }

        void OnEnable()
        {
            loading = false;
            justLoaded = false;
            getUniqueName = false;
            callSuccessCallback = false;
            callFailCallback = false;
            guestNameTyped = false;
            blockedNameTyped = false;
            nameExists = false;
            // Prefills the current name when player data is ready; otherwise the last entered text
            // stays.
            if (SocialEx.Instance.PlayerDataPrepared)
                nameText = SocialEx.Instance.Player.Name;
            Logger.LogInfo("PlayerNickNamePageGUI OnEnable");
            NGUITools.SetActive(oneChancePanel.gameObject, true);
            NameInput.value = nameText;
            ConfirmButton.onClick = new List<EventDelegate>();
            ConfirmButton.onClick.Add(new EventDelegate(ConfirmButtonClick));
            CancelButton.onClick = new List<EventDelegate>();
            CancelButton.onClick.Add(new EventDelegate(CancelButtonClick));
        }

        void OnDisable()
        {
            Logger.LogInfo("OnDisable");
            loading = false;
            justLoaded = false;
            getUniqueName = false;
            callSuccessCallback = false;
            callFailCallback = false;
            guestNameTyped = false;
            blockedNameTyped = false;
            nameExists = false;
        }

        void ConfirmButtonClick()
        {
            Logger.LogInfo("ConfirmButtonClick");
            nameExists = false;
            guestNameTyped = false;
            blockedNameTyped = false;
            nameText = NameInput.value;
            // Case-insensitive prefix test: "GuestPilot" is rejected, "MyGuest" is not.
            if (NameInput.value.ToLower().StartsWith("guest"))
            {
                guestNameTyped = true;
                return;
            }
            if (CheckIfWordIsBlocked(NameInput.value))
            {
                blockedNameTyped = true;
                return;
            }
            // On a wrongInput answer loading stays set, so the waiting panel remains until the
            // suggestion arrives.
            loading = true;
            EventManager.Instance.SavePlayerNickName(NameInput.value, SocialEx.Instance.Player.ID, response =>
            {
                if (response == EventManager.SaveEventDataResponse.wrongInput)
                {
                    Logger.LogInfo("if (response == EventManager.SaveEventDataResponse.wrongInput)");
                    getUniqueName = true;
                }
                else if (response == EventManager.SaveEventDataResponse.ok)
                {
                    Logger.LogInfo("else if (response == EventManager.SaveEventDataResponse.ok)");
                    loading = false;
                    callSuccessCallback = true;
                }
                else
                {
                    Logger.LogInfo("else");
                    loading = false;
                    callFailCallback = true;
                }
            });
        }

        void CancelButtonClick()
        {
            Logger.LogInfo("CancelButtonClick");
            callFailCallback = true;
        }

        void Update()
        {
            NGUITools.SetActive(waitingPanel.gameObject, loading);
            // Only one message shows; priority is name in use, then guest prefix, then blocked
            // word.
            if (nameExists)
                NameExistsLabel.text = Localization.Get(usedNameText);
            else if (guestNameTyped)
                NameExistsLabel.text = Localization.Get(guestNameText);
            else if (blockedNameTyped)
                NameExistsLabel.text = Localization.Get(blockedNameText);
            NGUITools.SetActive(NameExistsLabel.gameObject, nameExists || guestNameTyped || blockedNameTyped);
            if (justLoaded) 
            {
                justLoaded = false;
                NameInput.value = nameText;
                NameInput.UpdateLabel();
            }
            if (getUniqueName)
            {
                getUniqueName = false;
                GenerateUniqueNick();
            }
            //processing results and callbacks
            if (callSuccessCallback)
            {
                callSuccessCallback = false;
                // Marks the one-time change as used; PilotTabGUI reads this key.
                ObscuredPrefs.SetString("playerChangedName", true.ToString());
                SocialEx.Instance.Player.Name = nameText;
                parentPage.transform.SendMessage(successCallback, null, SendMessageOptions.DontRequireReceiver);
                NGUITools.SetActive(gameObject, false);
            }
            if (callFailCallback)
            {
                callFailCallback = false;
                // Cancel and any non-ok, non-wrongInput answer share this path.
                ObscuredPrefs.SetString("playerDontWantChangeName", true.ToString());
                parentPage.transform.SendMessage(failCallback, null, SendMessageOptions.DontRequireReceiver);
                NGUITools.SetActive(gameObject, false);
            }
        }

        public void SetCallbackObject(GameObject parentGO, string successMethodName, string failMethodName)
        {
            parentPage = parentGO;
            successCallback = successMethodName;
            failCallback = failMethodName;
        }

        /// <summary>
        /// Requests a free name based on the typed one; the reply replaces the input and shows the
        /// name-in-use message.
        /// </summary>
        void GenerateUniqueNick()
        {
            loading = true;
            EventManager.Instance.GetUniquePlayerNickName(NameInput.value, newName =>
            {
                Logger.LogInfo("EventManager.Instance.GetUniquePlayerNickName(NameInput.value, newName => {");
                nameText = newName;
                nameExists = true;
                loading = false;
                justLoaded = true;
            });
        }


        /// <summary>
        /// Case-insensitive substring match against every listed word, so an entry "bad" also
        /// blocks "Badger". With no list, nothing is blocked.
        /// </summary>
        public bool CheckIfWordIsBlocked(string name)
        {
            if (blockedWords != null && blockedWords.list != null)
            {
                foreach (string item in blockedWords.list)
                {
                    if (name.ToLower().Contains(item.ToLower()))
                        return true;
                }
            }
            return false;
        }
    }
}
