/*
 * Pre-warms the legacy emitter at start by simulating simulation_time one-second steps, with
 * emission forced on during the steps and the prior emit flag restored afterwards.
 */
using System;
using UnityEngine;

[Serializable]
public class particle_simulate : MonoBehaviour
{
	public int simulation_time;

	private ParticleEmitter m_emitter;

	public particle_simulate()
	{
		simulation_time = 1;
	}

	public virtual void Start()
	{
		m_emitter = particleEmitter;
		bool emit = m_emitter.emit;
		if (!emit)
		{
			m_emitter.emit = true;
		}
		if (simulation_time != 0 && m_emitter)
		{
			for (int i = 0; i < simulation_time; i++)
			{
				m_emitter.Simulate(1f);
			}
		}
		if (!emit)
		{
			m_emitter.emit = false;
		}
	}
}
