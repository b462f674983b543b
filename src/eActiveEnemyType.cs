// Indexes globals' nine enemy counters: slot 4 counts every enemy-side object, 7 every
// player-side one, 8 all of them. AET_PLAYER stands for the player plane and is never counted.
public enum eActiveEnemyType
{
	AET_ENEMY_AIR = 0,
	AET_ENEMY_GROUND = 1,
	AET_ENEMY_ALL = 4,
	AET_PLAYER_AIR = 5,
	AET_PLAYER_GROUND = 6,
	AET_PLAYER_ALL = 7,
	AET_PLAYER = 8
}
