/*
 * Makes a falling piece that moves without physics and fades out. Once a piece has stopped being
 * alive, Update moves it each frame by its own velocity, pulls that velocity down by gravity and
 * spins it. OnDestroyPart sets that velocity and spin, then fades the material's alpha to zero and
 * hides the object. Its OnSpawn resets only pose, smoke, children and colour, and leaves
 * colliders, rigidbodies and trails as they are.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FallingPartTransparent : FallingPart
{
    private Renderer m_renderer = null;
    private Vector3 m_speed_vector = Vector3.zero;
    private Vector3 m_torque = Vector3.zero;

    public override void Init(destroyable _destroyable_root, ExplosionSet _explosion_set)
    {
        base.Init(_destroyable_root, _explosion_set);
        m_renderer = renderer;
    }

    public override void OnSpawn()
    {
        alive = true;        
        m_falling = false;        
        if (m_main_body_particle_inst != null && m_main_body_particle_inst.transform.parent == main_body_smoke_pin)
            Destroy(m_main_body_particle_inst);
        m_main_body_particle_inst = null;

        m_transform.parent = m_parent;
        m_transform.localPosition = m_local_pos;
        m_transform.localRotation = m_local_rot;

        m_weapon_type = eSpecialWeaponType.SW_NONE;

        for (int i = 0; i < falling_parts.Length; i++)
            falling_parts[i].OnSpawn();

        gameObject.SetActive(falling_part_type == FallingPartType.FPT_TURRET);

        if (m_renderer)
            m_renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }

    public virtual void Update()
    {
        if (!alive)
        {
            m_transform.position += m_speed_vector * Time.deltaTime;
            // Gravity of 9.81 units per second squared is applied by hand, because no rigidbody
            // moves this piece.
            m_speed_vector.y -= 9.81f * Time.deltaTime;
            m_transform.Rotate(m_torque * Time.deltaTime);
        }
    }

    public override IEnumerator OnDestroyPart(Vector3 _speed_vector)
    {
        if (!alive)
            yield break;

        m_weapon_type = Stats.s_weapon_type;
        alive = false;
        m_falling = true;
        m_transform.parent = null;

        // Inherits 25% of the given velocity (100% for the root) and adds 10 units per second
        // pointing away from the old parent. For example, with (0, 0, 40) and the piece lying to
        // the right of its parent, the result is (0, 0, 10) + (10, 0, 0) = (10, 0, 10).
        m_speed_vector = _speed_vector * (falling_part_type != FallingPartType.FPT_ROOT ? 0.25f : 1.0f) + (m_transform.position - m_parent.position).normalized * 10.0f;

        // A random axis with a spin of 180 degrees per second.
        m_torque = Random.onUnitSphere * 180.0f;

        if (main_body_smoke_pin != null && ExplosionSetList.s_instance.falling_plane_particle != null)
        {
            m_main_body_particle_inst = Instantiate(ExplosionSetList.s_instance.falling_plane_particle, main_body_smoke_pin.position, Quaternion.identity) as GameObject;
            m_main_body_particle_inst.particleEmitter.emit = true;
            m_main_body_particle_inst.transform.parent = main_body_smoke_pin;
        }

        // m_renderer is set in Init and is used here without a null check.
        m_renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        yield return new WaitForSeconds(1.0f);

        // The piece stays opaque for 1 second, then its alpha falls from 1 to 0 over 0.5 seconds,
        // because the timer is doubled. The final assignment makes it end at exactly 0.
        float alpha_timer = 0.5f;
        while(alpha_timer > 0)
        {
            m_renderer.material.color = new Color(1.0f, 1.0f, 1.0f, alpha_timer * 2.0f);
            alpha_timer -= Time.deltaTime;
            yield return null;
        }
        m_renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        m_falling = false;
        gameObject.SetActive(false);
    }
}
