/*
 * Plays a configurable explosion at a point: up to four particle effects with per-slot delays and
 * vertical offsets, two sounds, an optional pooled flash light and an optional wind zone. Awake
 * copies the inspector particle fields into four info slots, hides the templates and builds a pool
 * of ten lights. Each OnExplosion overload then starts separate coroutines for particles, sound
 * and wind, which run side by side. Particles follow one of three modes: cloned per explosion,
 * shared objects moved into place that switch themselves off after a countdown, or emission turned
 * on for objects left where they are. A static cache lets CreatePrefabInstance hand out one live
 * clone per inactive template.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class explosion : MonoBehaviour
{
	#region VARIABLES

	public GameObject particle_1;
	public float particle_delay_1;
	public float particle_offset_y_1;
	public GameObject particle_2;
	public float particle_delay_2;
	public float particle_offset_y_2;
	public GameObject particle_3;
	public float particle_delay_3;
	public float particle_offset_y_3;
	public GameObject particle_4;
	public float particle_delay_4;
	public float particle_offset_y_4;
	public bool particle_instanced = true;
	public bool particle_set_pos;
	public AudioSource sound_1;
	public float sound_delay_1;
	public float randomize_pitch_1;
	public AudioSource sound_2;
	public float sound_delay_2;
	public float randomize_pitch_2;
	public GameObject[] disable_particles;
	public float wind_zone_radius;
	public float wind_zone_intensity;
	public float wind_zone_attack_time = 1;
	public float wind_zone_decay_time = 2;
	public bool wind_zone_use_explosion_curve;
	public Light explosion_light;
	public float explosion_light_offset_y;
	/// <summary>
	/// Highest GetEnergy among the four slots plus one, computed only in particle_set_pos mode; it
	/// is the length of the self-deactivation countdown.
	/// </summary>
	private float m_max_energy;
	/// <summary>
	/// Zero means no countdown is running; while SelfDeactivateCR counts down, ExplosionParticle
	/// resets it to m_max_energy, which extends the countdown instead of starting a second one.
	/// </summary>
	private float m_deactivate_time;
	/// <summary>
	/// Awake fills all four slots; a slot whose particle field is unset holds an empty info whose
	/// particle_go is null, and every loop skips it.
	/// </summary>
	private ParticleExplosionInfo[] m_particle_info_list = new ParticleExplosionInfo[4];

	#endregion

	#region STATIC_VARIABLES

	private const int MAX_EXPLOSION_INSTANCES = 100;

	/// <summary>
	/// Index i in this list and in s_explosion_prefab_list form a pair: the clone and the template
	/// it came from; s_explosion_instances_cnt counts the filled pairs.
	/// </summary>
	static public explosion[] s_explosion_instance_list = new explosion [MAX_EXPLOSION_INSTANCES];
	static public int s_explosion_instances_cnt;
	static public explosion[] s_explosion_prefab_list = new explosion [MAX_EXPLOSION_INSTANCES];
	/// <summary>
	/// Slot 0 holds the inspector light and the other nine are clones, so up to ten flashes can
	/// overlap before a light is reused.
	/// </summary>
	private Light[] m_explosion_light_instances = new Light [10];
	private int m_explosion_light_ix;
	private Light m_explosion_light_current;
	
	static public int s_i;
	/// <summary>
	/// Shared by every explosion so each wind zone gets its own id for the later RemoveWindZone
	/// call.
	/// </summary>
	static public int s_wind_zone_id;
	
	/// <summary>
	/// Empties the template-to-clone cache, so the next CreatePrefabInstance call for any template
	/// makes a fresh clone.
	/// </summary>
	static public void ClearStaticData (){
		for( int i=0 ; i<MAX_EXPLOSION_INSTANCES ; i++ ){
			s_explosion_instance_list[i] = null;
			s_explosion_prefab_list[i] = null;
		}
		s_explosion_instances_cnt = 0;
	}

	#endregion
	
	public virtual void Awake(){
		ParticleExplosionInfo new_particle_info = new ParticleExplosionInfo();
		if( particle_1 ){
			new_particle_info.particle_go = particle_1;
			new_particle_info.particle_transform = particle_1.transform;
			new_particle_info.particle_emitter = particle_1.particleEmitter;
			new_particle_info.particle_shuriken = particle_1.particleSystem;
			new_particle_info.particle_delay = particle_delay_1;
			new_particle_info.particle_offset_y = particle_offset_y_1;
		}
		m_particle_info_list[0] = new_particle_info;
		new_particle_info = new ParticleExplosionInfo();
		if( particle_2 ){
			new_particle_info.particle_go = particle_2;
			new_particle_info.particle_transform = particle_2.transform;
			new_particle_info.particle_emitter = particle_2.particleEmitter;
			new_particle_info.particle_shuriken = particle_2.particleSystem;
			new_particle_info.particle_delay = particle_delay_2;
			new_particle_info.particle_offset_y = particle_offset_y_2;
		}
		m_particle_info_list[1] = new_particle_info;
		new_particle_info = new ParticleExplosionInfo();
		if( particle_3 ){
			new_particle_info.particle_go = particle_3;
			new_particle_info.particle_transform = particle_3.transform;
			new_particle_info.particle_emitter = particle_3.particleEmitter;
			new_particle_info.particle_shuriken = particle_3.particleSystem;
			new_particle_info.particle_delay = particle_delay_3;
			new_particle_info.particle_offset_y = particle_offset_y_3;
		}
		m_particle_info_list[2] = new_particle_info;
		new_particle_info = new ParticleExplosionInfo();
		if( particle_4 ){
			new_particle_info.particle_go = particle_4;
			new_particle_info.particle_transform = particle_4.transform;
			new_particle_info.particle_emitter = particle_4.particleEmitter;
			new_particle_info.particle_shuriken = particle_4.particleSystem;
			new_particle_info.particle_delay = particle_delay_4;
			new_particle_info.particle_offset_y = particle_offset_y_4;
		}
		m_particle_info_list[3] = new_particle_info;
		
		int i = new int ();
		// Instanced slots act only as templates and set-position slots are shown only during an
		// explosion, so both start hidden.
		if( particle_instanced || particle_set_pos ){
			for( i=0 ; i<m_particle_info_list.Length ; i++ ){
				if( m_particle_info_list[i].particle_go ){
					m_particle_info_list[i].particle_go.SetActive (false);
				}
			}
		}
		
		if( disable_particles.Length != 0 ){
			for( i=0 ; i<disable_particles.Length ; i++ ){
				if( disable_particles[i] ){
					disable_particles[i].active = false;
				}
			}
		}
		
		// Example: if GetEnergy reports 2 and 3.5 for the two set slots and 0 for the empty ones,
		// m_max_energy becomes 4.5 seconds of countdown.
		if( particle_set_pos ){
			for( i=0 ; i<m_particle_info_list.Length ; i++ ){
				if( m_particle_info_list[i].GetEnergy() > m_max_energy ){
					m_max_energy = m_particle_info_list[i].GetEnergy();
				}
			}
			m_max_energy += 1;
		}

		// The light pool is parented to this object; every light starts hidden and is shown by
		// ExplosionParticle.
		if (explosion_light) {
			explosion_light.gameObject.SetActive (false);
			m_explosion_light_instances [0] = explosion_light;
			for (i=1; i<m_explosion_light_instances.Length; i++) {
				m_explosion_light_instances[i] = (Light) Instantiate (explosion_light, Vector3.zero, Quaternion.identity);
				m_explosion_light_instances[i].gameObject.SetActive (false);
				m_explosion_light_instances[i].transform.parent = transform;
			}
		}
		
		// ExplosionWindZone divides by these times, so each is held to at least 0.1 seconds; an
		// inspector value of 0 becomes 0.1.
		wind_zone_attack_time = Mathf.Max( 0.1f, wind_zone_attack_time );
		wind_zone_decay_time = Mathf.Max( 0.1f, wind_zone_decay_time );
	}
	
	/// <summary>
	/// The overloads differ only in where the position, rotation and parent come from; a wind zone
	/// starts only when both radius and intensity are nonzero.
	/// </summary>
	public virtual void OnExplosion( Vector3 pos ){
		StartCoroutine( ExplosionParticle( pos, Quaternion.identity, false, null ) );
		StartCoroutine( ExplosionSound( pos ) );
		if( wind_zone_radius != 0 && wind_zone_intensity != 0 ){
			StartCoroutine( ExplosionWindZone( pos ) );
		}
	}

	/// <summary>
	/// Passing use_rot true; the rotation is applied only to the first slot and only in
	/// particle_set_pos mode.
	/// </summary>
	public virtual void OnExplosion( Vector3 pos, Quaternion rot ){
		StartCoroutine( ExplosionParticle( pos, rot, true, null ) );
		StartCoroutine( ExplosionSound( pos ) );
		if( wind_zone_radius != 0 && wind_zone_intensity != 0 ){
			StartCoroutine( ExplosionWindZone( pos ) );
		}
	}

	/// <summary>
	/// The position is read once here; in instanced mode the clones are parented to _attach_to so
	/// they follow it afterwards.
	/// </summary>
	public virtual void OnExplosion( Transform _attach_to ){
		StartCoroutine( ExplosionParticle( _attach_to.position, Quaternion.identity, false, _attach_to ) );
		StartCoroutine( ExplosionSound( _attach_to.position ) );
		if( wind_zone_radius != 0 && wind_zone_intensity != 0 ){
			StartCoroutine( ExplosionWindZone( _attach_to.position ) );
		}
	}
	
	public virtual void OnExplosionSelf(){
		StartCoroutine( ExplosionParticle( this.transform.position, Quaternion.identity, false, null ) );
		StartCoroutine( ExplosionSound( this.transform.position ) );
		if( wind_zone_radius != 0 && wind_zone_intensity != 0 ){
			StartCoroutine( ExplosionWindZone( transform.position ) );
		}
	}

	public virtual IEnumerator ExplosionParticle( Vector3 pos, Quaternion rot, bool use_rot, Transform _attach_to ){
		GameObject instance;
		ParticleExplosionInfo _particle_info_;
		int s_i;
		// Delays add up because each wait happens in turn: delays 0, 0.2 and 0.3 emit the slots at
		// 0, 0.2 and 0.5 seconds.
		for( s_i=0 ; s_i<m_particle_info_list.Length ; s_i++ ){
			_particle_info_ = m_particle_info_list[s_i];
			if( _particle_info_.particle_go ){
				if( _particle_info_.particle_delay != 0 ){
					yield return new WaitForSeconds( _particle_info_.particle_delay );
				}
				
				if( particle_instanced ){
					// A new clone per explosion at the offset position; the rot argument is not
					// used in this mode.
					instance = (GameObject) Instantiate( _particle_info_.particle_go, pos+new Vector3( 0, _particle_info_.particle_offset_y, 0 ), Quaternion.identity );
					instance.SetActive (true);
					if( instance.particleEmitter ){
						instance.particleEmitter.emit = true;
					}
					else if( instance.particleSystem ){
						instance.particleSystem.enableEmission = true;
					}
					
					if( _attach_to ){
						instance.transform.parent = _attach_to;
					}
				}
				else if( particle_set_pos ){
					// With no countdown running the shared object is switched on; otherwise it is
					// already on and only the countdown is lengthened.
					if( m_deactivate_time == 0 ){
						_particle_info_.particle_go.SetActive (true);
					}
					else{
						m_deactivate_time = m_max_energy;
					}
					_particle_info_.particle_transform.position = pos+new Vector3( 0, _particle_info_.particle_offset_y, 0 );
					if( use_rot && s_i == 0 ){
						_particle_info_.particle_transform.rotation = rot;
					}
					if( _particle_info_.particle_emitter ){
						_particle_info_.particle_emitter.Emit();
					}
					else if( _particle_info_.particle_shuriken ){
						// Burst size is the emission rate truncated, with at least one particle:
						// rate 0 emits 1 and rate 12.7 emits 12.
						_particle_info_.particle_shuriken.Emit( (int) Mathf.Max( 1, _particle_info_.particle_shuriken.emissionRate ) );
					}
				}
				else{
					// In place, the first slot fires a single burst while the other slots have
					// continuous emission switched on and left on.
					if( s_i == 0 ){
						if( _particle_info_.particle_emitter ){
							_particle_info_.particle_emitter.Emit();
						}
						else if( _particle_info_.particle_shuriken ){
							_particle_info_.particle_shuriken.Emit( (int) Mathf.Max( 1, _particle_info_.particle_shuriken.emissionRate ) );
						}
					}
					else{
						if( _particle_info_.particle_emitter ){
							_particle_info_.particle_emitter.emit = true;
						}
						else if( _particle_info_.particle_shuriken ){
							_particle_info_.particle_shuriken.enableEmission = true;
						}
					}
				}
				
				// The flash is tied to the first slot, so no light appears when particle_1 is
				// unset.
				if( s_i == 0 && explosion_light ){
					m_explosion_light_current = m_explosion_light_instances[m_explosion_light_ix];
					m_explosion_light_current.transform.position = pos + new Vector3( 0, explosion_light_offset_y, 0 );
					m_explosion_light_current.gameObject.SetActive (true);
					m_explosion_light_current.animation.Play();
					// Wraps after ten: an eleventh explosion within 5.1 seconds reuses slot 0
					// while it may still be lit.
					m_explosion_light_ix = (m_explosion_light_ix+1) % m_explosion_light_instances.Length;
					StartCoroutine( DeactivateLightCR( m_explosion_light_current ) );
				}
			}
		}
		
		// Runs after all slot delays, so the countdown starts only after the last particle has
		// been emitted.
		if( particle_set_pos ){
			if( m_deactivate_time == 0 ){
				StartCoroutine( SelfDeactivateCR() );
			}
			else{
				m_deactivate_time = m_max_energy;
			}
		}
	}
	
	public virtual IEnumerator DeactivateLightCR( Light _deactivate_light ){
		// Fixed 5.1 seconds, whatever the light's animation length.
		yield return new WaitForSeconds(5.1f);
		_deactivate_light.gameObject.SetActive (false);
	}

	public virtual IEnumerator SelfDeactivateCR(){
		m_deactivate_time = m_max_energy;
		// Because ExplosionParticle can reset m_deactivate_time during this loop, repeated
		// explosions keep the shared particles on until m_max_energy seconds after the last one.
		while( m_deactivate_time > 0.001f ){
			m_deactivate_time -= Time.deltaTime ;
			yield return null;
		}
		m_deactivate_time = 0;

		for( int i=0 ; i<m_particle_info_list.Length ; i++ ){
			if( m_particle_info_list[i].particle_go ){
				m_particle_info_list[i].particle_go.SetActive (false);
			}
		}
}

	/// <summary>
	/// The second sound's delay starts after the first sound has played; only sound_1 is moved to
	/// the explosion position.
	/// </summary>
	public virtual IEnumerator ExplosionSound( Vector3 _pos ){
		if( sound_1 ){
			if( sound_delay_1 != 0 ){
				yield return new WaitForSeconds( sound_delay_1 );
			}
			// Stop runs even when the listener is muted, so a muted explosion still cuts off a
			// previous play.
			sound_1.Stop ();
			if( AudioListener.volume != 0 ){
				if( randomize_pitch_1 != 0 ){
					// A randomize value of 0.1 gives a pitch between 0.9 and 1.1.
					sound_1.pitch = Random.Range( 1-randomize_pitch_1, 1+randomize_pitch_1 );
				}
				sound_1.transform.position = _pos;
				sound_1.Play();
			}
		}

		if( sound_2 ){
			if( sound_delay_2 != 0 ){
				yield return new WaitForSeconds( sound_delay_2 );
			}
			sound_2.Stop ();
			if( randomize_pitch_2 != 0 ){
				sound_2.pitch = Random.Range( 1-randomize_pitch_2, 1+randomize_pitch_2 );
			}
			if( AudioListener.volume != 0 ){
				sound_2.Play();
			}
		}
	}
	
	public virtual IEnumerator ExplosionWindZone( Vector3 _pos ){
		if( !WindZonesManager.s_instance ){
			print( "Missing WindZonesManager !!!" );
			yield break;
		}
		// The id is taken before AddWindZone, so a refused zone still uses up an id.
		int my_wind_zone_id = s_wind_zone_id;
		s_wind_zone_id++;
		Vector3 wind_zone_pos = new Vector3( _pos.x, _pos.y, _pos.z );
		float wind_timer = wind_zone_attack_time;
		WindZoneData my_wind_zone = WindZonesManager.s_instance.AddWindZone( my_wind_zone_id, wind_zone_pos, wind_zone_radius, wind_zone_use_explosion_curve == false ? 0 : wind_zone_attack_time );
		// When the manager returns no zone, nothing was added, so RemoveWindZone is skipped as
		// well.
		if( my_wind_zone == null ){
			yield break;
		}
		if( wind_zone_use_explosion_curve ){
			my_wind_zone.m_windzone_intensity = wind_zone_intensity;
			// Curve mode sets full intensity at once, gives the manager the attack time, and keeps
			// the zone for that time plus two seconds.
			yield return new WaitForSeconds( wind_zone_attack_time + 2 );
		}
		else{
			while( wind_timer > 0 ){
				// The fraction falls from 1 to 0, so intensity rises smoothly from 0 to full over
				// the attack time.
				my_wind_zone.m_windzone_intensity = Mathf.SmoothStep( wind_zone_intensity, 0, wind_timer/wind_zone_attack_time );
				wind_timer -= Time.deltaTime;
				yield return null;
			}

			wind_timer = wind_zone_decay_time;
			while( wind_timer > 0 ){
				// The fraction again falls from 1 to 0, so intensity eases from full back down to
				// 0 over the decay time.
				my_wind_zone.m_windzone_intensity = Mathf.SmoothStep( 0, wind_zone_intensity, wind_timer/wind_zone_decay_time );
				wind_timer -= Time.deltaTime;
				yield return null;
			}
		}
		WindZonesManager.s_instance.RemoveWindZone( my_wind_zone_id );
	}
	
	/// <summary>
	/// An inactive argument is treated as a template and mapped to its cached clone or a new one;
	/// an active argument is returned unchanged and null returns null.
	/// </summary>
	static public explosion CreatePrefabInstance( explosion _explosion_instance ){
		explosion result = _explosion_instance;
		if( _explosion_instance ){
			if( !_explosion_instance.gameObject.active ){
				for( int i=0 ; i<s_explosion_instances_cnt ; i++ ){
					if( s_explosion_prefab_list[i] == _explosion_instance && s_explosion_instance_list[i]){
						result = s_explosion_instance_list[i];
						return result;
					}
				}
				
				GameObject instance = (GameObject) Instantiate( _explosion_instance.gameObject );
				result = (explosion) instance.GetComponent("explosion");
				// After 100 cached pairs, clones are still made but no longer stored, so each
				// later call for a new template makes another clone.
				if( s_explosion_instances_cnt < MAX_EXPLOSION_INSTANCES ){
					s_explosion_instance_list[s_explosion_instances_cnt] = result;
					s_explosion_prefab_list[s_explosion_instances_cnt] = _explosion_instance;
					s_explosion_instances_cnt++;
				}
			}
		}
		return result;
	}
	
	public virtual void Main()
	{
	}
} // class
