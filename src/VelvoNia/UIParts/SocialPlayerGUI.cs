/*
 * Fills one row of a social list with a player's name, rank and score. The first overload takes a
 * leaderboard entry and a score type and clears the labels when the entry is null; the second
 * takes a social player and always shows the survival score. Rows of type FriendToInvite show only
 * the name, and both overloads record the player's ID.
 */
using UnityEngine;
using VelvoNia.Objects;
using VelvoNia.Helpers;

namespace VelvoNia.UIParts
{
    public class SocialPlayerGUI : MonoBehaviour
    {
        /// <summary>
        /// Of these kinds, FriendToInvite alone changes which labels are filled here.
        /// </summary>
        public enum PlayerType
        {
            LoggedPlayer,
            PlayingFriend,
            FriendToInvite,
            EventPlayer
        }

        public UIButton InviteButton;
        public UIButton ChallengeButton;
        public UITexture PhotoSprite;
        public UILabel NameLabel;
        public UILabel ScoreLabel;
        public UILabel OrderLabel;

        string player_id { get; set; }
        string fb_id { get; set; }

        public void FillPlayerInfo(LeaderBoardPlayerInfo playerInfo, ScoreTypes scoreType, PlayerType guiType)
        {
            if (playerInfo != null)
            {
                NameLabel.text = playerInfo.Name;
                if (guiType != PlayerType.FriendToInvite)
                {
                    OrderLabel.text = playerInfo.Position.ToString();
                    ScoreLabel.text = playerInfo.GetScore(scoreType).ToString();
                }
            }
            else
            {
                NameLabel.text = string.Empty;
                if (guiType != PlayerType.FriendToInvite)
                {
                    OrderLabel.text = string.Empty;
                    ScoreLabel.text = string.Empty;
                }
            }
            // With a null entry the stored ID keeps its previous value.
            if (playerInfo != null)
                player_id = playerInfo.ID;
        }
        public void FillPlayerInfo(SocialPlayerInfo playerInfo, PlayerType guiType)
        {
            NameLabel.text = playerInfo.Name;
            if (guiType != PlayerType.FriendToInvite)
            {
                // This overload leaves the rank label untouched.
                ScoreLabel.text = playerInfo.GetScore(ScoreTypes.Survival).ToString();
            }
            player_id = playerInfo.ID;
        }
    }
}
