/*
 * Drives one breakable piece of a model through its life: Awake or Init capture its local pose,
 * parent and physics components, OnDestroyPart detaches it and lets it fall with smoke,
 * OnTriggerEnter reacts when the falling piece touches ground or an explosion layer, and OnSpawn
 * puts everything back for reuse. Each piece owns an array of child pieces and forwards Init and
 * OnSpawn to them recursively. The alive flag is shared state between the methods: it is cleared
 * once a piece starts falling, which both stops it from being launched twice and arms the trigger
 * handling. Init must run before the other calls.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FallingPart : MonoBehaviour
{
    /// <summary>
    /// Point where the large smoke effect is attached while this piece falls; when null, no
    /// main-body smoke is created.
    /// </summary>
    public Transform main_body_smoke_pin = null;
    public FallingPartType falling_part_type = FallingPartType.FPT_NORMAL;
    public bool deactivate_on_hit = true;

    /// <summary>
    /// Child pieces, reached recursively by Init, OnSpawn and HasSmallParts; must be a non-null
    /// array, since its Length is read without a check.
    /// </summary>
    public FallingPart[] falling_parts = null;

    /// <summary>
    /// True from spawn until OnDestroyPart starts; OnTriggerEnter only reacts while it is false.
    /// </summary>
    protected bool alive = true;
    protected Transform m_transform = null;
    protected GameObject m_falling_particle_inst=null;
    protected GameObject m_main_body_particle_inst = null;
    protected bool m_was_ground_hit = false;
    protected ExplosionVolumetric m_explosion_volumetric = null;
    /// <summary>
    /// Pose and parent captured at setup so that OnSpawn can reattach the piece after OnDestroyPart
    /// has unparented it.
    /// </summary>
    protected Vector3 m_local_pos = Vector3.zero;
    protected Quaternion m_local_rot = Quaternion.identity;
    protected Transform m_parent = null;
    protected bool m_falling = false;
    protected ExplosionSet m_explosion_set = null;
    protected ConstantForce m_constant_force = null;
    protected Rigidbody m_rigidbody = null;
    protected eSpecialWeaponType m_weapon_type = eSpecialWeaponType.SW_NONE;

    protected destroyable m_destroyable_root = null;

    public virtual void Awake()
    {
		alive = true;
        m_transform = transform;
        m_explosion_volumetric = (ExplosionVolumetric)gameObject.GetComponent(typeof(ExplosionVolumetric));
        m_local_pos = m_transform.localPosition;
        m_local_rot = m_transform.localRotation;
        m_parent = m_transform.parent;
        m_constant_force = (ConstantForce)gameObject.GetComponent(typeof(ConstantForce));
        m_rigidbody = rigidbody;
	}

    /// <summary>
    /// Repeats the Awake captures, because the pose must be read while the piece is still in its
    /// rest position, then stores the shared root and explosion set and passes both down to every
    /// child.
    /// </summary>
    public virtual void Init(destroyable _destroyable_root, ExplosionSet _explosion_set)
    {
		alive = true;
        m_transform = transform;
        m_explosion_volumetric = (ExplosionVolumetric)gameObject.GetComponent(typeof(ExplosionVolumetric));
        m_local_pos = m_transform.localPosition;
        m_local_rot = m_transform.localRotation;
        m_parent = m_transform.parent;
        m_constant_force = (ConstantForce)gameObject.GetComponent(typeof(ConstantForce));
        m_rigidbody = rigidbody;
        m_destroyable_root = _destroyable_root;
        m_explosion_set = _explosion_set;

        for (int i = 0; i < falling_parts.Length; i++)
            falling_parts[i].Init(_destroyable_root, _explosion_set);

    }

    /// <summary>
    /// Resets a piece that may have fallen before. The trail is only told to stop emitting and is
    /// unparented, so its particles fade on their own instead of vanishing.
    /// </summary>
    public virtual void OnSpawn()
    {
		alive = true;
        if (m_falling_particle_inst != null)
        {
            m_falling_particle_inst.particleEmitter.emit = false;
            m_falling_particle_inst.transform.parent = null;
        }
        m_falling = false;        
        m_falling_particle_inst = null;
        // The smoke is destroyed only while it still hangs under the pin; an instance that has
        // been moved elsewhere is left alone.
        if (m_main_body_particle_inst != null && m_main_body_particle_inst.transform.parent == main_body_smoke_pin)
            Destroy(m_main_body_particle_inst);
        m_main_body_particle_inst = null;
        m_was_ground_hit = false;
        m_transform.parent = m_parent;
        m_transform.localPosition = m_local_pos;
        m_transform.localRotation = m_local_rot;
        if (collider) 
            collider.enabled = false;

        m_weapon_type = eSpecialWeaponType.SW_NONE;

        // A rigidbody that came with a ConstantForce is kept but made kinematic. Otherwise it was
        // added by OnDestroyPart and is destroyed, so a fresh one is added on the next fall.
        if (m_rigidbody)
        {
            if (m_constant_force)
            {
                m_rigidbody.isKinematic = true;
                m_rigidbody.useGravity = false;
                m_rigidbody.interpolation = RigidbodyInterpolation.None;
                m_constant_force.enabled = false;
            }
            else
            {
                Destroy(m_rigidbody);
                m_rigidbody = null;
            }
        }

        for (int i = 0; i < falling_parts.Length; i++)
            falling_parts[i].OnSpawn();

        // After reset only turret pieces stay visible; every other type stays hidden until it is
        // activated again.
        gameObject.SetActive(falling_part_type == FallingPartType.FPT_TURRET);
    }

    /// <summary>
    /// Runs as a coroutine so it can wait for the volumetric explosion. It reacts only while the
    /// piece is falling, and only to a ground, water, volumetrics-only or terrain-model layer while
    /// m_was_ground_hit is false, or to any layer whose bit is set in the explosion mask.
    /// </summary>
    public virtual IEnumerator OnTriggerEnter(Collider other)
    {
		if (!alive &&
            ((!m_was_ground_hit &&
              (other.gameObject.layer == (int)eLayer.El_Ground ||
               other.gameObject.layer == (int)eLayer.El_Water ||
               other.gameObject.layer == (int)eLayer.El_Volumetrics_only ||
               other.gameObject.layer == (int)eLayer.El_Terrain_Model)) ||
             ((ExplosionVolumetric.s_explosion_mask & (1 << (other.gameObject.layer & 31))) != 0)))
		{
            // Small pieces make no explosion on impact.
            if (m_explosion_set != null && falling_part_type != FallingPartType.FPT_SMALL)
                m_explosion_set.PlayExplosion(gameObject, other, m_weapon_type);

            if (m_falling_particle_inst != null)
            {
                m_falling_particle_inst.particleEmitter.emit = false;
                m_falling_particle_inst.transform.parent = null;
                m_falling_particle_inst = null;
            }

            // Waiting here means the crash-detach launches and the deactivation below happen only
            // after the volumetric explosion has finished.
            if (m_explosion_volumetric != null)
                yield return StartCoroutine(m_explosion_volumetric.DoExplosionVolumetric(m_transform.position, null));

			m_falling = false;

			if (falling_part_type == FallingPartType.FPT_CRASH_DETACH) 
				StartCoroutine(OnDestroyPart(transform.root.rigidbody == null ? Vector3.zero : transform.root.rigidbody.velocity));

			// Crash-detach children are launched with the root rigidbody's velocity, or with zero
			// when the root has no rigidbody.
			for (int i = 0; i < falling_parts.Length; i++)
			{
				if (falling_parts[i].falling_part_type == FallingPartType.FPT_CRASH_DETACH)
					StartCoroutine(falling_parts[i].OnDestroyPart(transform.root.rigidbody == null ? Vector3.zero : transform.root.rigidbody.velocity));
			}

            if (deactivate_on_hit)
			    gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// Only turret pieces come loose here, and they start with no inherited velocity.
    /// </summary>
    public virtual void OnDestroyMy()
    {
        if (falling_part_type == FallingPartType.FPT_TURRET)
            StartCoroutine(OnDestroyPart(Vector3.zero));
    }

    /// <summary>
    /// Detaches the piece and hands it to physics; the alive check makes any later call return at
    /// once.
    /// </summary>
    public virtual IEnumerator OnDestroyPart(Vector3 _speed_vector)
    {
		if (!alive)
			yield break;

        // The weapon type is recorded now so that the impact explosion in OnTriggerEnter can use
        // it.
        m_weapon_type = Stats.s_weapon_type;
		alive = false;
        m_falling = true;
        // The collider is switched on so that trigger contacts can reach OnTriggerEnter during the
        // fall.
        collider.enabled = true;
		m_transform.parent = null;
        m_rigidbody = rigidbody;
		if (m_rigidbody == null)
            m_rigidbody = gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody;

        m_rigidbody.isKinematic = false;
        m_rigidbody.useGravity = true;
        m_rigidbody.interpolation = RigidbodyInterpolation.Interpolate;

        // With a ConstantForce the piece tumbles from a random torque of up to ±0.2 times that
        // force's relative torque. Without one, turrets are pushed away from the old parent's
        // position with force 100 and other pieces with 20; root and crash-detach pieces get no
        // push. Both explosion forces use upward modifier 10.
        if (m_constant_force)
		{
			m_constant_force.enabled = true;
            m_rigidbody.AddRelativeTorque(m_constant_force.relativeTorque * Random.Range(-0.2f, 0.2f), ForceMode.Acceleration);
		}
        else
        {
            if (falling_part_type == FallingPartType.FPT_TURRET)
                m_rigidbody.AddExplosionForce(100.0f, m_parent.position, 0, 10.0f);
            else if (falling_part_type != FallingPartType.FPT_ROOT && falling_part_type != FallingPartType.FPT_CRASH_DETACH)
                m_rigidbody.AddExplosionForce(20.0f, m_parent.position, 0, 10.0f);
        }

        // Non-root pieces keep 75% of the given velocity: for (0, 0, 40) they get a velocity
        // change of (0, 0, 30), while the root gets the full 40.
        m_rigidbody.AddForce(_speed_vector * (falling_part_type != FallingPartType.FPT_ROOT ? 0.75f : 1.0f), ForceMode.VelocityChange);

        if (ExplosionSetList.s_instance.falling_part_particle != null)
        {
            m_falling_particle_inst = Instantiate(ExplosionSetList.s_instance.falling_part_particle, m_transform.position, Quaternion.identity) as GameObject;
            m_falling_particle_inst.particleEmitter.emit = true;
            m_falling_particle_inst.transform.parent = m_transform;
        }

        if (main_body_smoke_pin != null && ExplosionSetList.s_instance.falling_plane_particle != null)
        {
            m_main_body_particle_inst = Instantiate(ExplosionSetList.s_instance.falling_plane_particle, main_body_smoke_pin.position, Quaternion.identity) as GameObject;
            m_main_body_particle_inst.particleEmitter.emit = true;
            m_main_body_particle_inst.transform.parent = main_body_smoke_pin;
        }

        // After 15 seconds the trail stops and the piece is hidden. The main-body smoke stays on
        // the pin until OnSpawn clears it.
        yield return new WaitForSeconds(15.0f);

        if (m_falling_particle_inst != null)
        {
            m_falling_particle_inst.particleEmitter.emit = false;
            m_falling_particle_inst.transform.parent = null;
            m_falling_particle_inst = null;
        }

        m_falling = false;
        gameObject.SetActive(false);
	}

    public virtual GameObject GetMainBodyParticle()
    {
        // Null before a piece has fallen and after OnSpawn, and also when no smoke prefab or pin
        // was present.
        return m_main_body_particle_inst;
    }

    /// <summary>
    /// The damage type is ignored at this level. Returns true only when this call is the one that
    /// starts the fall.
    /// </summary>
    public virtual bool OnDamageFallingParts(Vector3 _speed_vector, FallingDamageType _falling_damage_type)
    {
        if (alive)
        {
            StartCoroutine(OnDestroyPart(_speed_vector));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Depth-first search through the children; each child's own override of this method is used.
    /// </summary>
    public virtual bool HasSmallParts()
    {
        for (int i = 0; i < falling_parts.Length; i++)
            if (falling_parts[i].falling_part_type == FallingPartType.FPT_SMALL || falling_parts[i].HasSmallParts())
                return true;
        return false;
    }

    public virtual void Main()
    {
	}
}
