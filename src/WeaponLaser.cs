/*
 * Each frame this laser casts forward from its transform, damages the first object it hits at
 * damage per second, and sizes its LineRenderer, its end marker and its texture tiling to the hit
 * distance. The beam length is laser_length, or the distance to the player plane when
 * stop_on_player_height is set. In the default mode one centre ray plus pairs of side rays spread
 * across laser_width are tried in order. DPT_DAMAGE and DPT_GRAPHICS replace the first ray with
 * DamageProjector.DamageProjectRaycast and take the distance in different ways. Start caches the
 * components that LateUpdate relies on.
 */
using UnityEngine; 

[System.Serializable]
public class WeaponLaser : MonoBehaviour 
{
	public
	float			laser_length = 150;
	
	public
	Transform		laser_end_transform;
	
	public
	explosion		explosion_hit;

	public
	float			damage = 1f;
	
	public
	ScaleMaterialUVType	scale_material_uv = ScaleMaterialUVType.SM_None;

	public
	float			laser_width = 1f;

	public
	int				raycast_count = 1;

	public
	LayerMask		collision_mask = (1 << 9) | (1 << 12);

	public
	DamageProjectionType	damage_projection = DamageProjectionType.DPT_NONE;

	public
	bool			stop_on_player_height = false;
	
	public
	Transform		direction_transform;

	private
	Transform		m_transform;

	private
	Material		m_material;

	private
	Vector2			m_orig_uv_scale = new Vector2(1, 1);
	
	private
	LineRenderer	m_line_renderer;
	
	private
	float			m_prev_distance_to_hit = 0;

	private
	float			m_ray_shift = 0;

	[System.NonSerialized]
	static
	DamageProjectorInfo s_damage_proj_info = new DamageProjectorInfo();

	[System.NonSerialized]
	static
	Ray				s_dp_ray = new Ray();

	public
	virtual
	void Start()
	{
		explosion_hit = explosion.CreatePrefabInstance(explosion_hit);
		
		m_line_renderer = (LineRenderer)GetComponent(typeof(LineRenderer));
		m_transform = gameObject.transform;
		
		// The line starts as two points in local space, running the full laser_length along z.
		m_line_renderer.SetVertexCount(2);
		m_line_renderer.SetPosition(0, new Vector3(0, 0, 0));
		m_line_renderer.SetPosition(1, new Vector3(0, 0, laser_length));
		
		if(scale_material_uv != ScaleMaterialUVType.SM_None)
		{
			// The original texture scale is stored so that later scaling is relative to it.
			m_material = renderer.material;
			m_orig_uv_scale = m_material.mainTextureScale;
		}

		if(raycast_count > 1)
			m_ray_shift = laser_width * 0.5f / (raycast_count - 1);

		if(DamageProjectionType.DPT_GRAPHICS == damage_projection)
			m_line_renderer.useWorldSpace = true;
	}
	
	public
	virtual
	void OnEnable()
	{
		m_prev_distance_to_hit = 0;
	}	
	
	public
	virtual
	void LateUpdate()
	{
		if(direction_transform)
			m_transform.forward = direction_transform.forward;

		float plane_dist = laser_length;
		
		if(stop_on_player_height)
		{
			Vector3 plane_point = m_transform.position;
			s_dp_ray.origin = m_transform.position;
			s_dp_ray.direction = m_transform.forward;
			float entry = 0;
			// If the forward ray never crosses s_player_plane, plane_point stays at the laser
			// origin, and the clamp then gives a beam length of 1.
			if(player_controller.s_player_plane.Raycast(s_dp_ray, out entry))
				plane_point = s_dp_ray.GetPoint(entry);
			plane_dist = Mathf.Max(Vector3.Distance(m_transform.position, plane_point), 1);
		}
		
		
		float distance_to_hit = plane_dist;
		RaycastHit	hit = new RaycastHit();
		
		float laser_renderer_scale = 1;

		bool raycast_result = false;
		// Ray 0 is the centre or projected ray. Ray i ≥ 1 tries an offset of i*m_ray_shift to the
		// right, then the same offset to the left. The loop breaks on the first hit, so at most
		// one object is damaged per frame.
		for(int i=0; i<raycast_count; ++i)
		{
			if(i == 0 && damage_projection == DamageProjectionType.DPT_DAMAGE)
			{
				s_damage_proj_info.start_pos	= m_transform.position;
				s_damage_proj_info.end_pos		= m_transform.position + m_transform.forward * plane_dist;
				raycast_result = DamageProjector.DamageProjectRaycast(s_damage_proj_info, collision_mask);
			}
			else if(i == 0 && damage_projection == DamageProjectionType.DPT_GRAPHICS)
			{
				s_damage_proj_info.start_pos	= m_transform.position;
				s_damage_proj_info.end_pos		= m_transform.position + m_transform.forward * plane_dist;
				raycast_result = DamageProjector.DamageProjectRaycast(s_damage_proj_info, collision_mask);

				// The line length comes from the points the projector leaves in
				// s_damage_proj_info. laser_renderer_scale compensates for that in the UV scaling;
				// for example, plane_dist 150 over a distance of 100 gives 1.5.
				distance_to_hit = Vector3.Distance(s_damage_proj_info.end_pos, s_damage_proj_info.start_pos);
				if(distance_to_hit > 0)
				{
					laser_renderer_scale = plane_dist / distance_to_hit;
				}
			}
			else if(i == 0)
			{
				raycast_result = Physics.Raycast(m_transform.position, m_transform.forward, out hit, plane_dist, collision_mask);
			}
			else
			{
				Vector3 ray_offset = m_ray_shift * i * m_transform.right;
				raycast_result = Physics.Raycast(m_transform.position + ray_offset, m_transform.forward, out hit, plane_dist, collision_mask);
				if(!raycast_result)
					raycast_result = Physics.Raycast(m_transform.position - ray_offset, m_transform.forward, out hit, plane_dist, collision_mask);
			}

			if(raycast_result)
			{
				GameObject	hit_obj = null;
				
				if(i == 0 && damage_projection == DamageProjectionType.DPT_DAMAGE)
				{
					Plane		damage_proj_plane = new Plane();
					float		damage_proj_entry;
					
					// The hit object's position is seen from the camera and projected onto the
					// laser's own plane, whose normal is its up axis. The beam ends where that
					// sight line meets the plane. If the sight line is parallel to the plane,
					// distance_to_hit stays at plane_dist.
					damage_proj_plane.SetNormalAndPosition(m_transform.up, m_transform.position);
					s_dp_ray.origin = camera_movement.s_camera_pos;
					s_dp_ray.direction = s_damage_proj_info.raycast_hit.transform.position - camera_movement.s_camera_pos;
					
					if(damage_proj_plane.Raycast(s_dp_ray, out damage_proj_entry))						
					{		
						distance_to_hit = (s_dp_ray.GetPoint(damage_proj_entry) - m_transform.position).magnitude;
					}
						
					hit_obj = s_damage_proj_info.raycast_hit.collider.gameObject;
				}
				else if(i == 0 && damage_projection == DamageProjectionType.DPT_GRAPHICS)
				{					
					distance_to_hit = s_damage_proj_info.raycast_hit.distance;
					hit_obj = s_damage_proj_info.raycast_hit.collider.gameObject;
				}
				else
				{
					distance_to_hit = hit.distance;
					hit_obj = hit.collider.gameObject;
				}
				
				Stats.s_weapon_type = eSpecialWeaponType.SW_LASER;
				// Damage is scaled by deltaTime, making it a per-second rate. The weapon type is
				// set only for the duration of the send.
				hit_obj.SendMessage("OnDamage", damage * Time.deltaTime, SendMessageOptions.DontRequireReceiver);
				Stats.s_weapon_type = eSpecialWeaponType.SW_NONE;
				break;
			}
		}
		
		
		m_prev_distance_to_hit = distance_to_hit;
		
		Vector3 graphics_end_pos = Vector3.zero;

		if(damage_projection == DamageProjectionType.DPT_GRAPHICS)
		{
			m_line_renderer.SetPosition(0, s_damage_proj_info.start_pos);

			// The world-space end lies distance_to_hit along the projected start-to-end direction.
			graphics_end_pos = s_damage_proj_info.start_pos + distance_to_hit * (s_damage_proj_info.end_pos - s_damage_proj_info.start_pos).normalized;

			m_line_renderer.SetPosition(1, graphics_end_pos);
		}
		else
		{
			// In other modes the line stays in local space along z, so only the length changes.
			m_line_renderer.SetPosition(0, new Vector3(0, 0, 0));
			m_line_renderer.SetPosition(1, new Vector3(0, 0, distance_to_hit));
		}
		
		if(laser_end_transform)
		{
			if(damage_projection == DamageProjectionType.DPT_GRAPHICS)
				laser_end_transform.position = graphics_end_pos;
			else
				laser_end_transform.localPosition = new Vector3(0, 0, distance_to_hit);

			// The explosion plays only on a hit and only when an end marker exists, at that
			// marker's position.
			if(raycast_result && explosion_hit != null)
				explosion_hit.OnExplosion(laser_end_transform.position);
		}


		if(ScaleMaterialUVType.SM_None != scale_material_uv)
		{
			if(ScaleMaterialUVType.SM_U == scale_material_uv)
			{
				// Tiling scales with the shown length relative to laser_length. For example, an
				// original scale of 1, a hit at 75 and a length of 150 give 0.5. Any other
				// non-None mode scales v instead.
				float	val_u = m_orig_uv_scale.x * distance_to_hit * laser_renderer_scale / laser_length;
				Vector2	uv_val = m_material.mainTextureScale;
				uv_val.x = val_u;
				m_material.mainTextureScale = uv_val;
			}
			else
			{
				float	val_u = m_orig_uv_scale.y * distance_to_hit * laser_renderer_scale / laser_length;
				Vector2	uv_val = m_material.mainTextureScale;
				uv_val.y = val_u;
				m_material.mainTextureScale = uv_val;
			}
			
		}
	}
	
	
	public
	virtual
	void Main()
	{
	}
	
}
