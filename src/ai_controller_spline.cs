/*
 * Drives one enemy object, either along its path or in free dogfight flight, and handles its
 * destruction. Awake caches components and builds the weapon slot table. PrefabInit merges a
 * spawned weapon set into that table, OnSpawn resets all per-life state, and SetWeaponParams turns
 * on the chosen weapon. LateUpdateInternal then runs each frame: it spins airscrews, steers
 * dogfights through a helper transform, rolls formation members, and places the shadow, turrets
 * and attach easing. OnDestroyMy starts DoDestruct, which unregisters the enemy and may wait while
 * AirplaneFallNewCR flies the wreck down. It then deactivates the enemy unless the trigger and
 * collision handlers end the crash first.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ai_controller_spline : MonoBehaviour 
{

	public GameObject		particle_explosion;
	public AudioSource		sound_explosion;
	public GameObject		particle_flames;
	public Transform		shadow;
	/// <summary>
	/// Only x and z act as an offset; y is written as the shadow's absolute world height, and a y
	/// of 0 turns shadow placement off.
	/// </summary>
	public Vector3			shadow_offset = Vector3.zero;

	/// <summary>
	/// When nonzero, DoDestruct waits this many seconds before deactivating, and OnTriggerEnter
	/// ignores ground hits while dead; when 0, the wait is 20 s, and only when a delayed destroy is
	/// forced.
	/// </summary>
	public float			delayed_destroy_time = 0;

	/// <summary>
	/// Shared by every instance; LateUpdateInternal divides the remaining attach time by it to ease
	/// an airplane's height.
	/// </summary>
	[System.NonSerialized]
	public static float		s_plane_dynamic_attach_lerp_len = 3f; // in seconds
	/// <summary>
	/// Shared by every instance; sets the attach timer for non-airplanes and scales their extra
	/// animation advance.
	/// </summary>
	[System.NonSerialized]
	public static float		s_vehicle_dynamic_attach_lerp_len = 6f; // in seconds
	public ExplosionSet		explosion_set = null;
	public eExplosionSetType explosion_set_type = eExplosionSetType.EXPLOSION_SET_NONE;

	public GameObject		falling_particle = null;
	/// <summary>
	/// Copied into m_force_delayed_destroy on each spawn, and again whenever SetFallFrequencyType
	/// is given FFT_AUTO.
	/// </summary>
	public bool				fall_always = false;
	public FallingPart[]	falling_parts = null;

	/// <summary>
	/// When set, DoDestruct stops after effects and leaves the object active; OnTriggerEnter then
	/// finishes a crash animation on contact with anything outside street_layer_mask.
	/// </summary>
	public bool				keep_active_on_destroy = false;

	public turret_controller[] turret_list = null;

	public WeaponListInfo[]	weapons_list = null;
	public Transform[]		airscrew_list;
	/// <summary>
	/// Multiplied by 360 into m_airscrew_rot_axis, so one unit of axis means one turn per second.
	/// </summary>
	public Vector3			airscrew_rot_axis = Vector3.forward;

	public Transform[]		pin_list = null;

	public CrashAnimationSet crash_animation_set = null; // animations on collided with ground crash

	public LayerMask		street_layer_mask; // layer mask for ground and water

	public GameObject[]     lights_list = null;

	/// <summary>
	/// Switched off in OnDestroyMy and back on in OnSpawn, so the array must be assigned, even if
	/// it is empty.
	/// </summary>
	public GameObject[]     on_destroy_deactivate_list = null;

	private Transform		m_transform = null;
	/// <summary>
	/// Slot returned by the global enemy list; -1 means not registered, which keeps
	/// RemoveFromEnemyList from removing twice.
	/// </summary>
	private int				enemy_list_ix = -1;

	/// <summary>
	/// Up to two homing bullets may track this enemy; both are retargeted or cleared when it leaves
	/// the enemy list.
	/// </summary>
	private bullet			following_bullet = null;
	private bullet			following_bullet2 = null;
	private GameObject		following_turret = null;

	private EnemyInfo		m_enemy_info = null;
	private GameObject		m_falling_particle_inst = null;

	/// <summary>
	/// Thirty-two slots indexed by the integer value of the weapon type enum; slot 0 falls back to
	/// a weapons component on this object.
	/// </summary>
	[HideInInspector]
	public weapons[]		m_weapons_all;

	/// <summary>
	/// False from OnDestroyMy until the next OnSpawn; it gates the update, the maneuver coroutines
	/// and the ground-crash handling.
	/// </summary>
	private bool			alive = true;
	private ExplosionVolumetric m_explosion_volumetric = null;
	/// <summary>
	/// Set once a volumetric explosion has started, so a later trigger contact cannot start
	/// another.
	/// </summary>
	private bool				m_explosion_async = false;
	private bool				m_force_delayed_destroy = false;
	private float				roll = 0;
	/// <summary>
	/// Live airscrew speed in degrees per second; after death it decays each frame and is restored
	/// on spawn.
	/// </summary>
	private Vector3				m_airscrew_rot_axis = Vector3.forward;

	/// <summary>
	/// True while the attach easing runs in LateUpdateInternal; it clears itself when
	/// m_dynamic_attach_lerp_time reaches 0.
	/// </summary>
	private bool				m_dynamic_attach = false;
	/// <summary>
	/// Set only when PlayCrashAnimation starts the "killed" clip; required by the first branch of
	/// OnTriggerEnter.
	/// </summary>
	private bool				m_playing_killed_animation = false;

	private eFallFrequencyType  m_fall_frequency_type = eFallFrequencyType.FFT_AUTO;
	
	private eDogFightType		m_dog_fight_type = eDogFightType.DFT_NONE;
	private float				m_dog_fight_time = 0;
	private float				m_dog_fight_start_delay = 0;
	/// <summary>
	/// Helper transform created in InternalInit for airplanes and airships. Steering turns it
	/// first, and the body then slerps toward its rotation.
	/// </summary>
	private Transform			m_dogfight_transform = null;
	private GameObject			m_dogfight_object = null;
	private Vector3				m_dog_fight_dir;
	private float				m_dog_tilt_angle = 0;
	private eDogMoveType		m_dog_move_type = eDogMoveType.DOG_MOVE_NORMAL;
	private float				m_dog_move_timer = 0;
	/// <summary>
	/// Static, so the loop count is shared across all dogfighting instances; at most one loop runs
	/// before the next eligible maneuver is a forward run.
	/// </summary>
	[System.NonSerialized]
	static public int           s_dog_loops_cnt = 0;
	/// <summary>
	/// Number of extra frames the dogfight keeps steering after death; DoDestruct sets it to 2.
	/// </summary>
	private int				m_dog_destroyed_frames = 0;
	private float				m_dog_speed = 30f;
	private float				m_dog_tilt_angle_max = 60f;
	private float				m_dog_angle_speed = 4f;
	
	[System.NonSerialized]
	static private Vector3		s_shadow_pos = new Vector3();
	private weapons				active_weapons;

	private float m_formation_time = 0;
	/// <summary>
	/// Smoothed velocity estimate from the formation coroutine; LateUpdateInternal turns it into a
	/// roll angle.
	/// </summary>
	private Vector3				m_formation_lerp_frame_delta = Vector3.zero;

	private float               m_anim_speed = 0;
	private float				m_dynamic_attach_lerp_time;
	private Vector3 			m_dynamic_attach_start_pos = Vector3.zero;
	private Quaternion			m_dynamic_attach_start_rot = Quaternion.identity;

	/// <summary>
	/// Angle between the helper's forward and the steering target, updated by the steering code and
	/// read to decide whether to shoot.
	/// </summary>
	private float				m_angle_to_target;
	private Quaternion			m_start_rotation = Quaternion.identity;
	private Quaternion 			m_end_rotation = Quaternion.identity;
	/// <summary>
	/// Filled by the obstacle raycast in DogFightUpdate and read at the start of DogFightAvoid,
	/// which is started on that same frame.
	/// </summary>
	private RaycastHit 			m_raycast_hit;
	private Vector3				m_prev_dir;
	/// <summary>
	/// Position at the end of the previous update; subtracting it from the current position gives
	/// the move direction passed to the explosion decal.
	/// </summary>
	private Vector3				m_prev_pos = Vector3.zero;
    /// <summary>
    /// Runs before PrefabInit and OnSpawn, which rely on m_transform and a filled m_weapons_all.
    /// EnemyInfo is looked up on the hierarchy root, not on this object.
    /// </summary>
    public virtual void Awake()
    {
		m_transform = transform;
		alive = true;
		InitWeapons();
		m_explosion_volumetric = (ExplosionVolumetric)gameObject.GetComponent(typeof(ExplosionVolumetric));
		enemy_list_ix = -1;
		following_bullet = null;
		following_bullet2 = null;
		following_turret = null;
		m_enemy_info = m_transform.root.gameObject.GetComponent(typeof(EnemyInfo)) as EnemyInfo;
        
		// A set type other than EXPLOSION_SET_NONE replaces any explosion_set assigned in the
		// inspector.
		if(explosion_set_type != eExplosionSetType.EXPLOSION_SET_NONE)
			explosion_set = ExplosionSetList.GetExplosionSet(explosion_set_type);

		m_airscrew_rot_axis = airscrew_rot_axis*360;
    }
    /// <summary>
    /// Airplanes and airships get a dogfight helper parented beside this transform, so its local
    /// pose is in the same space. Without a helper, StartDogFight forces DFT_NONE.
    /// </summary>
    public virtual void InternalInit()
	{
		if(m_enemy_info)
			if(m_enemy_info.IsAirplane()  || m_enemy_info.GetEnemyType() == eEnemyType.AIRSHIP )
			{
				m_dogfight_object = new GameObject();
				m_dogfight_transform = m_dogfight_object.transform;
				m_dogfight_transform.parent = m_transform.parent;
				// Airship values set here are overwritten by StartDogFight, which sets its own
				// speed, tilt and turn rate for each fight type.
				if(m_enemy_info.GetEnemyType() == eEnemyType.AIRSHIP)
				{
					m_dog_tilt_angle_max = 30f;
					m_dog_speed = 15f;
					m_dog_angle_speed = 1f;
				}
			}

		if ( turret_list != null && turret_list.Length > 0 )
		{
			for ( int i = 0; i < turret_list.Length; i++ )
				turret_list[ i ].InternalInit();
		}
    }
    /// <summary>
    /// Does nothing once the table has any length, so a second call from PrefabInit or a subclass
    /// keeps the existing slots.
    /// </summary>
    public virtual void InitWeapons()
	{
		if(m_weapons_all != null && m_weapons_all.Length > 0)
			return;
		m_weapons_all = new weapons[ 32 ];

		if ( weapons_list != null )
		{
			for ( int i = 0; i < weapons_list.Length; i++ )
				m_weapons_all[ (int)weapons_list[ i ].weapon_type ] = weapons_list[ i ].weapon;
		}

		// if there are no arrays and such, this we look
		// on the prefab itself
		if ( m_weapons_all[ 0 ] == null )
			m_weapons_all[ 0 ] = this.gameObject.GetComponent(typeof(weapons)) as weapons;
    }

	/// <summary>
	/// Linear search of the inspector list only; it returns the first weapon of a matching type, or
	/// null when there is none.
	/// </summary>
	public virtual weapons GetWeaponOverride( EnemyWeaponType _weapon_type )
	{
		if ( weapons_list != null )
		{
			for ( int i = 0; i < weapons_list.Length; i++ )
			{
				if ( weapons_list[ i ].weapon_type == _weapon_type )
					return weapons_list[ i ].weapon;
			}
		}

		return null;
	}

	// this function is called when the corresponding prefab is spawned
	public virtual void PrefabInit()
	{
		// Turrets are collected here, which overrides any inspector list. A copy of the weapon set
		// is instantiated and configured, and its weapons fill only empty slots. Weapons for slots
		// that are already taken are destroyed, and the set object itself is destroyed at the end.
		turret_list = gameObject.GetComponentsInChildren<turret_controller>();
		
		WeaponsDef weapons_def = (WeaponsDef)gameObject.GetComponent(typeof(WeaponsDef));
		if ( !weapons_def )
			return;
		
		WeaponSet ws = WeaponSetList.GetWeaponSet( weapons_def.weapon_set_type );
		if ( !ws )
			return;

		GameObject weapon_set_inst = (GameObject)Instantiate(ws.gameObject,m_transform.position, Quaternion.identity);
		WeaponSet new_ws = ((WeaponSet)weapon_set_inst.GetComponent(typeof(WeaponSet)));
		new_ws.InitWeapons( weapons_def, m_transform );

		if ( new_ws.weapons_list != null ) 
		{
			for (int wep_ix = 0; wep_ix < new_ws.weapons_list.Length; wep_ix++)
			{
				WeaponListInfo wli = new_ws.weapons_list[ wep_ix ];

				// Weapons already placed from weapons_list take priority over ones coming from the
				// weapon set.
				if ( m_weapons_all[ (int)wli.weapon_type ] == null )
					m_weapons_all[ (int)wli.weapon_type ] = wli.weapon;
				else if ( wli.weapon )
					Destroy( wli.weapon.gameObject );
			}
		}

		Destroy( new_ws.gameObject );
    }
    /// <summary>
    /// Resets every per-life field so a reused object starts like a new one. Weapons are all
    /// switched off here and turned on again by SetWeaponParams.
    /// </summary>
    public virtual void OnSpawn()
    {
		alive = true;
		// The index is kept for RemoveFromEnemyList. Layer 10 selects the player-side categories.
		enemy_list_ix = globals.s_instance.AddEnemy(this.gameObject, (m_enemy_info &&  m_enemy_info.IsAirplane()) ? (gameObject.layer == 10 ? eActiveEnemyType.AET_PLAYER_AIR : eActiveEnemyType.AET_ENEMY_AIR) : (gameObject.layer == 10 ? eActiveEnemyType.AET_PLAYER_GROUND : eActiveEnemyType.AET_ENEMY_GROUND) );
		
		// m_force_delayed_destroy mirrors fall_always until SetFallFrequencyType or
		// SetDelayedDestroy changes it.
		if( fall_always)
			m_fall_frequency_type = eFallFrequencyType.FFT_ALWAYS;
		else
			m_fall_frequency_type = eFallFrequencyType.FFT_AUTO;
		m_force_delayed_destroy = fall_always;

		m_explosion_async = false;
		m_dynamic_attach = false;
		following_bullet = null;
		following_bullet2 = null;
		following_turret = null;
		m_falling_particle_inst = null;
		m_playing_killed_animation = false;
		m_airscrew_rot_axis = airscrew_rot_axis*360;

		if ( m_dogfight_transform )
		{
			m_dogfight_transform.localPosition = Vector3.zero;
			m_dogfight_transform.localRotation = Quaternion.identity;
		}
		m_dog_fight_type = eDogFightType.DFT_NONE;
		m_dog_fight_time = 0;
		m_dog_fight_start_delay = 0;
		m_dog_tilt_angle = 0;
		m_dog_move_timer = 0;
		m_dog_move_type = eDogMoveType.DOG_MOVE_NORMAL;
		// Only the speed is reset; the tilt limit and turn rate keep the values from the last
		// StartDogFight or InternalInit.
		m_dog_speed = 30f;

		m_formation_time = 0;
		m_formation_lerp_frame_delta = Vector3.zero;

		// updated from gui_settings
		if(shadow && GuiSettings.s_graphic_quality == 0)
			shadow.gameObject.active = false;
		// Objects switched off by OnDestroyMy are switched back on for the new life.
		if(on_destroy_deactivate_list.Length > 0)
		{
			for(int i=0; i<on_destroy_deactivate_list.Length; ++i)
				on_destroy_deactivate_list[i].SetActive(true);
		}
		
		// updated from video controls
		if(lights_list.Length > 0)
		{
			// Light state follows the current render setting at each spawn.
			for(int i=0; i<lights_list.Length; ++i)
				lights_list[i].SetActive((bool)RenderSettingsMy.VehiclesLightsEnabled());
		}
	
		if(particle_flames)
			particle_flames.SetActiveRecursively(false);

		// this kills falling parts, in case they were active by current spawning
		if ( falling_parts.Length > 0 )
		{
			// Null entries are skipped; each remaining part resets its own state.
			for(int ix=0; ix<falling_parts.Length; ++ix )
			{
				if ( falling_parts[ix] )
					falling_parts[ix].OnSpawn();
			}
		}

		// Bound matches the 32 slots allocated in InitWeapons.
		for (int wep_ix = 0; wep_ix < 32; wep_ix++)
		{
			if ( m_weapons_all[ wep_ix ] )
				m_weapons_all[ wep_ix ].gameObject.SetActive( false );
		}
		
		// we activate turrets only if they are active
		if ( turret_list != null && turret_list.Length > 0 )
		{
			// Turrets that are inactive in the hierarchy are not spawned, and other loops in this
			// class skip them the same way.
			for ( int ix = 0; ix < turret_list.Length; ix++ )
			{
				if ( turret_list[ ix ].gameObject.activeInHierarchy )
					turret_list[ ix ].OnSpawn();
			}
		}
    }
	/// <summary>
	/// If the slot for the type is empty, the active turrets are spawned instead, and a nonzero
	/// shoots_delay is passed on to each of them. active_weapons keeps this choice, so dogfight
	/// shooting controls only this weapon.
	/// </summary>
	public virtual void SetWeaponParams(WeaponAttackParams _weapon_attack_params, EnemyWeaponType _weapon_type)
	{
		active_weapons = m_weapons_all[ (int)_weapon_type ];

		if ( active_weapons )
			active_weapons.gameObject.SetActive( true );	
		else // if there are no weapons, we activate all the turrets
		{
			if ( turret_list != null && turret_list.Length > 0 )
			{
				for ( int i = 0; i < turret_list.Length; ++i )
				{
					if ( turret_list[ i ].gameObject.activeInHierarchy )
					{
						turret_list[ i ].OnSpawn();
						if ( _weapon_attack_params.shoots_delay != 0 )
							turret_list[ i ].SetShootDelay( _weapon_attack_params.shoots_delay );
					}
				}
			}
		}
		
		if ( active_weapons )
		{
			// The broadcast reaches every component on the weapon object and its children; objects
			// without a receiver are ignored.
			active_weapons.gameObject.BroadcastMessage( "SetWeaponAttackParams", _weapon_attack_params, SendMessageOptions.DontRequireReceiver );			
			active_weapons.gameObject.BroadcastMessage( "OnSpawnWeaponTurret", _weapon_attack_params, SendMessageOptions.DontRequireReceiver );
		}
	}

	/// <summary>
	/// Enables a second weapon with the same broadcasts, but leaves active_weapons unchanged, so
	/// dogfight shooting never switches it on or off.
	/// </summary>
	public virtual void SetWeapon2ndParams(WeaponAttackParams _weapon_attack_params, EnemyWeaponType _weapon_type)
	{
		weapons w2 = m_weapons_all[ (int)_weapon_type ];
		if ( !w2 )
			return;

		w2.gameObject.SetActive( true );
		w2.gameObject.BroadcastMessage( "SetWeaponAttackParams", _weapon_attack_params, SendMessageOptions.DontRequireReceiver );			
		w2.gameObject.BroadcastMessage( "OnSpawnWeaponTurret", _weapon_attack_params, SendMessageOptions.DontRequireReceiver );
	}
	
	/// <summary>
	/// Only active turrets receive the delay, matching the other turret loops.
	/// </summary>
	public virtual void SetTurretDelay( float _turret_delay )
	{
		if ( turret_list != null && turret_list.Length > 0 )
		{
			for ( int i = 0; i < turret_list.Length; ++i )
			{
				if ( turret_list[ i ].gameObject.activeInHierarchy )
					turret_list[ i ].SetActivationDelay( _turret_delay );
			}
		}
	}

	/// <summary>
	/// Has two paths. A dead enemy that is still active and playing its crash animation explodes on
	/// contact with anything outside street_layer_mask. Otherwise a dead, falling enemy explodes on
	/// ground contact and is deactivated after the volumetric explosion finishes.
	/// </summary>
	public virtual IEnumerator OnTriggerEnter(Collider other) 
	{
		// The layer is masked to 0–31 before shifting so that the bit test stays inside the 32-bit
		// mask.
		if (!this.alive && !m_explosion_async && keep_active_on_destroy && m_playing_killed_animation &&
			(street_layer_mask.value & (1 << (other.gameObject.layer & 31))) == 0)
		{
			if(m_explosion_volumetric)
			{
				m_explosion_async = true;
				Vector3 move_dir = m_transform.position - m_prev_pos;
				StartCoroutine(m_explosion_volumetric.DoExplosionVolumetricWithDecal(m_transform.position, other.gameObject, move_dir));
			}

			// Stopping the animation freezes the crash clip where the contact happened.
			m_enemy_info.m_child_destroyable.OnGroundExplosion();
			animation.Stop();
			yield break;
		}

		// Living enemies, explosions already running, kept or timed destroys, and contacts with
		// layers 10, 30 or 9 end the coroutine with no effect.
		if(this.alive ||  m_explosion_async || keep_active_on_destroy || delayed_destroy_time != 0 || 
			other.gameObject.layer == 10 ||
			other.gameObject.layer == 30 ||
			other.gameObject.layer == 9)
		{
			yield break;
		}

		if(m_enemy_info && m_enemy_info.IsAirplane() && ExplosionSetList.s_instance.falling_sound_plane)
			ExplosionSetList.s_instance.falling_sound_plane.Stop();
		
		if(explosion_set)
			explosion_set.PlayExplosion(gameObject, other);
		
		// Emission is stopped and the trail unparented, so particles already emitted stay in the
		// world after the enemy is deactivated.
		if(m_falling_particle_inst)
		{
			m_falling_particle_inst.particleEmitter.emit = false;
			m_falling_particle_inst.transform.parent = null;
		}
		
		// turn off falling parts
		m_enemy_info.m_child_destroyable.OnGroundExplosion();
		// Same detaching as for the falling particle, applied to each falling part's main body
		// particle.
		if(falling_parts.Length > 0)
		{
			for(int ix=0; ix < falling_parts.Length; ++ix)
			{
				if(falling_parts[ix])
				{					
					GameObject falling_part = falling_parts[ix].GetMainBodyParticle();
					if(falling_part)
					{
						falling_part.particleEmitter.emit = false;
						falling_part.transform.parent = null;
					}
				}
			}
		}
		
		// play explosion and kill
		if(m_explosion_volumetric)
		{
			m_explosion_async = true;
			Vector3 move_dir = m_transform.position - m_prev_pos;
			// Waiting for the explosion coroutine keeps the enemy active until the effect
			// completes, and only then is it deactivated.
			yield return StartCoroutine(m_explosion_volumetric.DoExplosionVolumetricWithDecal(m_transform.position, other.gameObject, move_dir));
		}

		if(m_enemy_info)
			m_enemy_info.DeactivateEnemy();
	}
	
	public virtual void OnCollisionEnter(Collision collisionInfo)
	{
		// Collisions missing either a collider or a game object are ignored.
		if(!collisionInfo.collider || !collisionInfo.gameObject)
			return;

		// A living ground enemy that hits layer 9, 10 or 20 explodes, turns physical and goes
		// dark, but alive stays true. A dead enemy hands the collider to the trigger logic.
		if(alive)
		{
			if(m_enemy_info && !m_enemy_info.IsAirplane())
			if(	collisionInfo.gameObject.layer == 9 ||
				collisionInfo.gameObject.layer == 10 ||
				collisionInfo.gameObject.layer == 20)
			{
				if(m_explosion_volumetric)
				{
					m_explosion_async = true;
					Vector3 move_dir = m_transform.position - m_prev_pos;
					StartCoroutine(m_explosion_volumetric.DoExplosionVolumetricWithDecal(m_transform.position, collisionInfo.gameObject, move_dir));
				}

				StartCoroutine(m_enemy_info.m_child_destroyable.MakePhysical());
				animation.Stop();
				if(shadow)
					shadow.gameObject.active = false;
				
				if(lights_list.Length > 0)
				{
					for(int i=0; i<lights_list.Length; ++i)
						lights_list[i].SetActive(false);
				}
			}
		}
		else
			StartCoroutine(OnTriggerEnter(collisionInfo.collider));
	}
    /// <summary>
    /// Returns at once when no time passes, which also keeps the divisions by Time.deltaTime below
    /// from dividing by zero. After death only the airscrew spin-down runs, unless dogfight frames
    /// remain.
    /// </summary>
    public virtual void LateUpdateInternal()
    {
		if(Time.deltaTime == 0)
			return;
		
		// airscrew rotation
		if ( airscrew_list.Length > 0 )
		{
			for(int ix=0; ix<airscrew_list.Length; ++ix)
			{
				if(airscrew_list[ix])
					airscrew_list[ix].Rotate(m_airscrew_rot_axis*Time.deltaTime);
			}
		}
		
		if(!alive)
		{
			if ( airscrew_list.Length > 0 )
				m_airscrew_rot_axis -= m_airscrew_rot_axis*0.25f*Time.deltaTime;
			// DoDestruct sets two frames for dogfighters, so the steering and move code run twice
			// more after death.
			if(m_dog_fight_type != eDogFightType.DFT_NONE && m_dog_destroyed_frames > 0)
				--m_dog_destroyed_frames;
			else
				return;
		}
		
		if(m_dog_fight_type != eDogFightType.DFT_NONE)
		{
			DogFightUpdate();
			// Writing the dogfight velocity into the spline controller keeps GetSpeedVector
			// current, which AirplaneFallNewCR and PlayCrashAnimation read.
			m_enemy_info.m_spline_controller.SetSpeedVector(m_transform.forward*m_dog_speed);
		}

		// change roll for rockets
		if(m_formation_lerp_frame_delta.sqrMagnitude > 0)
		{
			// Roll is the current z angle minus the speed, capped at 75, times the asin of the
			// sideways part of the motion. Example: at 20 units/s straight to the right, asin(1) ≈
			// 1.571 takes about 31.4 degrees off z.
			float left_angle = m_transform.localEulerAngles.z - Mathf.Min(m_formation_lerp_frame_delta.magnitude, 75) * Mathf.Asin(Vector3.Dot(m_transform.right, m_formation_lerp_frame_delta.normalized));
			m_transform.localEulerAngles = new Vector3(m_transform.localEulerAngles.x, m_transform.localEulerAngles.y, left_angle);
		}

		// update shadow position
		if(shadow && shadow_offset.y != 0 && shadow.gameObject.active)
		{
			// The x and z position follows the body with the offset, while the height is fixed at
			// shadow_offset.y, for example on the ground plane.
			s_shadow_pos = m_transform.position+shadow_offset;
			s_shadow_pos.y = shadow_offset.y;
			
			shadow.position = s_shadow_pos;
		}

		if ( turret_list != null && turret_list.Length > 0 )
		{
			for ( int i = 0; i < turret_list.Length; i++ )
			{
				if ( turret_list[ i ].gameObject.activeInHierarchy )
					turret_list[ i ].UpdateInternal();
			}
		}

		// Easing pauses while the spline controller follows the camera, but it resumes afterward,
		// because the timer only runs down inside this block.
		if(m_dynamic_attach && !m_enemy_info.m_spline_controller.IsFollowingCamera())
		{
			if(m_enemy_info.IsAirplane())
			{
				// The added height is SmoothStep(0, 50, remaining/len), added every frame: 50 at
				// the start, 25 at the halfway point and 0 at the end.
				float pos_y = m_transform.position.y + Mathf.SmoothStep(0, 50, m_dynamic_attach_lerp_time/s_plane_dynamic_attach_lerp_len);
				m_transform.position = new Vector3(m_transform.position.x, pos_y, m_transform.position.z);
			}
			m_dynamic_attach_lerp_time -= Time.deltaTime;

			if(m_dynamic_attach_lerp_time <= 0)
				m_dynamic_attach = false;
			// Advances anim_1 beyond its normal playback. Example: with anim speed 1, dt 0.02 and
			// length 6, the extra is 0.015 s per frame at the start and falls to 0 at the end.
			if(!m_enemy_info.IsAirplane() && m_anim_speed != 0)
				animation["anim_1"].time += Mathf.SmoothStep(0, Time.deltaTime*4.5f*m_anim_speed/s_vehicle_dynamic_attach_lerp_len, m_dynamic_attach_lerp_time/s_vehicle_dynamic_attach_lerp_len);
		}
		// Stored last so that collisions in the next physics step measure the motion of this
		// frame.
		m_prev_pos = m_transform.position;
	}
	/// <summary>
	/// Eases the dog speed over the given time toward 30, or toward 75% of the current speed if
	/// that is above 30. Example: 40 ends at 30. A length of 0 changes nothing, and the last step
	/// can stop short of the end value.
	/// </summary>
	public virtual IEnumerator DogFightSpeedSlowdownCR( float _time_len )
	{
		float start_dog_speed = m_dog_speed;
		float timer = _time_len;
		float end_dog_speed = m_dog_speed <= 30f ? 30f : m_dog_speed*0.75f;
		while(timer > 0)
		{
			m_dog_speed = Mathf.SmoothStep(start_dog_speed, end_dog_speed, 1-timer/_time_len);
			timer -= Time.deltaTime;
			yield return null;
		}
	}
	public virtual float GetFormationTime() { return m_formation_time; }
	public virtual void SetFormationTime( float _formation_time ) { m_formation_time = _formation_time; }
	/// <summary>
	/// Each frame asks the formation for the pose at m_formation_time and moves the parent there.
	/// When following the camera, the pose is added as an offset, corrected by the camera height
	/// minus 130. It runs while the enemy is alive and active, and clears the roll input when it
	/// ends.
	/// </summary>
	public virtual IEnumerator HandleFormationLerpCR( AttackFormation _start_formation, float _anim_speed, int _enemy_ix, FollowCamera _follow_camera)
	{
		m_formation_lerp_frame_delta = Vector3.zero;

		var attacker_parent = m_transform.parent;
		if ( !attacker_parent )
			yield break;

		Vector3 new_attacker_pos = Vector3.zero;
		Vector3 prev_trans_pos = new Vector3();
		AttackFormationData afd = new AttackFormationData();
		afd.follow_camera = (_follow_camera != null);

		while( alive && active )
		{
			_start_formation.GetLerpData( _enemy_ix, m_formation_time, afd );

			if(_follow_camera)
			{
				// In camera-follow mode, the previous offset rather than the previous position is
				// compared, so the velocity measures the change in offset.
				prev_trans_pos = new_attacker_pos;
				new_attacker_pos = afd.position;
				new_attacker_pos.y -= (camera_movement.s_camera_pos.y - 130f);
				attacker_parent.position += new_attacker_pos;
			}
			else
			{
				prev_trans_pos = m_transform.position;
				attacker_parent.position = afd.position;
			}
			attacker_parent.rotation = afd.rotation;

			if(Time.deltaTime != 0)
			{
				if(afd.smooth_lerp != 0)
				{
					Vector3 prev_form_lerp =  m_formation_lerp_frame_delta;
					if(_follow_camera)
						m_formation_lerp_frame_delta = (new_attacker_pos - prev_trans_pos) / Time.deltaTime;
					else
						m_formation_lerp_frame_delta = (m_transform.position - prev_trans_pos) / Time.deltaTime;
					// PingPong(2·smooth_lerp, 1) weights the velocity: smooth_lerp 0.25 gives 0.5,
					// 0.5 gives 1 and 0.75 gives 0.5 again. The result is then averaged with the
					// previous frame's value.
					m_formation_lerp_frame_delta *= Mathf.PingPong(afd.smooth_lerp*2, 1);
					m_formation_lerp_frame_delta = Vector3.Lerp(m_formation_lerp_frame_delta, prev_form_lerp, 0.5f);
				}
				else
					m_formation_lerp_frame_delta = Vector3.zero;
				// Formation time stands still on paused frames and otherwise advances by dt scaled
				// by the animation speed.
				m_formation_time += Time.deltaTime*_anim_speed;
			}

			yield return null;
		}
		afd = null;
		m_formation_lerp_frame_delta = Vector3.zero;
	}
	/// <summary>
	/// Starts the attach easing in LateUpdateInternal, with a timer from the matching static
	/// length. The animation speed is captured only when _anim_time is above 0.0001; otherwise
	/// vehicles get no extra advance. The stored start pose lies 50 units ahead of the camera
	/// horizontally and 50 units up.
	/// </summary>
	public virtual void StartDynamicAttach( float _anim_time )
	{
		m_dynamic_attach = true;
		m_dynamic_attach_lerp_time = m_enemy_info.IsAirplane() ? s_plane_dynamic_attach_lerp_len : s_vehicle_dynamic_attach_lerp_len;

		m_anim_speed = (_anim_time <= 0.0001f) ? 0 : animation["anim_1"].speed;
		Vector3 dir = camera_movement.s_camera_transform.forward;
		dir.y = 0;
		dir.Normalize();
		m_dynamic_attach_start_pos = camera_movement.s_camera_transform.position + dir*50 + new Vector3(0, 50, 0);
		m_dynamic_attach_start_rot = Quaternion.identity;
	}
	public virtual void DogFightUpdate()
	{
		// The start delay counts down while the enemy stays put. When it reaches 0, the root is
		// detached once so that the flight happens in world space.
		if(m_dog_fight_start_delay != 0)
		{
			m_dog_fight_start_delay = Mathf.Max(0, m_dog_fight_start_delay - Time.deltaTime);
			if(m_dog_fight_start_delay != 0)
				return;

			if(m_enemy_info && m_enemy_info.m_root_transform.parent)
				m_enemy_info.m_root_transform.parent = null;
		}
		m_dog_fight_time -= Time.deltaTime;
		// In the last 5 seconds the mode switches to LEAVING. The target keeps the player's y and
		// z, but x becomes +100 or −100 on the side the enemy is already on, so it flies off
		// sideways.
		if(m_dog_fight_time < 5)
		{
			m_dog_move_type = eDogMoveType.DOG_MOVE_LEAVING;
			m_dog_fight_dir = player_controller.s_player_pos;
			m_dog_fight_dir.x = (m_transform.position.x >= 0 ? 100 : -100);
			m_dog_fight_dir -= m_transform.position;
		}
		
		if(m_dog_move_type == eDogMoveType.DOG_MOVE_NORMAL)
			m_dog_fight_dir = player_controller.s_player_pos - m_transform.position;
		
		// Steering is skipped when the target is within about 0.22 units or the game is paused.
		if(m_dog_fight_dir.sqrMagnitude > 0.05f && Time.deltaTime != 0)
		{
			if(m_dog_move_type == eDogMoveType.DOG_MOVE_NORMAL)
			{
				// An obstacle on layer 9 found 30 units along a ray that starts 10 units ahead
				// starts an avoid maneuver; Hindenburg and kamikaze types never avoid.
				if(m_dog_fight_type != eDogFightType.DFT_HINDENBURG && 
				   m_dog_fight_type != eDogFightType.DFT_KAMIKADZE && 
				   Physics.Raycast(m_transform.position + m_transform.forward*10, m_transform.forward, out m_raycast_hit, 30, 1 << 9))
					StartCoroutine(DogFightAvoid());
				else if(m_dog_speed > 20 && Vector3.Dot(m_transform.forward, m_dog_fight_dir.normalized) < -0.6f &&
				   		Mathf.Abs(m_transform.position.y - player_controller.s_player_pos.y) < 40 || 
				   	m_dog_fight_type == eDogFightType.DFT_AIRPLANE && m_transform.position.z < (camera_movement.s_camera_pos.z + 100 + camera_movement.s_landscape_z_offset))
				{
					// Because && binds before ||, this branch runs for a fast enemy with the
					// player behind it (dot below −0.6) within 40 height, or for an airplane that
					// is near the camera in z. That second case fails the z test of the loop
					// check, so it always leads to a forward run.
					if(m_dog_fight_type == eDogFightType.DFT_AIRPLANE)
					{
						if(s_dog_loops_cnt < 1 && m_transform.position.z > ( camera_movement.s_camera_pos.z + 100 + camera_movement.s_landscape_z_offset))
						{
                              s_dog_loops_cnt += 1;
						    StartCoroutine(DogFightLoop());
						}
						else
						{
                            s_dog_loops_cnt = 0;
							StartCoroutine(DogFightForward());
						}
					}
					else if(m_dog_fight_type == eDogFightType.DFT_KAMIKADZE)
						StartCoroutine(DogFightLoop());
					else if(m_dog_fight_type == eDogFightType.DFT_HINDENBURG)
						StartCoroutine(DogFightForward());
				}
			}
			
			// Maneuver coroutines set other move types, which keeps this shared steering from
			// competing with them until they end.
			if(m_dog_move_type == eDogMoveType.DOG_MOVE_NORMAL || m_dog_move_type == eDogMoveType.DOG_MOVE_LEAVING)
			{
				// A Hindenburg turns only toward targets more than 10 units away, and only in the
				// horizontal plane.
				if(m_dog_fight_type != eDogFightType.DFT_HINDENBURG || m_dog_fight_dir.sqrMagnitude > 100)
				{
					if(m_dog_fight_type == eDogFightType.DFT_HINDENBURG)
						m_dog_fight_dir.y = 0;
					m_dog_fight_dir.Normalize();
					
					m_angle_to_target = Vector3.Angle(m_dogfight_transform.forward, m_dog_fight_dir);
					m_prev_dir = m_dogfight_transform.forward;
					// The helper turns at half the angle speed, and the body follows it at full
					// speed, which smooths the path.
					m_dogfight_transform.forward = Vector3.Slerp(m_dogfight_transform.forward, m_dog_fight_dir, Time.deltaTime*m_dog_angle_speed*0.5f);
				}
				// Tilt target is −3 times the degrees the helper turned per second, mirrored by
				// the turn direction. Example: 1 degree in 0.02 s gives −150, approached 4% per
				// frame and clamped to the tilt limit.
				float new_angle = -3*Vector3.Angle(m_dogfight_transform.forward, m_prev_dir)/Time.deltaTime;
				if(Vector3.Cross(m_dogfight_transform.forward, m_prev_dir).y > 0)
					new_angle = -new_angle;
				
				m_dog_tilt_angle = Mathf.Lerp(m_dog_tilt_angle, new_angle, Time.deltaTime*2);
				m_dog_tilt_angle = Mathf.Clamp(m_dog_tilt_angle, -m_dog_tilt_angle_max, m_dog_tilt_angle_max);
				m_dogfight_transform.localEulerAngles = new Vector3(m_dogfight_transform.localEulerAngles.x, m_dogfight_transform.localEulerAngles.y, m_dog_tilt_angle);
			}
			
		}
		m_transform.rotation = Quaternion.Slerp(m_transform.rotation, m_dogfight_transform.rotation, Time.deltaTime*m_dog_angle_speed);
		m_transform.position += m_transform.forward*Time.deltaTime*m_dog_speed;
		
		// A Hindenburg flies at a fixed height, 9 below the player.
		if(m_dog_fight_type == eDogFightType.DFT_HINDENBURG)
			m_transform.position = new Vector3(m_transform.position.x, player_controller.s_player_pos.y - 9f, m_transform.position.z);
		
		if(active_weapons)
		{
			// Fires only when not leaving, when the angle to the target is strictly between 0 and
			// 45 degrees, and when within 40 height of the player.
			if(m_dog_move_type != eDogMoveType.DOG_MOVE_LEAVING && m_angle_to_target > 0 && m_angle_to_target < 45 && 
				Mathf.Abs(m_transform.position.y - player_controller.s_player_pos.y) < 40)
				active_weapons.EnableShooting(true);
			else
				active_weapons.EnableShooting(false);
		}

		// Once time is up and the enemy is more than 100 units out in x, it is deactivated:
		// through EnemyInfo if it still has a parent, or directly otherwise.
		if(m_dog_fight_time <= 0 && Mathf.Abs(m_transform.position.x) > 100)
		{
			if(m_enemy_info)
			{
				if(m_transform.parent)
					m_enemy_info.DeactivateEnemy();
				else
					gameObject.SetActiveRecursively(false);
			}
			else
				gameObject.SetActiveRecursively(false);
		}
	}
	/// <summary>
	/// Turns toward the raycast hit for 1.5 s, or 0.5 s for a kamikaze, with the vertical part
	/// forced to ±0.75. The direction is downward when more than 10 above the player, upward when
	/// more than 10 below, and random in between. Non-kamikaze types also perform a full roll.
	/// </summary>
	public virtual IEnumerator DogFightAvoid()
	{
		m_dog_move_type = eDogMoveType.DOG_MOVE_AVOID;
		Vector3 dir_to_collision = m_raycast_hit.transform.position - m_transform.position;
		m_dog_fight_dir = dir_to_collision.normalized;
		float delta_y = m_transform.position.y - player_controller.s_player_pos.y;
		if(delta_y > 10) 
			m_dog_fight_dir.y = -0.75f;
		else if(delta_y < -10)
			m_dog_fight_dir.y = 0.75f;
		else
			m_dog_fight_dir.y = Random.Range(0, 2) == 0 ? -0.75f : 0.75f;

		m_dog_fight_dir.Normalize();
		m_dog_move_timer = (m_dog_fight_type != eDogFightType.DFT_KAMIKADZE ? 1.5f : 0.5f);
		while(m_dog_move_timer > 0 && alive)
		{
			if(Time.deltaTime != 0)
			{
				m_angle_to_target = Vector3.Angle(m_dogfight_transform.forward, m_dog_fight_dir);
				m_prev_dir = m_dogfight_transform.forward;
				m_dogfight_transform.forward = Vector3.Slerp(m_dogfight_transform.forward, m_dog_fight_dir, Time.deltaTime*2);
				float new_tilt_angle =  -3*Vector3.Angle(m_dogfight_transform.forward, m_prev_dir)/Time.deltaTime;
				if(Vector3.Cross(m_dogfight_transform.forward, m_prev_dir).y > 0)
					new_tilt_angle = -new_tilt_angle;
				m_dog_tilt_angle = Mathf.Lerp(m_dog_tilt_angle, new_tilt_angle, Time.deltaTime*2);
				m_dog_tilt_angle = Mathf.Clamp(m_dog_tilt_angle, -60f, 60f);
				if(m_dog_fight_type != eDogFightType.DFT_KAMIKADZE)
				{
					// SmoothStep from 0 to 360 of timer/1.5 eases the added roll from 360 degrees
					// down to 0 while the timer runs out.
					float angle = m_dog_tilt_angle + Mathf.SmoothStep(0, 360, m_dog_move_timer/1.5f);
					Vector3 euler_angles = m_dogfight_transform.localEulerAngles;
					euler_angles.z = angle;
					m_dogfight_transform.localEulerAngles = euler_angles;
				}
				m_dog_move_timer -= Time.deltaTime;
			}
			yield return null;
		}
		m_dog_move_timer = 0;
		// A LEAVING mode set by DogFightUpdate during the maneuver is kept; any other mode goes
		// back to NORMAL.
		if(m_dog_move_type != eDogMoveType.DOG_MOVE_LEAVING)
			m_dog_move_type = eDogMoveType.DOG_MOVE_NORMAL;
	}
	/// <summary>
	/// Levels the wings over 0.3 s, then pitches up at 180 degrees per second for 1 s, turning the
	/// nose around through a half loop. If the player is still behind, it keeps pitching until at
	/// least 0.5 s has passed and the nose is within 0.2 of level. Otherwise it rolls at 180
	/// degrees per second for 1 s.
	/// </summary>
	public virtual IEnumerator DogFightLoop()
	{
		m_dog_move_type = eDogMoveType.DOG_MOVE_LOOPBACK;
		m_dog_move_timer = 0.3f;
		float start_tilt = m_dog_tilt_angle;
		while(m_dog_move_timer > 0 && alive)
		{
			m_dog_tilt_angle =  Mathf.SmoothStep(0, start_tilt, m_dog_move_timer/0.3f );
			float angle = m_dog_tilt_angle;
			Vector3 euler_angles = m_dogfight_transform.localEulerAngles;
			euler_angles.z = angle;

			m_dogfight_transform.localEulerAngles = euler_angles;
			m_dog_move_timer -= Time.deltaTime;
			yield return null;	
		}

		m_dog_move_timer = 1f;
		while(m_dog_move_timer > 0 && alive)
		{
			m_dogfight_transform.Rotate(new Vector3(-Time.deltaTime*180f, 0, 0));
			m_dog_move_timer -= Time.deltaTime;
			yield return null;
		}
		
		m_dog_move_timer = 1f;
		Vector3 new_dir = player_controller.s_player_pos - m_transform.position;
		if(Vector3.Dot(m_dogfight_transform.forward, new_dir.normalized) < 0)
			while(alive && (m_dog_move_timer > 0.5 || Mathf.Abs(m_dogfight_transform.forward.y) > 0.2))
			{
				m_dogfight_transform.Rotate(new Vector3(-Time.deltaTime*180f, 0, 0));
				m_dog_move_timer -= Time.deltaTime;
				yield return null;
			}
		else
			while(m_dog_move_timer > 0 && alive)
			{
				m_dogfight_transform.Rotate(new Vector3(0, 0, -Time.deltaTime*180f));
				m_dog_move_timer -= Time.deltaTime;
				yield return null;	
			}
		
		m_dog_move_timer = 0;
		// Local euler z comes back in 0–360; it is mapped to −180–180 so tilt lerping continues
		// smoothly. Example: 350 becomes −10.
		m_dog_tilt_angle = m_dogfight_transform.localEulerAngles.z;
		if(m_dog_tilt_angle > 180f)
			m_dog_tilt_angle -= 360f;
		if(m_dog_tilt_angle < -180f)
			m_dog_tilt_angle += 360f;
		if(m_dog_move_type != eDogMoveType.DOG_MOVE_LEAVING)
			m_dog_move_type = eDogMoveType.DOG_MOVE_NORMAL;
	}
	/// <summary>
	/// Flies ahead in +z for up to 10 s, while the enemy stays within 150 of the camera plus the
	/// landscape offset, the player stays behind it, and the mode is not leaving.
	/// </summary>
	public virtual IEnumerator DogFightForward()
	{
		m_dog_move_type = eDogMoveType.DOG_MOVE_FORWARD;
		m_dog_move_timer = 10f;
		while(m_dog_move_timer > 0 && alive && 
			m_transform.position.z < camera_movement.s_camera_pos.z + 150 + camera_movement.s_landscape_z_offset &&
			player_controller.s_player_pos.z < m_transform.position.z &&
			m_dog_move_type != eDogMoveType.DOG_MOVE_LEAVING)
		{
			if(Time.deltaTime != 0)
			{
				m_dog_fight_dir = Vector3.forward;
				if(m_dog_fight_type != eDogFightType.DFT_HINDENBURG)
					m_dog_fight_dir.y = Mathf.Clamp((player_controller.s_player_pos.y - m_transform.position.y)/10f, -1f, 1f);
				float dist_x = player_controller.s_player_pos.x - m_transform.position.x;
				// Beyond 70 units out in x it turns back toward the center; otherwise, within 20
				// of the player in x, it sidesteps away from the player.
				if(Mathf.Abs(m_transform.position.x) > 70)
				{
					if(m_transform.position.x < 0)
						m_dog_fight_dir.x = 1;
					else
						m_dog_fight_dir.x = -1;
				}
				else if(Mathf.Abs(dist_x) < 20)
				{
					if(dist_x < 0)
						m_dog_fight_dir.x = 1;
					else
						m_dog_fight_dir.x = -1;
				}
				m_dog_fight_dir.Normalize();
				m_angle_to_target = Vector3.Angle(m_dogfight_transform.forward, m_dog_fight_dir);
				m_prev_dir = m_dogfight_transform.forward;
				m_dogfight_transform.forward = Vector3.Slerp(m_dogfight_transform.forward, m_dog_fight_dir, Time.deltaTime*0.75f);
				
				float new_tilt_angle =  -3*Vector3.Angle(m_dogfight_transform.forward, m_prev_dir)/Time.deltaTime;
				if(Vector3.Cross(m_dogfight_transform.forward, m_prev_dir).y > 0)
					new_tilt_angle = -new_tilt_angle;
				m_dog_tilt_angle = Mathf.Lerp(m_dog_tilt_angle, new_tilt_angle, Time.deltaTime*2);
				m_dog_tilt_angle = Mathf.Clamp(m_dog_tilt_angle, -m_dog_tilt_angle_max, m_dog_tilt_angle_max);
				float angle = m_dog_tilt_angle;
				Vector3 euler_angles = m_dogfight_transform.localEulerAngles;
				euler_angles.z = angle;
				m_dogfight_transform.localEulerAngles = euler_angles;
				
				m_dog_move_timer -= Time.deltaTime;
			}
			yield return null;
		}
		m_dog_move_timer = 0;
		if(m_dog_move_type != eDogMoveType.DOG_MOVE_LEAVING)
			m_dog_move_type = eDogMoveType.DOG_MOVE_NORMAL;
	}
	
	/// <summary>
	/// Hides the shadow and passes the path end to the active turrets; the enemy itself stays
	/// alive.
	/// </summary>
	public virtual void OnPathDestroy()
	{
		if(shadow)
			shadow.gameObject.active = false;
		
		if ( turret_list != null && turret_list.Length > 0 )
		{
			for ( int i = 0; i < turret_list.Length; i++ )
			{
				if ( turret_list[ i ].gameObject.activeInHierarchy )
					turret_list[ i ].OnPathDestroy();
			}
		}
	}
	/// <summary>
	/// DoDestruct then waits before deactivating, and OnDestroyMy adds the falling effects; OnSpawn
	/// or SetFallFrequencyType can reset this flag.
	/// </summary>
	public virtual void SetDelayedDestroy()
	{
		m_force_delayed_destroy = true;
	}
	
	/// <summary>
	/// Runs once per life because of the alive guard. It plays death effects, awards 10 points and
	/// detaches the root so that the wreck moves independently. The explosion sound plays only when
	/// the listener volume is above 0.
	/// </summary>
	public virtual void OnDestroyMy()
	{
		if(!alive)
			return;
		alive = false;
		
		// turn off shadow
		if(shadow)
			shadow.gameObject.active = false;
		
		// deactivate lights
		if(lights_list.Length > 0)
		{
			for(int i=0; i<lights_list.Length; ++i)
				lights_list[i].SetActive(false);
		}

		if(on_destroy_deactivate_list.Length > 0)
		{
			for(int i=0; i<on_destroy_deactivate_list.Length; ++i)
				on_destroy_deactivate_list[i].SetActive(false);
		}
		player_controller.s_instance.OnAddScore(10);
		
		if(m_enemy_info && m_enemy_info.m_root_transform.parent)
			m_enemy_info.m_root_transform.parent = null;
		
		if(particle_explosion)
		{
			GameObject go_explosion = (GameObject)Instantiate(particle_explosion,m_transform.position, Quaternion.identity);
			go_explosion.particleEmitter.emit = true;
		}
		
		if(sound_explosion && AudioListener.volume > 0)
		{
			sound_explosion.Stop();
			sound_explosion.Play();
		}
		
		if(explosion_set)
			explosion_set.PlayExplosion(gameObject, null);
		
		if(m_force_delayed_destroy)
		{
			// The shared falling sound restarts with a random pitch from 0.8 to 1.3 on each
			// airplane death.
			if(m_enemy_info && m_enemy_info.IsAirplane() && ExplosionSetList.s_instance.falling_sound_plane && AudioListener.volume > 0)
			{
				ExplosionSetList.s_instance.falling_sound_plane.Stop();
				ExplosionSetList.s_instance.falling_sound_plane.pitch = Random.Range(0.8f, 1.3f);
				ExplosionSetList.s_instance.falling_sound_plane.Play();
			}

			// The falling particle is used only when no falling parts exist, and it is parented so
			// its trail follows the wreck.
			if(falling_particle && falling_parts.Length == 0)
			{
				GameObject go = (GameObject)Instantiate(falling_particle,m_transform.position, Quaternion.identity);
				go.particleEmitter.emit = true;
				
				go.transform.parent = m_transform;
				m_falling_particle_inst = go;
			}
		}
		StartCoroutine(DoDestruct());
	}
	
	public virtual IEnumerator DoDestruct()
	{
		// Unregistering comes first, so homing bullets and turrets are retargeted at once, even
		// while the wreck keeps falling.
		RemoveFromEnemyList();

		// enable flames
		if(particle_flames && GuiSettings.s_graphic_quality > 0)
			particle_flames.SetActive(true);
		
		// A crash animation is attempted only once per life, and only when EnemyInfo has a child
		// destroyable and a crash set exists.
		if(m_enemy_info && m_enemy_info.m_child_destroyable && crash_animation_set && !m_playing_killed_animation )
			PlayCrashAnimation();
		
		
		// Kept objects stop here after effects; OnTriggerEnter may later finish their crash.
		if(!keep_active_on_destroy) // for path ai like turrets, which shouldnt be killed by collision with ground or falling etc
		{
			if(m_force_delayed_destroy || delayed_destroy_time != 0)
			{
				if(m_dog_fight_type != eDogFightType.DFT_NONE)
					m_dog_destroyed_frames = 2;
				if(m_enemy_info && m_enemy_info.IsAirplane())
					StartCoroutine(AirplaneFallNewCR());
				// The wait is 20 s unless delayed_destroy_time is set; OnTriggerEnter may
				// deactivate the wreck earlier on ground contact.
				yield return new WaitForSeconds(delayed_destroy_time == 0 ? 20f : delayed_destroy_time);
			}	
			
			if(m_falling_particle_inst)
			{
				m_falling_particle_inst.particleEmitter.emit = false;
				m_falling_particle_inst.transform.parent = null;
			}
			
			// turn off falling parts
			if(falling_parts.Length > 0)
			{
				for(int ix=0; ix < falling_parts.Length; ++ix)
				{
					if(falling_parts[ix])
					{					
						GameObject falling_part = falling_parts[ix].GetMainBodyParticle();
						if(falling_part)
						{
							falling_part.particleEmitter.emit = false;
							falling_part.transform.parent = null;
						}
					}
				}
			}
			
			if(m_enemy_info)
			{
				// Waits one frame before deactivating.
				yield return null;
				m_enemy_info.DeactivateEnemy();
			}
			else
				m_transform.root.gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Pitches the nose down toward about −0.9 and rolls with a random acceleration through the
	/// rigidbody. Objects with a physic torque max below 2 roll from 30 instead of 180 and pitch at
	/// half rate. It loops until its coroutines stop, dropping parts every 1–1.5 s, and needs
	/// EnemyInfo for that.
	/// </summary>
	public virtual IEnumerator AirplaneFallTurningCR()
	{		
		Vector3 new_forward = new Vector3();
		MonoBehaviour c_des = m_enemy_info ? m_enemy_info.m_child_destroyable : null;
		float min_roll_acc = (c_des && m_enemy_info.m_child_destroyable.physic_torque_max < 2) ? 30 : 180;
		
		MonoBehaviour c_des2 = m_enemy_info ? m_enemy_info.m_child_destroyable : null;
		float pitch_acc = (c_des2 && m_enemy_info.m_child_destroyable.physic_torque_max < 2) ? 0.5f : 1;
		// Roll acceleration falls in [min, 2·min) with a random sign. Example: min 180 gives 180
		// up to 360 degrees per second squared.
		float roll_acc = Random.Range(min_roll_acc, min_roll_acc*2) * (Random.Range(0, 2) == 0 ? -1 : 1);
		float roll_speed =  roll_acc*0.2f;
		
		Rigidbody rigidbody_my = m_transform.rigidbody;
		if(!rigidbody_my)
		{
			print("!!! FATAL !!!: AirplaneFallTurning - no rigidbody, GO name: "+gameObject.name);
			yield break;
		}
		
		float falling_part_delay = Random.Range(1f, 1.5f);
		while(true)
		{
			new_forward = m_transform.forward;
			if(new_forward.y > -0.9f)
			{
				new_forward.y -= pitch_acc*Time.deltaTime;
				new_forward.Normalize();
			}
			roll_speed = Mathf.Clamp(roll_speed + Time.deltaTime*roll_acc, -360, 360);
			rigidbody_my.MoveRotation(Quaternion.LookRotation(new_forward, m_transform.up)*Quaternion.Euler(0,0, roll_speed*Time.deltaTime));

			falling_part_delay -= Time.deltaTime;
			if(falling_part_delay < 0)
			{
				m_enemy_info.m_child_destroyable.OnDestroyFallingParts();
				falling_part_delay = Random.Range(1f, 1.5f);
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Moves the transform directly, from 90% of the spline speed. Gravity adds 9.81 per second up
	/// to 20, reached in about 2.04 s. Forward speed grows by a random 7.5–10.5 per second up to
	/// 600. Heading is pulled horizontally toward a random point 500–700 ahead of the camera and
	/// ±300 to the side.
	/// </summary>
	public virtual IEnumerator AirplaneFallNewCR()
	{		
		Vector3 new_forward = new Vector3();
		float min_roll_acc = 60;
		float pitch_acc = 0.2f;
		float roll_acc = 0;
		float roll_speed =  roll_acc*0.2f;
		
		float falling_part_delay = Random.Range(2, 2.5f);
		
		float forward_speed = m_enemy_info.m_spline_controller.GetSpeedVector().magnitude*0.9f;	
		
		float dir_offset_x = Random.Range(-300f, 300f);
		float dir_offset_z = Random.Range(500f, 700f); 
		float speed_acc = Random.Range(7.5f, 10.5f);
		new_forward = m_transform.forward;
		
		float gravity_speed = 0;
		float tilt_angle = m_transform.localEulerAngles.z;
		while(true)
		{
			// Updated before the move so the trigger handlers see this frame's fall direction.
			m_prev_pos = m_transform.position;
			
			m_transform.rotation = Quaternion.LookRotation(new_forward, m_transform.up)*Quaternion.Euler(0,0, roll_speed*Time.deltaTime);
			m_transform.position += (m_transform.forward*forward_speed - new Vector3(0, gravity_speed, 0))*Time.deltaTime;
			
			new_forward = m_transform.forward;
			if(new_forward.y > -0.9f)
				new_forward.y -= pitch_acc*Time.deltaTime;
			Vector3 cam_middle_to_hover_pos = (camera_movement.s_camera_pos + new Vector3(dir_offset_x, 0, dir_offset_z)) - m_transform.position;
			
			cam_middle_to_hover_pos.y = 0;
			cam_middle_to_hover_pos.Normalize();
			
			// Scaling the target direction by 1.35 before the lerp weights the horizontal pull
			// more strongly than the downward pitch.
			new_forward.x = Mathf.Lerp(new_forward.x, cam_middle_to_hover_pos.x*1.35f, Time.deltaTime);
			new_forward.z = Mathf.Lerp(new_forward.z, cam_middle_to_hover_pos.z*1.35f, Time.deltaTime);
			new_forward.Normalize();
			
			// Roll acceleration is chosen on the first pass only, at 60–120, with its sign set by
			// the direction of the turn.
			if(roll_acc == 0)
			{
				roll_acc = Random.Range(min_roll_acc, min_roll_acc*2);
				if(Vector3.Cross(new_forward, m_transform.forward).y < 0)
					roll_acc = -roll_acc;
			}
			
			
			gravity_speed = Mathf.Min(20, gravity_speed + 9.81f*Time.deltaTime);
			forward_speed += speed_acc*Time.deltaTime;
			forward_speed = Mathf.Min(600, forward_speed);
			
			roll_speed = Mathf.Clamp(roll_speed + Time.deltaTime*roll_acc, -180, 180);
			
			tilt_angle += roll_speed*Time.deltaTime;
			
			falling_part_delay -= Time.deltaTime;
			if(falling_part_delay < 0)
			{
				// Every 2–2.5 s the fall velocity is written back to the spline controller and
				// falling parts are dropped.
				m_enemy_info.m_spline_controller.SetSpeedVector(m_transform.forward*forward_speed - new Vector3(0, gravity_speed, 0));
				m_enemy_info.m_child_destroyable.OnDestroyFallingParts();
				falling_part_delay = Random.Range(2, 2.5f);
			}
			yield return null;
		}
	}

	/// <summary>
	/// Needs a parent root to move. Below 20 units/s (squared speed under 400) it only explodes.
	/// Otherwise it picks a left, right or U-turn clip from the nearest layer-16 collider in a
	/// sphere 50 ahead with radius 75. It moves the root to this pose and plays the clip from
	/// there.
	/// </summary>
	public virtual void PlayCrashAnimation()
	{
		if(m_transform.root == m_transform)
			return;

		if(!m_enemy_info.m_spline_controller)
			return;
		Vector3 speed_vector = m_enemy_info.m_spline_controller.GetSpeedVector();
		print("PlayCrashAnimation " + speed_vector.sqrMagnitude);
		if(speed_vector.sqrMagnitude < 400)
		{
			if(m_explosion_volumetric)
			{
				m_explosion_async = true;
				StartCoroutine(m_explosion_volumetric.DoExplosionVolumetric(m_transform.position, null));
			}
		}
		else
		{
			Vector3 cur_dir = m_transform.forward;
			Collider[] colliders = Physics.OverlapSphere(m_transform.position + 50*cur_dir, 75, 1 << 16);
			float nearest_dist = 10000000f;
			Vector3 col_dir = Vector3.zero;
			for(int col_ix = 0; col_ix < colliders.Length; ++col_ix)
			{
				Vector3 dir = colliders[col_ix].transform.position - m_transform.position;
				float dist = dir.sqrMagnitude;
				if(dist < nearest_dist)
				{
					nearest_dist = dist;
					col_dir = dir;
				}
			}
			eCrashAnimType crash_anim_type = eCrashAnimType.CAT_U_TURN;
			// With no collider, a U-turn is used. Within about 26 degrees ahead (dot ≥ 0.9) it is
			// also a U-turn. Otherwise the sign of the cross product picks the side: a collider
			// straight to the right gives y −1, so CAT_LEFT.
			if(col_dir.sqrMagnitude > 0.01f)
			{
				col_dir.Normalize();
				if(Vector3.Dot(col_dir, cur_dir) >= 0.9f)
					crash_anim_type = eCrashAnimType.CAT_U_TURN;
				else
				{ 
					crash_anim_type = (Vector3.Cross(col_dir, cur_dir).y >= 0 ? eCrashAnimType.CAT_RIGHT : eCrashAnimType.CAT_LEFT);
				}
			}
			CrashAnimationInfo anim_info = crash_animation_set.GetCrashAnimationInfo(crash_anim_type);
			if(anim_info == null || !anim_info.crash_animation)
				return;

			m_playing_killed_animation = true;
			Vector3 pos = m_transform.position;
			Quaternion rot = m_transform.rotation;
			// Moving the root to this pose and zeroing the local pose lets the clip play relative
			// to the crash point without a jump.
			m_transform.root.position = pos;
			m_transform.root.rotation = rot;
			
			m_transform.localPosition = Vector3.zero;
			m_transform.localRotation = Quaternion.identity;
			
			animation.AddClip(anim_info.crash_animation, "killed");
			animation.Play("killed");
			// Clip speed scales with the crash speed. Example: speed 30 with a ratio of 0.05 plays
			// at 1.5.
			animation["killed"].speed = speed_vector.magnitude*anim_info.speed_ratio;	
		}
	}

	/// <summary>
	/// Can be called repeatedly; later calls skip the list removal. Bullets set to follow the next
	/// enemy retarget, others lose their target, and the turret gets ResetEnemyPlane if it handles
	/// it.
	/// </summary>
	public virtual void RemoveFromEnemyList()
	{
		if ( enemy_list_ix != -1 )
		{
			globals.s_instance.RemoveEnemy( enemy_list_ix );
			enemy_list_ix = -1;
		}
		
		if ( following_bullet )
		{
			if ( following_bullet.follow_next )
				following_bullet.AssignEnemyToFollow();
			else
				following_bullet.SetEnemyToFollow(null);

			following_bullet = null;
		}

		if ( following_bullet2 )
		{
			if ( following_bullet2.follow_next )
				following_bullet2.AssignEnemyToFollow();
			else
				following_bullet2.SetEnemyToFollow(null);
			following_bullet2 = null;
		}
		
		if ( following_turret )
		{
			following_turret.SendMessage( "ResetEnemyPlane", null, SendMessageOptions.DontRequireReceiver );
			following_turret = null;
		}
	}

	/// <summary>
	/// Fills the first slot if it is empty; otherwise the second slot takes the bullet, replacing
	/// any earlier second bullet.
	/// </summary>
	public virtual void SetFollowingBullet(bullet _set_following_bullet)
	{
		if(following_bullet)
			following_bullet2 = _set_following_bullet;
		else
			following_bullet = _set_following_bullet;
	}
	
	/// <summary>
	/// Clears the first slot on a match; for any other bullet, the second slot is cleared.
	/// </summary>
	public virtual void ClearFollowingBullet(bullet _clear_following_bullet)
	{
		if(following_bullet == _clear_following_bullet)
			following_bullet = null;
		else
			following_bullet2 = null;
	}

	public virtual void SetFollowingTurret(GameObject _following_turret) { following_turret = _following_turret; }
	public virtual void ClearFollowingTurret() { following_turret = null;  }
	public virtual GameObject GetFollowingTurret() { return following_turret; }

	/// <summary>
	/// Without a helper transform the type becomes DFT_NONE, so no dogfight runs, yet the speed
	/// values are still set from the requested type. These values replace the ones set by
	/// InternalInit and OnSpawn.
	/// </summary>
	public virtual void StartDogFight(eDogFightType _dog_fight_type, float _dog_fight_time, float _dog_fight_start_delay)
	{
		m_dog_fight_type = (m_dogfight_transform == null) ? eDogFightType.DFT_NONE : _dog_fight_type;
		m_dog_fight_time = _dog_fight_time;
		m_dog_fight_start_delay = _dog_fight_start_delay;
		if(_dog_fight_type == eDogFightType.DFT_KAMIKADZE)
		{
			m_dog_speed = 50f;
			m_dog_tilt_angle_max = 60f;
			m_dog_angle_speed = 6f;
		}
		else if(_dog_fight_type == eDogFightType.DFT_HINDENBURG)
		{
			m_dog_speed = 15f;
			m_dog_tilt_angle_max = 30f;
			m_dog_angle_speed = 1f;
		}
		else
		{
			m_dog_speed = 40f;
			m_dog_tilt_angle_max = 60f;
			m_dog_angle_speed = 1f;
		}
	}

	// returns next weapon in CAT_WEAPON_MIXED
	public virtual int GetNextWeapon(int _cur_weapon_type)
	{
		// Scans upward from the next slot and returns the first filled one. Past 31 it restarts at
		// a random 29, 30 or 31. If nothing is found, the input is returned. Example: current 5
		// with slots 7 and 30 filled gives 7.
		int cur_weapon_type = _cur_weapon_type;
		++cur_weapon_type;
		if(cur_weapon_type >= 32)
			cur_weapon_type = Random.Range(29, 32);
		
		for(; cur_weapon_type < 32; ++cur_weapon_type)
		{
			if(m_weapons_all[cur_weapon_type] != null)
				return cur_weapon_type;
		}
		return _cur_weapon_type;
	}
	public virtual bool IsDelayedDestroy()
	{
		return m_force_delayed_destroy;
	}

	/// <summary>
	/// FFT_AUTO restores the behavior of fall_always; NEVER and ALWAYS force the delayed destroy
	/// off or on; any other value leaves the state unchanged.
	/// </summary>
	public virtual void SetFallFrequencyType(eFallFrequencyType _fall_frequency_type)
	{
		if(_fall_frequency_type == eFallFrequencyType.FFT_AUTO)
		{
			if(fall_always)
			{
				m_fall_frequency_type = eFallFrequencyType.FFT_ALWAYS;
				m_force_delayed_destroy = true;
			}
			else
			{
				m_fall_frequency_type = eFallFrequencyType.FFT_AUTO;
				m_force_delayed_destroy = false;
			}
		}
		else if(_fall_frequency_type == eFallFrequencyType.FFT_NEVER)
		{
			m_fall_frequency_type = eFallFrequencyType.FFT_NEVER;
			m_force_delayed_destroy = false;
		}
		else if(_fall_frequency_type == eFallFrequencyType.FFT_ALWAYS)
		{
			m_fall_frequency_type = eFallFrequencyType.FFT_ALWAYS;
			m_force_delayed_destroy = true;
		}
	}
	public virtual eFallFrequencyType GetFallFrequencyType() { return m_fall_frequency_type; }

	/// <summary>
	/// NONE when no EnemyInfo was found on the root during Awake.
	/// </summary>
	public virtual eEnemyType GetEnemyType()
	{
		return m_enemy_info ? m_enemy_info.GetEnemyType() : eEnemyType.NONE;
    }
}
