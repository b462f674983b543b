using System.Collections;
using UnityEngine;

// Add this component to object, that is about to use turret controller
[System.Serializable]
[AddComponentMenu("AA GamePlay/Turret Controller")]
public class turret_controller : MonoBehaviour 
{ 
	// Some script parameters
    public float smooth = 2.0f; // rotate turret smoothly
    /// <summary>
    /// The turret aims and fires only while its Z is no more than this far ahead of the camera Z
    /// plus s_landscape_z_offset; the homing rocket launches on the same test.
    /// </summary>
    public float distance_shoot = 300.0f; // start firing
    public float activation_delay = 0.0f; // delay before the turret starts working
    public GameObject particle_explosion; // explosion particles on turret destruction
    public Transform turret_mesh; // turret mesh transform which needs to be rotated
    public bool locked_rot_x = true; // we shouldn't rotate the turret for the X axis?
    public float limit_angle_x = 0.0f; // limit angle by X axis for turret mesh
    public float limit_angle_y = 0.0f; // limit angle by Y axis for turret mesh
    public bool turn_to_enemy = true; // rotate to enemy or not
    public bool use_pitch = true;
    public float camera_speed_ratio_new = 1.0f;
    public Transform cannon_trans = null;
    public bullet rocket_bullet = null;
    public eActiveEnemyType target_enemy_type = eActiveEnemyType.AET_PLAYER;
    public Transform forced_target = null;
    public Animation animation_show = null; // animation that must be played before showing this turret controller and shooting
    public float anim_speed = 1.0f;
    public float anim_shooting_time = 3.0f;
    public float anim_hidden_time = 1.0f;
    public GameObject camera_collider_obj;

    weapons active_weapons; // weapon unit of this turret
    bool m_is_active = true; // could we control the turret or not
    Transform m_enemy_plane_trans; // reference to the enemy's transform
    bool m_rocket_bullet_fired;
	float m_activation_delay;
    bool m_play_animations;
    float m_blend_timer;
    float m_blend_inv_time = 1.0f;
    Quaternion m_blend_start_rot = Quaternion.identity;
	/// <summary>
	/// Fallback of 150 units per second, kept when there is no weapons component or it reports a
	/// bullet speed of zero or less.
	/// </summary>
	float m_bullet_speed_inv = 1.0f/150.0f;
    bool m_control_weapons = true;
    float m_check_enemy_timer;

    //========================================================================================================//
    public virtual void Awake()
    {
        active_weapons = (weapons)gameObject.GetComponent(typeof(weapons)); // get weapon unit for this turret
		m_activation_delay = activation_delay;
        // When turn_to_enemy is set and the target type is AET_PLAYER, InternalInit in Start
        // replaces this with the player transform.
        if (forced_target) m_enemy_plane_trans = forced_target;
    }
    //========================================================================================================//
    public virtual void Start()
    {
        InternalInit(); // find the enemy plane and initialize some params
        m_play_animations = animation_show != null;

        // The speed check keeps this from dividing by zero.
        if (active_weapons && active_weapons.GetBulletSpeed() > 0) m_bullet_speed_inv = 1.0f/active_weapons.GetBulletSpeed();

        // With a show animation the turret starts hidden: camera collider off and invulnerable
        // until PlayAnimationsCR reveals it.
        if (m_play_animations)
        {
            if (camera_collider_obj) camera_collider_obj.SetActive(false);
            SendMessage("OnSetInvulnerable", null, SendMessageOptions.DontRequireReceiver);
        }
    }
    //--------------------------------------------------------------------------------------------------------//
    public virtual void OnEnable()
    {
        m_play_animations = animation_show != null;
        // Re-enabling re-arms the show cycle, so the coroutine is started again the next time the
        // turret is in range.
        if (m_play_animations) m_is_active = true;

        if (m_play_animations)
        {
            if (camera_collider_obj) camera_collider_obj.SetActive(false);
            SendMessage("OnSetInvulnerable", null, SendMessageOptions.DontRequireReceiver);
        }
    }
    //--------------------------------------------------------------------------------------------------------//
    public virtual void InternalInit()
    {
        if (turn_to_enemy && target_enemy_type == eActiveEnemyType.AET_PLAYER)
            m_enemy_plane_trans = player_controller.s_player_transform;
    }
    //--------------------------------------------------------------------------------------------------------//
    public virtual void OnSpawn()
    {
        m_is_active = true; // activate turret controller when spawning
        m_activation_delay = activation_delay;
        // The component stays off after a spawn until TurretEnable is called, so LateUpdate does
        // nothing before that.
        enabled = false;
        m_play_animations = animation_show != null;
        m_blend_timer = 0;
        m_check_enemy_timer = 0;
    }
    //--------------------------------------------------------------------------------------------------------//
    public virtual void OnSpawnWeaponTurret(WeaponAttackParams _wap)
    {
        OnSpawn();
        // Shooting is switched on and off here only for animated turrets; otherwise UpdateInternal
        // never calls EnableShooting.
        m_control_weapons = m_play_animations && active_weapons != null;
        if (m_play_animations) SetActivationDelay(_wap.shoots_delay);
        if (m_control_weapons)
        {
            active_weapons.InitWeapon();
                active_weapons.EnableShooting(false);
        }
    }
    //--------------------------------------------------------------------------------------------------------//
    public virtual void ResetEnemyPlane() { m_enemy_plane_trans = null; } // reset m_enemy_plane_trans reference (used in enemy weapon turrets)
    public virtual void LateUpdate() { UpdateInternal(); }
    //--------------------------------------------------------------------------------------------------------//
    public virtual void UpdateInternal()
    {
        // Nothing else runs while the delay counts down; 0.5 s at 60 fps takes about 30 frames.
        if (m_activation_delay != 0) m_activation_delay = Mathf.Max(0.0f, m_activation_delay - Time.deltaTime);
        else
        {
            if (m_blend_timer != 0 && cannon_trans)
            {
                // The weight is timer / blend time and falls from 1 to 0, so the cannon starts at
                // the captured rotation and is released into the animated pose. This runs before
                // the activity check, so it also works while the turret is hiding.
                cannon_trans.rotation = Quaternion.Slerp(cannon_trans.rotation, m_blend_start_rot, m_blend_timer*m_blend_inv_time);
                m_blend_timer = Mathf.Max(0.0f, m_blend_timer - Time.deltaTime);
            }

            // Range check, e.g. camera z 1000, distance_shoot 300, offset 0: the turret acts only
            // while its z is 1300 or less.
            if (!m_is_active || !turret_mesh || ((camera_movement.s_camera_pos.z + distance_shoot + camera_movement.s_landscape_z_offset) < turret_mesh.position.z)) return;

            if (m_play_animations)
            {
                // Started only once; the coroutine clears m_is_active first, so aiming and
                // shooting wait until the show animation has finished.
                StartCoroutine("PlayAnimationsCR");
                m_play_animations = false;
            }
            else
            {
                // Should we search the enemy plane??
                if (target_enemy_type != eActiveEnemyType.AET_PLAYER && turn_to_enemy && !forced_target)
                {
                    m_check_enemy_timer += Time.deltaTime;
                    // A new random target is picked every 2 seconds. The old one is told first, so
                    // it does not go on reporting this turret as following it.
                    if (m_check_enemy_timer > 2)
                    {
                        m_check_enemy_timer = 0;
                        // Clear old target
                        if (m_enemy_plane_trans) 
                        {
                            m_enemy_plane_trans.SendMessage("ClearFollowingTurret", null, SendMessageOptions.DontRequireReceiver);
                            m_enemy_plane_trans = null;
                        }

                        // This can return null. The turret then has no target and, with
                        // turn_to_enemy set, stops shooting.
                        Transform new_target_trans = globals.s_instance.GetRandomEnemyTransform(target_enemy_type, turret_mesh);
                        if (new_target_trans) 
                        {
                            m_enemy_plane_trans = new_target_trans;
                            m_enemy_plane_trans.SendMessage("SetFollowingTurret", gameObject, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }

                // The bool cast uses Unity's object check, so a destroyed target counts as no
                // target.
                if (m_enemy_plane_trans && turn_to_enemy)
			    {
				    // Aim from the point where the camera-to-turret ray meets the player's plane.
				    // If the ray misses the plane, the turret does not turn this frame.
				    if (locked_rot_x && use_pitch) // find the intersection of the ray and the horizontal plane, that contains the turret and has same rotation around X axis
				    {
					    Ray rr = new Ray(); // ray of the camera
					    rr.origin = camera_movement.s_camera_pos; // camera position as the ray origin
					    Vector3 focalVector = turret_mesh.position - rr.origin; // direction from the camera target
					    focalVector.Normalize();
					    rr.direction = focalVector;

					    float enter; // computed distance
					    if (player_controller.s_player_plane.Raycast(rr, out enter))
					    {
						    Vector3 pos = rr.GetPoint(enter);
    						
						    Vector3 pp = m_enemy_plane_trans.position - pos; // rotate to point to this new position
						    pp.y = 0.0f;
						    // Lead along Z, e.g. 150 units away, bullet speed 150, camera speed
						    // 20, ratio 1: pp.z grows by 20.
						    if (camera_speed_ratio_new != 0) pp.z += camera_movement.s_speed*pp.magnitude*m_bullet_speed_inv*camera_speed_ratio_new;
						
						    Quaternion q = new Quaternion(); // apply rotation
						    q.SetLookRotation(pp.normalized);
						    turret_mesh.rotation = Quaternion.Slerp(turret_mesh.rotation, q, Time.deltaTime * smooth);

						    if (cannon_trans)
						    {
							    pp = m_enemy_plane_trans.position - cannon_trans.position; // rotate to point to this new position
							    // Asin gives a pitch from -90 to 90. It is negated because a
							    // positive X rotation tilts the barrel down.
							    float angle_cannon_x = -Mathf.Rad2Deg*Mathf.Asin(pp.normalized.y); // get angle
							    if (limit_angle_x != 0)
							    {
								    if (angle_cannon_x > 180) angle_cannon_x -= 360; // clear value
								    if (Mathf.Abs(angle_cannon_x) > limit_angle_x) angle_cannon_x = Mathf.Clamp(angle_cannon_x, -limit_angle_x, limit_angle_x); // if there is a limit
							    }
							
							    // apply X rotation to cannon
							    float new_cannon_angle_x = Mathf.LerpAngle(cannon_trans.localEulerAngles.x, angle_cannon_x, Time.deltaTime * smooth);
							    Vector3 euler_cannon_angles = cannon_trans.localEulerAngles;
							    euler_cannon_angles.x = new_cannon_angle_x;
							    cannon_trans.localEulerAngles = euler_cannon_angles;
						    }
					    }
				    }
				    else if (locked_rot_x) // rotate around the Y axis only, the cannon gets the pitch
				    {
					    Vector3 pp = m_enemy_plane_trans.position - turret_mesh.position; // rotate to point to this new position
					    pp.y = 0.0f;
    					
					    Quaternion q = new Quaternion(); // apply rotation
					    q.SetLookRotation(pp.normalized);
					    turret_mesh.rotation = Quaternion.Slerp(turret_mesh.rotation, q, Time.deltaTime * smooth);
					
					    if (cannon_trans)
					    {
						    pp = m_enemy_plane_trans.position - cannon_trans.position; // rotate to point to this new position
						
						    float angle_cannon_x = -Mathf.Rad2Deg*Mathf.Asin(pp.normalized.y); // get angle
						    if (limit_angle_x != 0)
						    {
							    if (angle_cannon_x > 180) angle_cannon_x -= 360; // clear value
							    if (Mathf.Abs(angle_cannon_x) > limit_angle_x) angle_cannon_x = Mathf.Clamp(angle_cannon_x, -limit_angle_x, limit_angle_x); // if there is a limit
						    }
    						
						    // apply X rotation to cannon
						    float new_cannon_angle_x = Mathf.LerpAngle(cannon_trans.localEulerAngles.x, angle_cannon_x, Time.deltaTime * smooth);
						    Vector3 euler_cannon_angles = cannon_trans.localEulerAngles;
						    euler_cannon_angles.x = new_cannon_angle_x;
						    cannon_trans.localEulerAngles = euler_cannon_angles;
					    }
				    }
				    else // rotate by all axises
				    {
					    Vector3 pp = m_enemy_plane_trans.position - turret_mesh.position; // rotate to point to this new position
					
					    Quaternion q = new Quaternion(); // apply rotation
					    q.SetLookRotation(pp.normalized);
					    turret_mesh.rotation = Quaternion.Slerp(turret_mesh.rotation, q, Time.deltaTime * smooth);
				    }
				
				    if (limit_angle_y != 0) // limit rot angle by Y axis
				    {
					    float angle_y = turret_mesh.localEulerAngles.y; // get angles
					    // localEulerAngles reads back in 0..360, so 350 becomes -10 before it is
					    // clamped.
					    if (angle_y > 180) angle_y -= 360; // clear value
					    if (Mathf.Abs(angle_y) > limit_angle_y)  // if there is a limit
					    {
						    float new_angle_y_z = Mathf.Clamp(angle_y, -limit_angle_y, limit_angle_y);
						    Vector3 angles = turret_mesh.localEulerAngles;
						    angles.y = new_angle_y_z;
						    turret_mesh.localEulerAngles = angles;
					    }
				    }
				
				    if (limit_angle_x != 0) // limit rot angle by X axis
				    {
					    float angle_x = turret_mesh.localEulerAngles.x; // get angles
    					
					    if (angle_x > 180) angle_x -= 360; // clear value
					    if (Mathf.Abs(angle_x) > limit_angle_x)  // if there is a limit
					    {
						    float new_angle_x = Mathf.Clamp(angle_x, -limit_angle_x, limit_angle_x);
						    Vector3 angles = turret_mesh.localEulerAngles;
						    angles.x = new_angle_x;
						    turret_mesh.localEulerAngles = angles;
					    }
				    }
				
				    // After clamping, roll is forced to zero so Euler edits cannot leave the mesh
				    // tilted.
				    if (limit_angle_x != 0 || limit_angle_y != 0) // reset Z angle
				    {
					    float new_angle_z = 0.0f;
					    Vector3 angles = turret_mesh.localEulerAngles; // clear angle value
					    angles.z = new_angle_z;
					    turret_mesh.localEulerAngles = angles;
				    }
			    }
			
			    if (rocket_bullet) // emit and update secondary homing booster bullet
			    {
				    if (!m_rocket_bullet_fired)
				    {
					    if ((camera_movement.s_camera_pos.z + distance_shoot + camera_movement.s_landscape_z_offset) > turret_mesh.position.z)
					    {
						    // The rocket is detached so that it flies on its own; it is fired only
						    // once per controller.
						    rocket_bullet.transform.parent = null;
						    rocket_bullet.EmitBullet(turret_mesh, rocket_bullet.transform.position, rocket_bullet.transform.rotation, -1); // emit bullet
						    m_rocket_bullet_fired = true;
					    }
				    }
				
				    // This controller drives the rocket each frame, but only while its game object
				    // is active.
				    if (m_rocket_bullet_fired && rocket_bullet.gameObject.active) rocket_bullet.UpdateInternal(); // if active update it
			    }
			
			    if (active_weapons && m_control_weapons) // emit and update general guns
			    {
				    // With no target, a turret that turns to enemies holds fire.
				    if (turn_to_enemy && m_enemy_plane_trans == null) active_weapons.EnableShooting(false);
				    else
				    {
					    // hack for fireing only when turret reach the camera depth
					    if (globals.s_debug_resolve_triggers_on_start && !camera_movement.s_spline_cam)
						    if (turret_mesh.position.z < camera_movement.s_camera_pos.z)
						    {              
							    active_weapons.EnableShooting(false);
							    return;
						    }
    					
					    active_weapons.EnableShooting(true);
				    }
			    }
            }
        }
    }
    //------------------------------------------------------------------------------------------------------------//
    public virtual void OnTurnToEnemyDisable() { turn_to_enemy = false; }
    //------------------------------------------------------------------------------------------------------------//
    public virtual void OnTurnToEnemyEnable() { turn_to_enemy = true; }
    //------------------------------------------------------------------------------------------------------------//
    public virtual void OnPathDestroy()
    { 
		m_is_active = false; 
		if (active_weapons) active_weapons.EnableShooting(false); // disable shooting any way
	}
    //------------------------------------------------------------------------------------------------------------//
    public virtual void TurretEnable() { enabled = true; }
    //------------------------------------------------------------------------------------------------------------//
    public virtual void SetShootDelay(float _shoot_delay)
    {
        if (active_weapons) active_weapons.SetShootDelay(_shoot_delay);
    }
    //------------------------------------------------------------------------------------------------------------//
    public virtual void SetActivationDelay(float _activation_delay) { m_activation_delay = _activation_delay; }
    //------------------------------------------------------------------------------------------------------------//
    public virtual void OnDestroyMy()
    {
        m_is_active = false; // disable this script
        if (active_weapons) active_weapons.EnableShooting(false);
        if (particle_explosion && turret_mesh)
        {
            GameObject tmp = (GameObject)Instantiate(particle_explosion, turret_mesh.transform.position + new Vector3(0, 10, 0), Quaternion.identity);
            tmp.particleEmitter.emit = true;
        }
        
        if (animation_show)
        {
            // Disabling the component does not stop coroutines, so the cycle is stopped here by
            // name, the same name it was started with.
            StopCoroutine("PlayAnimationsCR");
            animation_show.Stop();
        }
        
        enabled = false; // disable this script
    }
    //------------------------------------------------------------------------------------------------------------//
    public virtual IEnumerator PlayAnimationsCR()
    {
        float blend_time = 1.0f;
        // One cycle is: show, shoot for anim_shooting_time, hide, stay hidden for
        // anim_hidden_time. It repeats while the object is active in the hierarchy.
        while(gameObject.activeInHierarchy)
        {
            // reset timelines
            if (camera_collider_obj) camera_collider_obj.SetActive(true);
            m_is_active = false;
            SendMessage("OnSetVulnerable", null, SendMessageOptions.DontRequireReceiver);
            animation_show.Play();
            foreach (AnimationState state in animation_show)
            {
                state.speed = anim_speed;
                state.time = 0;
            }
            
            while (animation_show.isPlaying) yield return null;
            // Turret is visible: aiming resumes, and the weapons code turns shooting back on.
            m_is_active = true;
            
            yield return new WaitForSeconds(anim_shooting_time); // shooting with the animation is enabled
            m_is_active = false;
			
			if (active_weapons) active_weapons.EnableShooting(false);

            // Capture the aimed cannon rotation so the blend can ease it into the hide animation.
            if (cannon_trans) m_blend_start_rot = cannon_trans.rotation;
            SetBlendTime(blend_time);
            
            animation_show.Play(); // play back animaion
            foreach (AnimationState state in animation_show)
            {
                // Negative speed starting from the end plays the show clip backwards.
                state.speed = -anim_speed;
                state.time = state.length;
            }
            
            while (animation_show.isPlaying) yield return null;
            if (camera_collider_obj) camera_collider_obj.SetActive(false);
            SendMessage("OnSetInvulnerable", null, SendMessageOptions.DontRequireReceiver);
            yield return new WaitForSeconds(anim_hidden_time);
        }
    }
    //------------------------------------------------------------------------------------------------------------//
    void SetBlendTime(float _blend_time)
    {
        // A zero blend time gives a zero inverse and a zero timer, so the blend step is skipped
        // instead of dividing by zero.
        m_blend_inv_time = (_blend_time == 0) ? 0 : (1.0f / _blend_time);
        m_blend_timer = _blend_time;
    }
}
