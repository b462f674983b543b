// Unity layer numbers, compared with GameObject.layer. Water is Unity's built-in layer 4 (the
// layer ExplosionSet and bullet treat as water); the others are layers no script gives another
// meaning to.
public enum eLayer
{
	El_Water = 4,
	El_Ground = 8,
	El_Terrain_Model = 11,
	El_Volumetrics_only = 13
}
