/*
 * Serializable pair of a player name and an integer score.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerScoreData
{
    public string player_name;
    public int score;
}
