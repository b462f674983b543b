/*
 * Special weapon with no behaviour: setup, activation and death downgrade do nothing.
 */
using System;

[Serializable]
public class PlayerSpecialWeaponLife : PlayerSpecialWeapon
{
	public override void InitWeapon()
	{
	}

	public override void ActivateWeapon()
	{
	}

	public override void DowngradeWeaponOnDeath()
	{
	}
}
