using UnityEngine;

/// <summary>
/// How an attack wants its enemies' weapons to shoot. attack_spline fills one shared instance
/// before each SetWeaponParams call, so a weapon copies the values instead of keeping the object.
/// </summary>
[System.Serializable]
public class WeaponAttackParams
{
	public float shoots_firerate;		// seconds between shots; 0 keeps the weapon's own
	public ShootDirectionType shoots_direction = ShootDirectionType.WEAPON_DEFINED;
	public float shoots_rotation;		// degrees about the up axis added to the cannons' aim
	public float shoots_rotation_spread;	// the wave's aim spread, shared out by shoots_delta
	public float shoots_delay;			// seconds before the first shot
	public float shoots_time;			// seconds of shooting; 0 is no limit
	public float shoots_delta;			// the attacker's place in its wave, 0..1

	public virtual void SetParams(float _firerate, ShootDirectionType _direction, float _rotation, float _rotation_spread, float _delay, float _time, float _delta)
	{
		shoots_firerate = _firerate;
		shoots_direction = _direction;
		shoots_rotation = _rotation;
		shoots_rotation_spread = _rotation_spread;
		shoots_delay = _delay;
		shoots_time = _time;
		shoots_delta = _delta;
	}
}
