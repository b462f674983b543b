/*
 * Adds groups of child pieces that break off according to the kind of damage, instead of this
 * piece falling itself. Init and OnSpawn cover the base children and all three extra arrays, and
 * Init also replaces explosion_ground with the instance that CreatePrefabInstance returns.
 * OnDamageFallingParts never calls the base version, so this piece stays attached and only its
 * children fall.
 */
using UnityEngine;

[System.Serializable]
public class FallingPartWithChilds : FallingPart
{
	public FallingPart[] damaged_parts = null;
	public FallingPart[] destroyed_parts = null;
    public FallingPart[] ground_explosion_parts = null;
    public explosion explosion_ground = null;

    public override void Init(destroyable _destroyable_root, ExplosionSet _explosion_set)
    {
        base.Init(_destroyable_root, _explosion_set);

        for (int i = 0; i < damaged_parts.Length; i++)
            damaged_parts[i].Init(_destroyable_root, _explosion_set);

        for (int i = 0; i < destroyed_parts.Length; i++)
            destroyed_parts[i].Init(_destroyable_root, _explosion_set);

        for (int i = 0; i < ground_explosion_parts.Length; i++)
            ground_explosion_parts[i].Init(_destroyable_root, _explosion_set);

        explosion_ground = explosion.CreatePrefabInstance(explosion_ground);
    }
	
	public override void OnSpawn()
    {
        base.OnSpawn();

        for (int i = 0; i < damaged_parts.Length; i++)
            damaged_parts[i].OnSpawn();

        for (int i = 0; i < destroyed_parts.Length; i++)
            destroyed_parts[i].OnSpawn();

        for (int i = 0; i < ground_explosion_parts.Length; i++)
            ground_explosion_parts[i].OnSpawn();
    }

	/// <summary>
	/// Returns true if at least one child started falling. Random.Range(0, 2) yields 0 or 1, so
	/// each coin flip is 50%. The flip comes before the call, so it is drawn even for children that
	/// have already fallen, and those return false.
	/// </summary>
	public override bool OnDamageFallingParts(Vector3 _speed_vector, FallingDamageType _falling_damage_type)
	{
        int i;
		bool fallen = false;

		if (_falling_damage_type == FallingDamageType.FDT_DESTROY)
		{
			for (i = 0; i < damaged_parts.Length; i ++)
            {
                if (UnityEngine.Random.Range(0, 2) != 0 && damaged_parts[i].OnDamageFallingParts(_speed_vector, _falling_damage_type))
                {
                    
                    fallen = true;
                }
            }

            // Exactly one destroyed part, picked at random, is tried. If that part has already
            // fallen, nothing else falls from this group.
            if (destroyed_parts.Length > 0)
            {
                int item = Random.Range(0, destroyed_parts.Length);
                if (destroyed_parts[item].OnDamageFallingParts(_speed_vector, _falling_damage_type))
                {

                    fallen = true;
                }
            }
		}
        else if (_falling_damage_type == FallingDamageType.FDT_GROUND_EXPLOSION)
        {
            if (explosion_ground)
                explosion_ground.OnExplosion(m_transform.position);

            for (i = 0; i < damaged_parts.Length; i++)
                if (UnityEngine.Random.Range(0, 2) != 0 && damaged_parts[i].OnDamageFallingParts(_speed_vector, _falling_damage_type))
                    fallen = true;

            for (i = 0; i < destroyed_parts.Length; i++)
                if (UnityEngine.Random.Range(0, 2) != 0 && destroyed_parts[i].OnDamageFallingParts(_speed_vector, _falling_damage_type))
                    fallen = true;

            // Ground explosion pieces are always tried, without a coin flip.
            for (i = 0; i < ground_explosion_parts.Length; i++)
                if (ground_explosion_parts[i].OnDamageFallingParts(_speed_vector, _falling_damage_type))
                    fallen = true;
        }
        else if (_falling_damage_type == FallingDamageType.FDT_DAMAGE)
        {
            // Children are tried in order, and the loop stops at the first one that falls, so at
            // most one falls per hit.
            for (i = 0; i < damaged_parts.Length; i++)
            {
                if (UnityEngine.Random.Range(0, 2) != 0 &&
                    damaged_parts[i].OnDamageFallingParts(_speed_vector, _falling_damage_type))
                {
                    fallen = true;
                    break;
                }
            }
        }

        return fallen;
	}

    /// <summary>
    /// Replaces the base recursive search: only a non-empty damaged_parts array counts.
    /// </summary>
    public override bool HasSmallParts()
    {
        return damaged_parts.Length > 0;
    }
}
