/*
 * Serializable record pairing a game object with its active-enemy type, which defaults to an air
 * enemy.
 */
using UnityEngine;

[System.Serializable]
public class ActiveEnemyInfo {
	public GameObject m_enemy_go;
	public eActiveEnemyType m_enemy_type;
	
	public ActiveEnemyInfo (){
		m_enemy_type = eActiveEnemyType.AET_ENEMY_AIR;
	}
	
	/// <summary>
	/// True for the player air and player ground types; every other type counts as enemy side.
	/// </summary>
	public virtual bool IsPlayerSide (){
		bool result = m_enemy_type == eActiveEnemyType.AET_PLAYER_AIR;
		if (result == false){
			result = m_enemy_type == eActiveEnemyType.AET_PLAYER_GROUND;
		}
		return result;
	}
} // class
