/*
 * Each frame this weapon arcs pooled lightning bolts from its own position to enemies of one type
 * within max_range and deals damage to them on a timer. Awake clones lightning_template once per
 * possible target as children, and Start prepares the hit explosion and arms the damage timer.
 * LateUpdate fetches targets into a fixed array and shows one bolt per target, stretching it along
 * local x by distance times scale_ratio. With no targets and a nonzero no_target_random_time, a
 * single bolt instead sparks toward a random point, which is re-picked whenever that timer runs
 * out.
 */
using UnityEngine; 

[System.Serializable]
public class WeaponDischarge2 : MonoBehaviour 
{
	public
	GameObject		lightning_template;	
	
	public
	float			max_range = 50;
	
	public
	int				max_target_cnt = 10;
	
	public
	float			damage = 1;
	
	public
	float			damage_delay = 1;
	
	public
	explosion		explosion_hit;
	
	public
	float			scale_ratio = 0.0056f;
	
	public
	eActiveEnemyType	target_enemy_type = eActiveEnemyType.AET_PLAYER;
	
	public
	float			no_target_random_time = 0;

	public
	bool			bullet_prefab;

	private
	Transform		m_transform;
	
	private
	float			m_damage_timer = 0;
	
	private
	int				m_targets_cnt;
	
	private
	Transform[]		m_lightnings_list;
	
	private
	Transform[]		m_targets_list;
	
	private
	float			m_random_timer = 0;
	
	private
	Vector3			m_random_pos = Vector3.zero;
	
	
	
	public
	virtual
	void Awake()
	{
		// An instance flagged as bullet_prefab clears the flag and skips all setup, so it has no
		// target arrays and no bolt pool.
		if(bullet_prefab)
		{
			bullet_prefab = false;
			return;
		}
		
		m_transform = transform;		
		// Clamped so the arrays and the pool always hold at least one entry. For example, 0
		// becomes 1.
		max_target_cnt = Mathf.Max(1, max_target_cnt);
		m_targets_list = new Transform[max_target_cnt];
		m_lightnings_list = new Transform[max_target_cnt];
		
		if(lightning_template)
		{
			GameObject	obj = null; 
			for(int i=0; i<max_target_cnt; ++i)
			{
				obj = (GameObject)Object.Instantiate(lightning_template, m_transform.position, m_transform.rotation);
				obj.transform.parent = m_transform;
				m_lightnings_list[i] = obj.transform;
			}
			
			// The template is hidden only after cloning, so every clone was made while it was
			// still active.
			lightning_template.gameObject.SetActive(false);
		}
		else
		{
			Debug.Log("Missing lightning_template in WeaponDischarge2: " + gameObject.name);
		}		
		
	}
	
	public
	virtual
	void Start()
	{
		explosion_hit = explosion.CreatePrefabInstance(explosion_hit);
		// The timer starts full, so the first damage lands only after damage_delay seconds.
		m_damage_timer = damage_delay;
		m_random_timer = 0;
	}
	
	
	public
	virtual
	void OnEnableShooting()
	{
		enabled = true;
	}
	
	
	public
	virtual
	void OnDisableShooting()
	{
		enabled = false;
	}
	
	
	public
	virtual
	void LateUpdate()
	{
		if(gameObject.layer == 10)
			m_transform.position = player_controller.s_player_pos;

		// The query fills m_targets_list and returns how many entries are valid. Only the first
		// m_targets_cnt entries are read below.
		m_targets_cnt = globals.s_instance.GetEnemiesInRange(target_enemy_type, m_transform, m_targets_list, max_range);
		
		// Both timers count down and stop at 0. A value of 0 means the action is due.
		m_damage_timer = Mathf.Max(0, m_damage_timer - Time.deltaTime);
		m_random_timer = Mathf.Max(0, m_random_timer - Time.deltaTime);
		
		int i;
		Vector3 pos_dir 		= Vector3.zero;
		float	dist 			= 0;
		Vector3 pos_dir_norm	= Vector3.zero;
		float	dist_to_scale	= 0;
		Vector3 dist_vec		= Vector3.zero;
		
		if(no_target_random_time != 0 && m_targets_cnt == 0)
		{
			if(m_random_timer == 0)
			{
				m_random_timer = no_target_random_time;
				// The point lies exactly max_range away in a random direction. It is kept until
				// m_random_timer expires.
				m_random_pos = Random.onUnitSphere * max_range + m_transform.position;
			}
		
			for(i=0; i<max_target_cnt; ++i)
			{
				if(i < 1)
				{
					m_lightnings_list[i].gameObject.SetActive(true);
					pos_dir = m_random_pos - m_transform.position;
					dist = max_range;
					pos_dir_norm = pos_dir.normalized;
					
					m_lightnings_list[i].right = pos_dir_norm;
					// The bolt length uses max_range because the random point is always that far
					// away. For example, 50 * 0.0056 = 0.28 local x scale.
					dist_to_scale = max_range * scale_ratio; 
					dist_vec = m_lightnings_list[i].localScale;
					dist_vec.x = dist_to_scale;					
					m_lightnings_list[i].localScale = dist_vec;
					
					if(explosion_hit)
						explosion_hit.OnExplosion(m_random_pos);
				}
				else
				{
					m_lightnings_list[i].gameObject.SetActive(false);
				}				
			}
		}
		else
		{	
			for(i=0; i<max_target_cnt; ++i)
			{
				if(i < m_targets_cnt)
				{	
					m_lightnings_list[i].gameObject.SetActive(true);
					
					pos_dir = m_targets_list[i].position - m_transform.position;
					dist = pos_dir.magnitude;
					pos_dir_norm = pos_dir.normalized;
					// Below 0.1 units the bolt keeps its last direction and length instead of
					// aiming along a near-zero vector.
					if(dist > 0.1f)
					{
						m_lightnings_list[i].right = pos_dir_norm;
						dist_to_scale = dist * scale_ratio; 
						dist_vec = m_lightnings_list[i].localScale;
						dist_vec.x = dist_to_scale;
						
						m_lightnings_list[i].localScale = dist_vec;
					}
					
					if(m_damage_timer == 0)
					{
						Stats.s_weapon_type = eSpecialWeaponType.SW_DISCHARGE;
						// When damage_delay is 0 the timer is due every frame, so damage acts as a
						// per-second rate scaled by deltaTime; otherwise the full damage lands
						// once per tick. Stats.s_weapon_type is set only for the duration of the
						// synchronous send.
						m_targets_list[i].gameObject.SendMessage("OnDamage", damage_delay == 0 ? damage * Time.deltaTime : damage, SendMessageOptions.DontRequireReceiver);
						Stats.s_weapon_type = eSpecialWeaponType.SW_NONE;	

						if(explosion_hit)
							explosion_hit.OnExplosion(m_targets_list[i].position);
					}
				}
				else
				{
					m_lightnings_list[i].gameObject.SetActive(false);
				}		
			}
			
			// The timer is rearmed after the loop, so every target is hit in the same tick.
			if(m_damage_timer == 0)
				m_damage_timer = damage_delay;			
		}
		
		
	}
	
	
	public
	virtual
	void Main()
	{
	}
	
}
