/*
 * Bends objects away from blasts. AddWindZone takes a free zone slot, finds colliders in a fixed
 * layer mask within the radius, and binds each one to a pooled ObjectWindZoneData that can hold up
 * to five zones. Every frame, Update calls UpdateWindZone on each bound object. That call sums
 * horizontal pushes shaped by falloff and the explosion curve, and may mark the tree destroyed and
 * swap in its destroyed material. Update then sends the smoothed direction and the damage to the
 * renderer through a MaterialPropertyBlock. Objects whose zones have all been removed are released
 * on the next Update and get their material restored. Awake must set s_instance before any
 * ObjectWindZoneData method runs.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

/// <summary>
/// Pairs a tree material with its destroyed version. Pairs are matched by reference against an
/// object's original shared material.
/// </summary>
[Serializable]
public class WindZoneMaterialData
{
	public Material normal_material;

	public Material destroyed_material;
}

[Serializable]
public class WindZoneData
{
	/// <summary>
	/// The value -1 marks a free pool slot. Any other value is the id that RemoveWindZone matches.
	/// </summary>
	public int m_sender = -1;

	public Vector3 m_windzone_pos = Vector3.zero;

	public float m_windzone_radius;

	/// <summary>
	/// Set to zero by AddWindZone. It scales the push in both the timed branch and the constant
	/// branch of UpdateWindZone.
	/// </summary>
	public float m_windzone_intensity;

	/// <summary>
	/// Zero selects a constant push at full intensity. Any other value plays the explosion curve
	/// over that many seconds.
	/// </summary>
	public float m_wind_zone_attack_time;
}

[Serializable]
public class ObjectWindZoneData
{
	public Transform m_transform;

	public Renderer m_renderer;

	/// <summary>
	/// The material the renderer had when the object was claimed. It is used to find the destroyed
	/// pair and to restore the renderer on release.
	/// </summary>
	public Material m_shared_material;

	/// <summary>
	/// The smoothed push sent to the shader, with magnitude at most 20.
	/// </summary>
	public Vector3 m_windzone_dir;

	public WindZoneData[] m_zones_data;

	public float m_particle_timer;

	/// <summary>
	/// A per-slot countdown parallel to m_zones_data. The curve input is derived from it.
	/// </summary>
	public float[] m_zone_anim_timer;

	public float[] m_zone_anim_speed;

	public bool m_destroyed;

	/// <summary>
	/// Ranges from 0 to 0.7 and is sent to the shader's cutoff parameter.
	/// </summary>
	public float m_tree_damage;

	public ObjectWindZoneData()
	{
		m_windzone_dir = Vector3.zero;
		m_zones_data = new WindZoneData[5];
		m_zone_anim_timer = new float[5];
		m_zone_anim_speed = new float[5];
	}

	public virtual void ClearWindZones()
	{
		for (int i = 0; i < m_zones_data.Length; i++)
		{
			m_zones_data[i] = null;
		}
	}

	/// <summary>
	/// True only when all five slots are null. This includes an object that never had a zone.
	/// </summary>
	public virtual bool IsFree()
	{
		int i;
		for (i = 0; i < m_zones_data.Length && RuntimeServices.EqualityOperator(m_zones_data[i], null); i++)
		{
		}
		return i == m_zones_data.Length;
	}

	/// <summary>
	/// Stores the zone in the first empty slot. When all five slots are taken, nothing is stored
	/// and no state changes.
	/// </summary>
	public virtual void AddWindZone(WindZoneData _zone_data)
	{
		for (int i = 0; i < m_zones_data.Length; i++)
		{
			if (RuntimeServices.EqualityOperator(m_zones_data[i], null))
			{
				m_zones_data[i] = _zone_data;
				if (_zone_data.m_wind_zone_attack_time != 0)
				{
					// Farther objects start later, because distance/330 is added to the countdown.
					// For example, a 1 s attack at 66 units gives 1.2, and the curve input stays
					// clamped at 0 until the timer falls below 1.
					m_zone_anim_timer[i] = _zone_data.m_wind_zone_attack_time + Vector3.Distance(_zone_data.m_windzone_pos, m_transform.position) / 330f;
					// Each object gets its own rate between 0.8 and 1.2. This rate drives both the
					// countdown and the damage growth.
					m_zone_anim_speed[i] = UnityEngine.Random.Range(0.8f, 1.2f);
				}
				// Resets the burst cooldown, so a new zone can fire a burst at once.
				m_particle_timer = 0f;
				if (WindZonesManager.s_instance.use_texture_cutoff)
				{
					if (!m_destroyed)
					{
						// An object already showing a destroyed material stays destroyed and
						// starts at the full damage of 0.7.
						m_destroyed = WindZonesManager.s_instance.IsDestroyedMaterial(m_renderer.sharedMaterial);
					}
					m_tree_damage = ((!m_destroyed) ? 0f : 0.7f);
				}
				else
				{
					m_destroyed = false;
					m_tree_damage = 0f;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Clears only the first slot holding this same reference.
	/// </summary>
	public virtual void RemoveWindZone(WindZoneData _zone_data)
	{
		for (int i = 0; i < m_zones_data.Length; i++)
		{
			if (RuntimeServices.EqualityOperator(m_zones_data[i], _zone_data))
			{
				m_zones_data[i] = null;
				break;
			}
		}
	}

	public virtual void UpdateWindZone()
	{
		// Distances are measured from the renderer's bounds center, not from the transform.
		Vector3 center = m_renderer.bounds.center;
		Vector3 zero = Vector3.zero;
		bool broken = false;
		for (int i = 0; i < m_zones_data.Length; i++)
		{
			if (m_zones_data[i] == null)
			{
				continue;
			}
			WindZoneData windZoneData = m_zones_data[i];
			Vector3 vector = center - windZoneData.m_windzone_pos;
			// Zeroing y keeps the push horizontal and measures falloff on the ground plane.
			vector.y = 0f;
			Vector3 normalized = vector.normalized;
			// Falloff is 1 at the zone center and 0 at or beyond the radius. For example, radius
			// 10 at 5 units gives 0.5.
			float falloff = 1f - Mathf.Clamp01(vector.magnitude / windZoneData.m_windzone_radius);
			float strength = 0f;
			if (windZoneData.m_wind_zone_attack_time != 0)
			{
				// Once the timer reaches 0, strength stays 0. The zone then adds nothing until it
				// is removed.
				if (!(m_zone_anim_timer[i] <= 0f))
				{
					float time = Mathf.Clamp01(1f - m_zone_anim_timer[i] / windZoneData.m_wind_zone_attack_time);
					strength = WindZonesManager.s_instance.EvaluateExplosionCurve(time);
					m_zone_anim_timer[i] = m_zone_anim_timer[i] - m_zone_anim_speed[i] * Time.deltaTime;
					// A tree breaks once the curve passes 0.5 inside three quarters of the radius.
					// The break fires the particle burst even without cutoff.
					if (!m_destroyed && !(strength <= 0.5f) && !(falloff <= 0.25f))
					{
						broken = true;
						m_destroyed = WindZonesManager.s_instance.use_texture_cutoff;
					}
					if (m_destroyed)
					{
						// Damage grows by 3*speed*dt/attack, capped at 0.7. With a 1 s attack at
						// speed 1, it goes from 0 to the cap in about 0.23 s.
						m_tree_damage = Mathf.Clamp(m_tree_damage + 3f * (m_zone_anim_speed[i] * Time.deltaTime) / windZoneData.m_wind_zone_attack_time, 0f, 0.7f);
						for (int j = 0; j < WindZonesManager.s_instance.materials_list.Length; j++)
						{
							if (WindZonesManager.s_instance.materials_list[j].normal_material == m_shared_material)
							{
								m_renderer.sharedMaterial = WindZonesManager.s_instance.materials_list[j].destroyed_material;
								break;
							}
						}
					}
					strength *= windZoneData.m_windzone_intensity;
				}
			}
			else
			{
				// Constant zones push at their intensity, scaled only by falloff.
				strength = windZoneData.m_windzone_intensity;
			}
			normalized *= falloff * strength;
			zero += normalized;
		}
		// The sum is capped at 20 and then eased in at a rate of dt*10, which at 60 fps moves
		// about a sixth of the way each frame.
		zero = Vector3.ClampMagnitude(zero, 20f);
		m_windzone_dir = Vector3.Lerp(m_windzone_dir, zero, Time.deltaTime * 10f);
		// The burst fires only on a frame where the tree broke and the cooldown is over. It
		// appears at the mesh center, faces the wind, and starts a 2 s cooldown. If the decal or
		// its explosion is missing, no cooldown starts.
		if (m_particle_timer == 0f && DecalSet.s_instance && broken)
		{
			DecalInfo decalInfo = DecalSet.s_instance.GetDecalInfo(17, eDecalType.DECAL_NORMAL);
			if (decalInfo != null && decalInfo.hit_explosion)
			{
				decalInfo.hit_explosion.OnExplosion(center, Quaternion.LookRotation(m_windzone_dir.normalized));
				m_particle_timer = 2f;
			}
		}
		if (m_particle_timer != 0f)
		{
			// The cooldown stops at exactly 0 because the check above compares against 0.
			m_particle_timer = Mathf.Max(0f, m_particle_timer - Time.deltaTime);
		}
	}
}

[Serializable]
public class WindZonesManager : MonoBehaviour
{
	[NonSerialized]
	public static WindZonesManager s_instance;

	/// <summary>
	/// While this is false, Update enables the wind keyword on each bound renderer's material.
	/// </summary>
	[NonSerialized]
	public static bool s_full_wind_enabled;

	public AnimationCurve tree_explosion_curve;

	public bool use_texture_cutoff;

	/// <summary>
	/// The shader float that receives m_tree_damage when use_texture_cutoff is on.
	/// </summary>
	public string texture_cutoff_param;

	public WindZoneMaterialData[] materials_list;

	private MaterialPropertyBlock m_material_property_block;

	/// <summary>
	/// Fixed pools of 20 zones and 20 objects. Nothing grows past them.
	/// </summary>
	private WindZoneData[] m_wind_zone_data;

	private ObjectWindZoneData[] m_object_wind_zone_data;

	public WindZonesManager()
	{
		m_wind_zone_data = new WindZoneData[20];
		m_object_wind_zone_data = new ObjectWindZoneData[20];
	}

	public static void ClearStaticData()
	{
		s_instance = null;
	}

	/// <summary>
	/// Fills both pools so every slot is non-null, which the loops in this class rely on.
	/// </summary>
	public virtual void Awake()
	{
		s_instance = this;
		for (int i = 0; i < m_wind_zone_data.Length; i++)
		{
			m_wind_zone_data[i] = new WindZoneData();
		}
		for (int j = 0; j < m_object_wind_zone_data.Length; j++)
		{
			m_object_wind_zone_data[j] = new ObjectWindZoneData();
			m_object_wind_zone_data[j].ClearWindZones();
		}
	}

	public virtual void Update()
	{
		if (m_material_property_block == null)
		{
			m_material_property_block = new MaterialPropertyBlock();
		}
		for (int i = 0; i < m_object_wind_zone_data.Length; i++)
		{
			ObjectWindZoneData objectWindZoneData = m_object_wind_zone_data[i];
			// Releases an object whose zones have all been removed: it is unbound and its property
			// block is cleared.
			if (objectWindZoneData.m_transform && objectWindZoneData.IsFree())
			{
				objectWindZoneData.m_transform = null;
				objectWindZoneData.m_renderer.SetPropertyBlock(null);
				bool destroyed_material_set = false;
				// A destroyed tree keeps its destroyed look after release. Otherwise the original
				// material comes back.
				if (use_texture_cutoff && objectWindZoneData.m_destroyed)
				{
					for (int j = 0; j < materials_list.Length; j++)
					{
						if (materials_list[j].normal_material == objectWindZoneData.m_shared_material)
						{
							objectWindZoneData.m_renderer.sharedMaterial = materials_list[j].destroyed_material;
							destroyed_material_set = true;
							break;
						}
					}
				}
				if (!destroyed_material_set)
				{
					objectWindZoneData.m_renderer.sharedMaterial = objectWindZoneData.m_shared_material;
				}
			}
			if (!objectWindZoneData.m_transform)
			{
				continue;
			}
			// Captured before the update, because UpdateWindZone may swap the shared material.
			Material material = objectWindZoneData.m_renderer.sharedMaterial;
			objectWindZoneData.UpdateWindZone();
			// A per-object copy replaced during the update is released here.
			if (material && material != objectWindZoneData.m_renderer.sharedMaterial && material != objectWindZoneData.m_shared_material && !IsDestroyedMaterial(material))
			{
				Destroy(material);
			}
			if (!s_full_wind_enabled)
			{
				// Reading Renderer.material instantiates a per-object copy on first access, and
				// that copy becomes sharedMaterial. This is the copy the release check above looks
				// for.
				objectWindZoneData.m_renderer.material.EnableKeyword("LANVORA_WINDZONE");
			}
			Vector3 windzone_dir = objectWindZoneData.m_windzone_dir;
			// The single block is cleared for each object, so one object's values never carry over
			// to the next.
			m_material_property_block.Clear();
			m_material_property_block.AddVector("_LanvoraWindZoneDir", new Vector4(windzone_dir.x, windzone_dir.y, windzone_dir.z, 1f));
			if (use_texture_cutoff)
			{
				m_material_property_block.AddFloat(texture_cutoff_param, objectWindZoneData.m_tree_damage);
			}
			objectWindZoneData.m_renderer.SetPropertyBlock(m_material_property_block);
		}
	}

	/// <summary>
	/// Detaches only the first zone with this sender from every object, then frees its slot for
	/// reuse.
	/// </summary>
	public virtual void RemoveWindZone(int _sender)
	{
		for (int i = 0; i < m_wind_zone_data.Length; i++)
		{
			if (m_wind_zone_data[i].m_sender == _sender)
			{
				for (int j = 0; j < m_object_wind_zone_data.Length; j++)
				{
					m_object_wind_zone_data[j].RemoveWindZone(m_wind_zone_data[i]);
				}
				m_wind_zone_data[i].m_sender = -1;
				break;
			}
		}
	}

	/// <summary>
	/// Uses only the first free slot. Returns null when no slot is free or no object took the zone;
	/// in the second case the claimed slot is handed back.
	/// </summary>
	public virtual WindZoneData AddWindZone(int _sender, Vector3 _pos, float _max_radius, float _wind_zone_attack_time)
	{
		WindZoneData windZoneData = null;
		bool added = false;
		for (int i = 0; i < m_wind_zone_data.Length; i++)
		{
			windZoneData = m_wind_zone_data[i];
			if (windZoneData.m_sender == -1)
			{
				// The fixed layer mask limits which colliders can be bent.
				Collider[] colliders = Physics.OverlapSphere(_pos, _max_radius, 131072);
				if (colliders.Length != 0)
				{
					windZoneData.m_sender = _sender;
					windZoneData.m_windzone_pos = _pos;
					windZoneData.m_windzone_radius = _max_radius;
					// Intensity starts at zero, so the zone pushes nothing until
					// m_windzone_intensity on the returned object is raised.
					windZoneData.m_windzone_intensity = 0f;
					windZoneData.m_wind_zone_attack_time = _wind_zone_attack_time;
				}
				for (int j = 0; j < colliders.Length; j++)
				{
					ObjectWindZoneData objectWindZoneData = null;
					for (int k = 0; k < m_object_wind_zone_data.Length; k++)
					{
						// If the object is already bound, its record is reused, so one object can
						// stack zones.
						if (m_object_wind_zone_data[k].m_transform == colliders[j].transform)
						{
							objectWindZoneData = m_object_wind_zone_data[k];
							break;
						}
					}
					if (objectWindZoneData == null)
					{
						for (int l = 0; l < m_object_wind_zone_data.Length; l++)
						{
							// A slot counts as free when it was never bound, or when all its zones
							// are gone but Update has not yet released it.
							if (!m_object_wind_zone_data[l].m_transform || m_object_wind_zone_data[l].IsFree())
							{
								objectWindZoneData = m_object_wind_zone_data[l];
								objectWindZoneData.m_transform = colliders[j].transform;
								objectWindZoneData.m_renderer = colliders[j].renderer;
								objectWindZoneData.m_shared_material = objectWindZoneData.m_renderer.sharedMaterial;
								// Damage and the particle cooldown are reset in
								// ObjectWindZoneData.AddWindZone.
								objectWindZoneData.m_destroyed = false;
								break;
							}
						}
					}
					if (objectWindZoneData != null)
					{
						// This is set even when the object's five slots were already full.
						added = true;
						objectWindZoneData.AddWindZone(windZoneData);
					}
				}
				break;
			}
		}
		if (!added)
		{
			if (windZoneData != null && windZoneData.m_sender == _sender)
			{
				windZoneData.m_sender = -1;
			}
			windZoneData = null;
		}
		return windZoneData;
	}

	/// <summary>
	/// Returns 0 when no curve is assigned.
	/// </summary>
	public virtual float EvaluateExplosionCurve(float _time)
	{
		float result = 0f;
		if (tree_explosion_curve != null)
		{
			result = tree_explosion_curve.Evaluate(_time);
		}
		return result;
	}

	/// <summary>
	/// A linear search that compares references.
	/// </summary>
	public virtual bool IsDestroyedMaterial(Material _shared_material)
	{
		for (int i = 0; i < materials_list.Length; i++)
		{
			if (materials_list[i].destroyed_material == _shared_material)
			{
				return true;
			}
		}
		return false;
	}

	public virtual void Main()
	{
	}
}
