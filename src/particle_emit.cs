/*
 * Starts and stops emission on either a legacy ParticleEmitter or a Shuriken ParticleSystem, and
 * uses the legacy emitter when both are present. Triggers are enable, disable, OnDestroyMy, or
 * direct calls to OnStartEmit and OnStopEmit. A timed burst runs as the OnEmitParticle coroutine:
 * it activates the optional camera object, emits for emit_time, waits two seconds, then
 * deactivates both. m_emitted is true for the whole burst, and OnStopEmit does nothing while it is
 * set. SmoothStop fades the legacy emission rate to zero over on_destroy_stop_timer.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class particle_emit : MonoBehaviour
{
	public GameObject particle_camera;

	public ParticleEmitter particle_emitter;

	public ParticleSystem shuriken_particle;

	public float emit_time;

	public bool on_enable;

	public bool on_destroy;

	public bool on_destroy_stop;

	public float on_destroy_stop_timer;

	public bool on_disable_stop;

	private bool m_emitted;

	private ParticleSystem m_shuriken_particle_system;

	public particle_emit()
	{
		// With this default of one second, OnStartEmit runs a timed burst unless emit_time is set
		// to zero or below.
		emit_time = 1f;
	}

	public virtual void Awake()
	{
		// Only empty fields are filled from components, so assignments made in the inspector take
		// priority.
		if (!particle_emitter)
		{
			particle_emitter = GetComponent(typeof(ParticleEmitter)) as ParticleEmitter;
		}
		if (!shuriken_particle)
		{
			shuriken_particle = GetComponent(typeof(ParticleSystem)) as ParticleSystem;
		}
	}

	public virtual void OnEnable()
	{
		if (on_enable)
		{
			OnStartEmit();
		}
	}

	public virtual void OnDisable()
	{
		if (on_disable_stop)
		{
			OnStopEmit();
		}
	}

	public virtual IEnumerator OnEmitParticle()
	{
		m_emitted = true;
		if (particle_camera)
		{
			particle_camera.SetActive(true);
		}
		if (particle_emitter)
		{
			// Clearing first stops particles left over from an earlier burst from showing.
			particle_emitter.ClearParticles();
			particle_emitter.gameObject.SetActive(true);
			particle_emitter.emit = true;
			yield return new WaitForSeconds(emit_time);
			particle_emitter.emit = false;
			// The two-second wait lets live particles play out before the object is deactivated.
			yield return new WaitForSeconds(2f);
			particle_emitter.gameObject.SetActive(false);
		}
		else if (shuriken_particle)
		{
			shuriken_particle.Clear();
			shuriken_particle.gameObject.SetActive(true);
			shuriken_particle.enableEmission = true;
			yield return new WaitForSeconds(emit_time);
			shuriken_particle.enableEmission = false;
			yield return new WaitForSeconds(2f);
			shuriken_particle.gameObject.SetActive(false);
		}
		// The camera object stays active for the whole burst, including the trailing wait.
		if (particle_camera)
		{
			particle_camera.SetActive(false);
		}
		m_emitted = false;
	}

	public virtual void OnDestroyMy()
	{
		OnStopEmit();
	}

	public virtual void OnStartEmit()
	{
		// When emit_time is zero or below, emission is switched on with no end and no coroutine,
		// so m_emitted stays false.
		if (emit_time > 0f)
		{
			StartCoroutine(OnEmitParticle());
		}
		else if (particle_emitter)
		{
			particle_emitter.ClearParticles();
			particle_emitter.emit = true;
		}
		else if (shuriken_particle)
		{
			shuriken_particle.Clear();
			shuriken_particle.enableEmission = true;
		}
	}

	public virtual void OnStopEmit()
	{
		// Stop requests are ignored while a timed burst is running.
		if (!m_emitted)
		{
			// on_destroy plays a full burst instead of stopping, and it wins when on_destroy_stop
			// is also set.
			if (on_destroy)
			{
				StartCoroutine(OnEmitParticle());
			}
			else if (on_destroy_stop)
			{
				if (on_destroy_stop_timer != 0f)
				{
					StartCoroutine(SmoothStop());
				}
				else if (particle_emitter)
				{
					particle_emitter.emit = false;
				}
				else if (shuriken_particle)
				{
					shuriken_particle.enableEmission = false;
				}
			}
		}
	}

	public virtual IEnumerator SmoothStop()
	{
		if (particle_emitter)
		{
			float emit_stop_timer = on_destroy_stop_timer;
			float start_emission = particle_emitter.maxEmission;
			float start_min_emission = particle_emitter.minEmission;
			while (emit_stop_timer > 0f)
			{
				// The rate scales with the remaining time. With a 2 s timer and a max of 100,
				// after 0.5 s both limits become Lerp(0, 100, 1.5/2) = 75.
				particle_emitter.minEmission = Mathf.Lerp(0f, start_emission, emit_stop_timer / on_destroy_stop_timer);
				particle_emitter.maxEmission = particle_emitter.minEmission;
				emit_stop_timer -= Time.deltaTime;
				yield return null;
			}
			particle_emitter.emit = false;
			// The starting rates are restored after emission is off, so a later start uses the
			// original values.
			particle_emitter.minEmission = start_min_emission;
			particle_emitter.maxEmission = start_emission;
		}
		else if (shuriken_particle)
		{
			// The Shuriken path has no fade and stops immediately.
			shuriken_particle.enableEmission = false;
		}
	}
}
