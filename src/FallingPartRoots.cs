/*
 * Switches a destroyable model between its intact mesh and its hierarchy of falling pieces. Init
 * prepares the piece tree and caches whether it holds small pieces; OnSpawn shows the intact model
 * again and resets the tree. The first damage call after either of them swaps the intact model for
 * the pieces, and every damage call is forwarded to the root piece.
 */
using UnityEngine;

[System.Serializable]
public class FallingPartRoots : MonoBehaviour
{
    public GameObject default_model_root = null;
    public FallingPart falling_parts_root = null;

    private bool m_has_small_parts = false;
    private bool m_falling_activated = false;

    public virtual void Init(destroyable _destroyable_root, ExplosionSet _explosion_set)
    {
        falling_parts_root.Init(_destroyable_root, _explosion_set);
        // Cached once here, because the tree's layout does not change after Init.
        m_has_small_parts = falling_parts_root.HasSmallParts();

        m_falling_activated = false;        
    }

    public virtual void OnSpawn()
    {
        default_model_root.SetActive(true);
        falling_parts_root.OnSpawn();

        m_falling_activated = false;
    }

    public virtual void OnDamageFallingParts(Vector3 _speed_vector, FallingDamageType _falling_damage_type)
    {
        // The swap happens once per spawn; later hits only forward the damage.
        if (!m_falling_activated)
        {
            default_model_root.SetActive(false);
            falling_parts_root.gameObject.SetActiveRecursively(true);
        }

        falling_parts_root.OnDamageFallingParts(_speed_vector, _falling_damage_type);
        m_falling_activated = true;
    }

    public virtual bool HasSmallParts()
    {
        return m_has_small_parts;
    }

    public virtual void Main()
    {
        
    }
}
