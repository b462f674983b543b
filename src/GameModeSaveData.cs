/*
 * Serializable best score and best kill percentage for one game mode.
 */
using UnityEngine;

[System.Serializable]
public class GameModeSaveData
{
	public int score_high;
	public int kill_percentage_high;
} // class
