using UnityEngine;

/// <summary>
/// A wingman flying beside the player (PlayerSpecialWeaponSidePlanes drives it). Its weapons are
/// side weapons: they fire without taking the player's weapon flags or ammo.
/// </summary>
[System.Serializable]
public class SidePlane : MonoBehaviour
{
	public PlayerSpecialWeapon weapon_1;
	public PlayerSpecialWeapon weapon_2;
	// How quickly the plane closes on its place beside the player, per second.
	public float follow_speed = 5.0f;
	private Transform m_animated_transform;

	public virtual void Awake()
	{
		if (weapon_1)
			weapon_1.SetSideWeapon(true);
		if (weapon_2)
			weapon_2.SetSideWeapon(true);
	}

	public virtual void ActivateSidePlane(bool _activate)
	{
		gameObject.SetActive(_activate);
	}

	public virtual void ActivateWeapon1(bool _activate)
	{
		if (weapon_1)
			weapon_1.ActivateWeapon(_activate);
	}

	public virtual void ActivateWeapon2(bool _activate)
	{
		if (weapon_2)
			weapon_2.ActivateWeapon(_activate);
	}

	public virtual void DeactivateWeapons()
	{
		ActivateWeapon1(false);
		ActivateWeapon2(false);
	}

	/// <summary>
	/// Follows an animated transform while its object is active, otherwise flies to _pos.
	/// </summary>
	public virtual void UpdateInternal(Vector3 _pos)
	{
		if (m_animated_transform && m_animated_transform.gameObject.activeInHierarchy)
		{
			transform.position = m_animated_transform.position;
			transform.rotation = m_animated_transform.rotation;
			return;
		}
		m_animated_transform = null;
		transform.position = Vector3.Lerp(transform.position, _pos, Mathf.Clamp01(follow_speed * Time.deltaTime));
		transform.rotation = player_controller.s_player_transform.rotation;
	}

	public virtual void SetAnimatedTransform(Transform _animated_transform)
	{
		m_animated_transform = _animated_transform;
	}

	public virtual void SetBulletsSpeedRatio(float _bullets_speed_ratio)
	{
		if (weapon_1)
			weapon_1.SetBulletsSpeedRatio(_bullets_speed_ratio);
		if (weapon_2)
			weapon_2.SetBulletsSpeedRatio(_bullets_speed_ratio);
	}

	// The player's bomb went off: the wingman's weapons fire their secondary shots.
	public virtual void OnBombFire()
	{
		if (weapon_1)
			StartCoroutine(weapon_1.OnSecondaryFire());
		if (weapon_2)
			StartCoroutine(weapon_2.OnSecondaryFire());
	}
}
