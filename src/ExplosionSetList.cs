using System;
using UnityEngine;

/// <summary>
/// The level's explosion sets, indexed by eExplosionSetType, and the effects every falling wreck
/// shares: the smoke of falling parts and planes and the falling plane's sound.
/// </summary>
[Serializable]
public class ExplosionSetList : MonoBehaviour
{
	[NonSerialized]
	public static ExplosionSetList s_instance;

	public ExplosionSet[] explosion_sets;
	public GameObject falling_part_particle;
	public GameObject falling_plane_particle;
	public AudioSource falling_sound_plane;

	public static void ClearStaticData()
	{
		s_instance = null;
	}

	public virtual void Awake()
	{
		s_instance = this;
	}

	/// <summary>
	/// Also answers before the list's Awake, as enemies ask while the level is being made.
	/// </summary>
	public static ExplosionSet GetExplosionSet(eExplosionSetType _explosion_set_type)
	{
		if (!s_instance)
			s_instance = (ExplosionSetList)FindObjectOfType(typeof(ExplosionSetList));
		int ix = (int)_explosion_set_type;
		if (!s_instance || s_instance.explosion_sets == null || ix < 0 || ix >= s_instance.explosion_sets.Length)
			return null;
		return s_instance.explosion_sets[ix];
	}
}
