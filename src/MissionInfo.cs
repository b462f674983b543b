/*
 * Static description of one mission: two display-name parts, a game-center id, a loading-screen
 * name, the id and the scene file name. The constructor fills it once, and it is read through
 * Missions.s_mission_info_list.
 */
using System;

[Serializable]
public class MissionInfo
{
    public string mission_name = "";

    public string mission_name_2 = "";

    public string game_center_id = "";

    public MissionId mission_id;

    public string scene_filename = "";

    public string loading_screen_name = "";

    public MissionInfo(string _mission_name, string _mission_name_2, string _game_center_id, string _loading_screen_name, MissionId _mission_id, string _scene_filename)
    {
        mission_name = _mission_name;
        mission_name_2 = _mission_name_2;
        game_center_id = _game_center_id;
        loading_screen_name = _loading_screen_name;
        mission_id = _mission_id;
        scene_filename = _scene_filename;
    }
}
