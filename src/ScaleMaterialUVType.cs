// WeaponLaser scales U for SM_U and V for any other mode but SM_None.
public enum ScaleMaterialUVType
{
	SM_None,
	SM_U,
	SM_V
}
