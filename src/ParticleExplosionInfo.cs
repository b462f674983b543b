/*
 * Holds inspector settings for one particle effect of an explosion. GetEnergy reports its lifetime
 * from the legacy emitter's maxEnergy if one is set, else from the Shuriken system's
 * startLifetime, else 0.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ParticleExplosionInfo
{
    public GameObject   particle_go;
    public ParticleEmitter    particle_emitter;
    public ParticleSystem particle_shuriken;
    public Transform  particle_transform;
    public float        particle_delay = 0.0f;
    public float        particle_offset_y = 0.0f;

    public virtual float GetEnergy() {
        if(particle_emitter)
            return particle_emitter.maxEnergy;

        if(particle_shuriken)
            return particle_shuriken.startLifetime;

        return 0;
    }
}
