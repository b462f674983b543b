/*
 * Collects the player's full name, phone, address and Post values for a reward order tied to a
 * plane type. On enable it copies stored player values into text buffers and, if any is empty,
 * first fetches the player record through ParseDBAdapter; Update then copies the buffers into the
 * inputs. The next-button handler checks the phone, writes the inputs back to the player and saves
 * the order through SavingManager and EventManager.
 */
using UnityEngine;
using VelvoNia.Objects;
using VelvoNia.Helpers;
using VelvoNia.Wrappers;

namespace VelvoNia.UIParts
{
    public class PlayerAddressPageGUI : MonoBehaviour
    {
        public UIInput NameInput;
        public UIInput PhoneInput;
        public UIInput AddressInput;
        public UIInput PostInput;
        public UILabel WrongPhoneLabel;
        public UIPanel waitingPanel;


        /// <summary>
        /// Placeholders kept for any field the player record leaves empty.
        /// </summary>
        string nameText = "...";
        string phoneText = "...";
        string addressText = "...";
        string postText = "...";
        bool wrongPhone;
        bool loading;
        bool reload;
        /// <summary>
        /// Plane type of the reward; stays empty unless SetPlaneTypeAsReward is called before the
        /// order is saved.
        /// </summary>
        string plane_type = string.Empty;

        void OnEnable()
        {
            if (SocialEx.Instance != null && SocialEx.Instance.PlayerDataPrepared)
            {
                Logger.LogInfo("if (SocialEx.Instance != null && SocialEx.Instance.PlayerDataPrepared)");
                // When any field is empty, the record is fetched again and replaces SocialEx's
                // copy before refilling; fields still empty keep their placeholder.
                if (!FillPlayerData())
                {
                    loading = true;
                    Logger.LogInfo("if (!FillPlayerData())");
                    ParseDBAdapter.GetPlayerInfo(SocialEx.Instance.Player.ID, playerInfo =>
                    {
                        SocialEx.Instance.Player = playerInfo;
                        FillPlayerData();
                        loading = false;
                        reload = true;
                    });
                }
                else reload = true;
            }
            else Logger.LogInfo("!!!!!if (SocialEx.Instance != null && SocialEx.Instance.PlayerDataPrepared)");
        }

        void Update()
        {
            NGUITools.SetActive(waitingPanel.gameObject, loading);
            NGUITools.SetActive(WrongPhoneLabel.gameObject, wrongPhone);
            // Inputs are written here from the buffers on the reload flag, and UpdateLabel redraws
            // each with its new value.
            if (reload)
            {
                reload = false;
                NameInput.value = nameText;
                NameInput.UpdateLabel();
                PhoneInput.value = phoneText;
                PhoneInput.UpdateLabel();
                AddressInput.value = addressText;
                AddressInput.UpdateLabel();
                PostInput.value = postText;
                PostInput.UpdateLabel();
            }
        }

        void OnNextButtonClick()
        {
            // A rejected number shows WrongPhoneLabel through Update and nothing is saved.
            wrongPhone = !EventManager.Instance.CheckPhoneNumber(PhoneInput.value);
            if (wrongPhone)
            {
                Logger.LogInfo(PhoneInput.value);
                return;
            }
            SocialEx.Instance.Player.FullName = NameInput.value;
            SocialEx.Instance.Player.Phone = PhoneInput.value;
            SocialEx.Instance.Player.Address = AddressInput.value;
            SocialEx.Instance.Player.Post = PostInput.value;
            // BeforeSaveOrder runs before the request; OnOrderSaved runs only on an ok response.
            SavingManager.Instance.BeforeSaveOrder(plane_type, SocialEx.Instance.Player);
            EventManager.Instance.SaveOrder(plane_type, SocialEx.Instance.Player, res =>
            {
                if (res == EventManager.SaveEventDataResponse.ok)
                {
                    SavingManager.OnOrderSaved(plane_type, SocialEx.Instance.Player.ID);
                }
            });
            // Sent as soon as the request starts, without waiting for its result.
            transform.root.SendMessage("OnSavedOrder", null, SendMessageOptions.DontRequireReceiver);
        }


        /// <summary>
        /// Returns true only when all four fields are non-empty; non-empty ones are copied even
        /// when it returns false.
        /// </summary>
        bool FillPlayerData()
        {
            bool filled = true;
            if (!string.IsNullOrEmpty(SocialEx.Instance.Player.FullName)) 
                nameText = SocialEx.Instance.Player.FullName;
            else
                filled = false;
            if (!string.IsNullOrEmpty(SocialEx.Instance.Player.Phone)) 
                phoneText = SocialEx.Instance.Player.Phone;
            else
                filled = false;
            if (!string.IsNullOrEmpty(SocialEx.Instance.Player.Address)) 
                addressText = SocialEx.Instance.Player.Address;
            else
                filled = false;
            if (!string.IsNullOrEmpty(SocialEx.Instance.Player.Post)) 
                postText = SocialEx.Instance.Player.Post;
            else
                filled = false;
            return filled;
        }

        public void SetPlaneTypeAsReward(string planeType)
        {
            plane_type = planeType;
        }
    }
}
