// Indexes ai_controller_spline's 32 weapon slots; slot 0 falls back to the prefab's own weapons.
public enum EnemyWeaponType
{
	EWT_DEFAULT = 0
}
