// Stand-in for UnityEngine's legacy particles (ParticleEmitter, ParticleRenderer, Particle,
// WorldParticleCollider) and ParticleSystem. A ParticleEmitter keeps its particles: Emit adds them at the emitter, and while
// emit is on it adds minEmission..maxEmission a second; they move by their velocity and die when
// their energy runs out, on the game clock (see README, stubs/UnityEngine).
using System.Collections.Generic;

namespace UnityEngine
{
	public partial struct Particle
	{
		public Vector3 position;
		public Vector3 velocity;
		public float energy;
		public float size;
	}

	public partial class ParticleEmitter : Component
	{
		bool m_emit = true;
		public float minSize = 0.1f, maxSize = 0.1f;
		public float minEnergy = 3f, maxEnergy = 3f;
		public float minEmission = 50f, maxEmission = 50f;
		public Vector3 localVelocity;
		readonly List<Particle> m_particles = new List<Particle>();
		float m_last_time = -1f;
		float m_emit_debt;

		public bool emit
		{
			get { return m_emit; }
			set { Step(); m_emit = value; }
		}

		public Particle[] particles
		{
			get { Step(); return m_particles.ToArray(); }
			set
			{
				Step();
				m_particles.Clear();
				foreach (Particle p in value)
					if (p.energy > 0f)
						m_particles.Add(p);
			}
		}

		public void Emit() { Step(); Add((int)System.Math.Round(Random.Range(minEmission, maxEmission))); }
		public void Emit(int count) { Step(); Add(count); }
		public void ClearParticles() { Step(); m_particles.Clear(); }
		public void Simulate(float deltaTime) { Step(); Advance(deltaTime); }

		void Add(int count)
		{
			Vector3 vel = transform.rotation * localVelocity;
			for (int i = 0; i < count; i++)
			{
				m_particles.Add(new Particle { position = transform.position, velocity = vel, energy = Random.Range(minEnergy, maxEnergy), size = Random.Range(minSize, maxSize) });
			}
		}

		// Brings the particles up to the clock: the time since the last look (one frame at the first
		// look) is simulated at once.
		void Step()
		{
			float now = Time.time;
			float dt = m_last_time < 0f || now < m_last_time ? Time.deltaTime : now - m_last_time;
			m_last_time = now;
			if (dt > 0f)
				Advance(dt);
		}

		void Advance(float dt)
		{
			for (int i = m_particles.Count - 1; i >= 0; i--)
			{
				Particle p = m_particles[i];
				p.energy -= dt;
				p.position += p.velocity * dt;
				if (p.energy <= 0f)
					m_particles.RemoveAt(i);
				else
					m_particles[i] = p;
			}
			// Only what was emitted within a particle's lifetime is still alive.
			if (m_emit && gameObject.activeInHierarchy)
			{
				m_emit_debt += Random.Range(minEmission, maxEmission) * Mathf.Min(dt, maxEnergy);
				int n = (int)m_emit_debt;
				m_emit_debt -= n;
				Add(n);
			}
		}
	}

	// Its emitter's particles collide with the colliders of its mask: the physics step (Physics.Step)
	// sends the collision messages.
	public sealed partial class WorldParticleCollider : Component
	{
		internal static readonly List<WorldParticleCollider> s_all = new List<WorldParticleCollider>();
		public bool sendCollisionMessage;
		public LayerMask collidesWith = -1;

		public WorldParticleCollider() { s_all.Add(this); }
	}

	public sealed partial class ParticleRenderer : Renderer
	{
		public float lengthScale = 2f;
	}

	public sealed partial class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public float startLifetime = 5f;

		public void Emit(int count) { }
		public void Clear() { }
	}
}
