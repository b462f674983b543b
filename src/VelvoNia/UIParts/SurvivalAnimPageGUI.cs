/*
 * Shows a survival-mode result page with a plane and a flag placed along a track scaled by
 * endDistance. On enable it reads the stored last, last-max and max distances from ObscuredPrefs
 * and sets up both animations. Start waits for player data, then fills the name label. Update
 * starts the flag once the plane passes it.
 */
using UnityEngine;
using System.Collections;

namespace VelvoNia.UIParts
{
    public class SurvivalAnimPageGUI : MonoBehaviour {
        public AnimatedObject flag;
        public AnimatedObject plane;
        private float speed = 1f;
        public UILabel playerNameLabel;

        public float endDistance;
        /// <summary>
        /// Static, so a name fetched once is reused by OnEnable on later enables.
        /// </summary>
        private static string playerName;

        IEnumerator Start() 
        {
            while (SocialEx.Instance == null || !SocialEx.Instance.PlayerDataPrepared)
                yield return null;
            playerName = SocialEx.Instance.Player.Name;
            playerNameLabel.text = playerName;
        }

        void OnEnable() 
        {
            playerNameLabel.text = playerName;
            int last = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("s_last_distance_survival", -1);
            // Resetting to -1 means a run animates only once; later enables show the static max.
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("s_last_distance_survival", -1);
            int lastMax = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("s_last_max_distance_survival", 0);
            int max = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("s_max_distance_survival", 0);
            if (last > -1) {
                // Clamped to 0.5–1, e.g. last 300 over endDistance 1000 gives 0.3, raised to 0.5.
                speed = (float)last / endDistance;
                if (speed > 1f)
                    speed = 1f;
                if (speed < 0.5f)
                    speed = 0.5f;
                // The flag advances only when the run beats the previous max.
                if (lastMax < last)
                {
                    flag.InitAnimation((float)lastMax / endDistance, (float)last / endDistance, speed);
                }
                else
                {
                    flag.InitAnimation((float)lastMax / endDistance, (float)lastMax / endDistance, speed);
                }
                plane.InitAnimation(0f, ((float)last / endDistance), speed);
                plane.StartAnimation();
            } else {
                plane.InitAnimation(0f, 0f, 0f);
                flag.InitAnimation((float)max / endDistance, (float)max / endDistance, 0f);
            }
        }

        void Update() 
        {
            if (plane.IsRunning && !flag.IsRunning && plane.GetAnimationRatio() > flag.GetAnimationRatio())
                flag.StartAnimation();
        }
    }
}
