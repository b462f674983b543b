/*
 * Drives a list of legacy particle emitters from the object's speed relative to
 * camera_movement.s_speed. Each frame, Update measures how far the object moved and subtracts the
 * camera speed. It maps the result onto emission rate, particle energy, forward emit velocity and
 * an optional yaw tilt for every entry. Start must run first to cache the transform and the
 * starting position.
 */
using UnityEngine;

[System.Serializable]
public class ParticleSpeedInfo
{
	public float min_emit = 10;
	public float max_emit = 100;
	public float emit_speed_ratio = 0.02f;
	public float min_energy = 1;
	public float max_energy = 1;
	public float energy_speed_ratio = 0.02f;
	public float min_emit_velocity = 10;
	public float max_emit_velocity = 10;
	public ParticleEmitter particle_emitter;
	public float rotation_speed_ratio;
	
	[System.NonSerialized]
	public float m_energy = 1;
}

[System.Serializable]
public class ParticleSpeedEmit : MonoBehaviour
{
	public ParticleSpeedInfo[] particle_speed_list;
	
	private Transform m_transform;
	private Vector3 m_prev_pos;
	private float m_speed;
	private float m_speed_z;
	private float m_prev_rotation_y;
	
	public virtual void Start()
	{
		m_transform = transform;
		m_prev_pos = m_transform.position;
	}
	
	public virtual void Update()
	{
		// A zero delta, as when paused, would divide by zero in the speed terms.
		if( Time.deltaTime == 0.0 )
			return;
		
		Vector3 pos_diff = m_transform.position - m_prev_pos;
		pos_diff.y = 0;
		
		m_speed = (Vector3.Distance(m_prev_pos, m_transform.position) / Time.deltaTime) - camera_movement.s_speed;
		// Forward speed is smoothed at rate 5 per second. At 0.02 s a frame it moves 10% of the
		// way to the new value.
		m_speed_z = Mathf.Lerp( m_speed_z, (m_transform.position.z - m_prev_pos.z) / Time.deltaTime - camera_movement.s_speed, 5*Time.deltaTime );
		m_prev_pos = m_transform.position;
		
		ParticleSpeedInfo speed_info = null;
		
		for(int i=0; i<particle_speed_list.Length; i++)
		{
			speed_info = particle_speed_list[i];
			// Lerp clamps its factor. With emit_speed_ratio 0.02, a speed of 50 or more gives
			// max_emit, and a speed of 0 or less gives min_emit.
			float emit = Mathf.Lerp( speed_info.min_emit, speed_info.max_emit, m_speed*speed_info.emit_speed_ratio );
			speed_info.m_energy = Mathf.Lerp( speed_info.m_energy, Mathf.Lerp( speed_info.min_energy, speed_info.max_energy, 1.0f - Mathf.Clamp(m_speed*speed_info.energy_speed_ratio, 0.0f, 1.0f) ), 5*Time.deltaTime );
			float velocity_z = Mathf.Clamp( speed_info.min_emit_velocity + m_speed_z, speed_info.min_emit_velocity, speed_info.max_emit_velocity );
			Vector3 vel_vec = speed_info.particle_emitter.localVelocity;
			vel_vec.z = velocity_z;
			speed_info.particle_emitter.localVelocity = vel_vec;
			speed_info.particle_emitter.minEnergy = speed_info.m_energy;
			speed_info.particle_emitter.maxEnergy = speed_info.m_energy;
			speed_info.particle_emitter.minEmission = emit;
			speed_info.particle_emitter.maxEmission = emit;
			
			if( speed_info.rotation_speed_ratio != 0 )
			{
				pos_diff.Normalize();
				// Tilt grows with speed and with the angle between the facing and travel
				// directions, capped at 45 degrees. The sign of the cross product picks the side.
				float rot_ratio = speed_info.rotation_speed_ratio * (m_speed + camera_movement.s_speed) * Vector3.Angle( m_transform.forward, pos_diff );
				float rot = -Mathf.Lerp( 0, 45, Mathf.Clamp01( rot_ratio ) );
				
				if( Vector3.Cross( m_transform.forward, pos_diff ).y > 0 )
					rot = -rot;
					
				rot = Mathf.Lerp( m_prev_rotation_y, rot, Time.deltaTime*5 );
			
				Vector3 euler_angles = speed_info.particle_emitter.transform.localEulerAngles;
				euler_angles.y = rot;
				speed_info.particle_emitter.transform.localEulerAngles = euler_angles;
				// All rotating entries share this single smoothing value.
				m_prev_rotation_y = rot;
			}
		}
	}
}
