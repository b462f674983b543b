/*
 * Registers itself as the shared instance, reports the level as loaded and hides itself; once
 * reactivated, its OnGUI resets time scale and loads the game-over level.
 */
using System;
using UnityEngine;

[Serializable]
public class gui_game_over : MonoBehaviour
{
    public GUISkin mySkin;

    [NonSerialized]
    public static gui_game_over s_instance;

    // Use this for initialization
    public virtual void Awake()
    {
        s_instance = this;
        globals.LevelLoaded();
        this.gameObject.SetActive(false);
    }

    public virtual void OnGUI()
    {
        GUI.skin = this.mySkin;
        // Time scale goes back to 1 so the loaded level does not start paused or slowed.
        Time.timeScale = 1.0f;
        globals.LoadLevelMy(globals.s_gameover_level_ix, false);
    }
}
