/*
 * Serializable pairs that link an enemy type, reward type or plane type to a texture; each
 * constructor starts its key at the NONE value, and GuiEvents looks icons up by these keys.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class EventIcon
{
    public Texture icon;
    public eEnemyType enemy_type;

    public EventIcon()
    {
        enemy_type = eEnemyType.NONE;
    }
}

[System.Serializable]
public class RewardIcon
{
    public Texture icon;
    public RewardType reward_type; //eRewardIcon

    public RewardIcon()
    {
        reward_type = RewardType.RT_NONE;
    }
}

[System.Serializable]
public class AirplaneIcon
{
    public Texture icon;
    public PlayerPlaneType airplane_type;

    public AirplaneIcon()
    {
        airplane_type = PlayerPlaneType.PPT_NONE;
    }
}
