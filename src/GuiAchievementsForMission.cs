/*
 * Fills the child achievement item widgets and optional labels for one mission, part and
 * difficulty in arcade mode. Awake caches the child items once. If update_on_enable is set,
 * OnEnable takes the selected mission from Missions and globals when none is assigned, then
 * refreshes. SetMissionInfo only stores values, so UpdateGui must follow it;
 * OnUpdateFromSelectedMission does both steps from the current selection.
 */
using UnityEngine;

[System.Serializable]
public class GuiAchievementsForMission : MonoBehaviour
{
    public MissionId mission_id = MissionId.NONE;
    public int mission_part = 1;
    public eDifficulty difficulty = eDifficulty.EASY;
    public UILabel score_label;
    public UILabel mission_name_label;
    public UILabel recommended_plane_label;
    public bool update_on_enable = false;

    private GuiAchievementItem[] m_gui_achievement_items;

    public virtual void Awake()
    {
        // Collected only once, using the default that skips inactive children, so items added or
        // activated later are not included.
        m_gui_achievement_items = gameObject.GetComponentsInChildren<GuiAchievementItem>();
    }

    public virtual void OnEnable()
    {
        if (!update_on_enable)
        {
            return;
        }

        // NONE marks an unassigned mission, so a mission set in the inspector is kept and only an
        // empty one takes the current selection.
        if (mission_id == MissionId.NONE)
        {
                mission_id = Missions.s_mission_id; 
                mission_part = Missions.s_mission_part;
                difficulty = globals.GetDifficultyModulo(); 
        }

        UpdateGui();
    }

    public virtual void UpdateGui()
    {
        if (mission_id == MissionId.NONE)
        {
            return;
        }

        if (m_gui_achievement_items == null)
        {
            return;
        }

        Achievement[] achievements = Achievements.GetAchievementsForMission(mission_id, mission_part, difficulty, eGameMode.GM_ARCADE);

        // Item i gets achievement i; extra items get null, for example 3 items and 2 achievements
        // leave the third empty, and achievements beyond the item count are not shown.
        for (int i = 0; i < m_gui_achievement_items.Length; ++i)
        {
            m_gui_achievement_items[i].SetAchievement( ((achievements != null) && (i < achievements.Length)) ? achievements[i] : null );
            m_gui_achievement_items[i].UpdateGui();
        }

        if (score_label)
        {
            score_label.text = "1000"; //default
        }

        if (mission_name_label)
        {
            // The part index is zero-based, so index 0 is shown as #1.
            mission_name_label.text = Localization.Get("MISSION") + " #" + (Missions.GetMissionPartIx(mission_id, mission_part, (int)difficulty) + 1).ToString();
        }

        if (recommended_plane_label)
        {
            MissionPartData mission_part_data = Missions.GetMissionPartData(mission_id, mission_part, (int)difficulty);
            // The label is hidden when there is no part data or no recommended plane.
            if (mission_part_data && mission_part_data.recommended_plane != PlayerPlaneType.PPT_NONE)
            {
                recommended_plane_label.gameObject.SetActive(true);
                recommended_plane_label.text = string.Format(Localization.Get("Recommended_X_plane"), Localization.Get(mission_part_data.recommended_plane.ToString()));
            }
            else
            {
                recommended_plane_label.gameObject.SetActive(false);
            }
        }
    }

    public virtual void SetMissionInfo(MissionId _mission_id, int _mission_part, eDifficulty _difficulty)
    {
        mission_id = _mission_id;
        mission_part = _mission_part;
        difficulty = _difficulty;
    }

    public virtual void OnUpdateFromSelectedMission()
    {
        mission_id = Missions.s_mission_id;
        mission_part = Missions.s_mission_part;
        difficulty = globals.GetDifficultyModulo();

        UpdateGui();
    }

}
