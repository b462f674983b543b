/*
 * Publishes this object's position and wind intensity as global shader values every frame, in edit
 * mode too.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class WindZoneMy : MonoBehaviour
{
	public float radius = 10f;

	public float intensity = 1f;

	public Material material;

	private Transform m_transform;

	public virtual void Start()
	{
		m_transform = transform;
	}

	public virtual void Update()
	{
		// The w component carries 1/radius, for example 0.1 for a radius of 10.
		Shader.SetGlobalVector("_LanvoraWindZonePosGlobal", new Vector4(m_transform.position.x, m_transform.position.y, m_transform.position.z, 1f / radius));
		Shader.SetGlobalFloat("_LanvoraWindZoneIntensityGlobal", intensity);
	}

	public virtual void Main()
	{
	}
}
