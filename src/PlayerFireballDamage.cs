/*
 * Damages objects on the masked layers on trigger contact. Each root object is hit at most once
 * per 0.2 seconds, because it is kept in a short cooldown list that Update ages and compacts.
 */
using UnityEngine;

[System.Serializable]
public class PlayerFireballDamage : MonoBehaviour
{
	public GameObject particle_explosion;
	public explosion explosion_hit;
	public float damage;
	public LayerMask layer_mask = -1;
	
	private Transform[] m_damaged_objects_list = new Transform[20];
	private float[] m_damaged_objects_delays = new float[20];
	private int m_damaged_objects_cnt;
	
	public virtual void Update () 
	{
		if( m_damaged_objects_cnt == 0 )
			return;
		
		for(int i=0; i<m_damaged_objects_cnt; i++)
		{
			m_damaged_objects_delays[i] -= Time.deltaTime;
			
			if( m_damaged_objects_delays[i] < 0 )
			{
				m_damaged_objects_cnt--;
				
				if( m_damaged_objects_cnt == 0 )
					return;
				
				// Removal moves the last entry into slot i and rechecks that slot, so list order
				// is not kept.
				m_damaged_objects_list[i] = m_damaged_objects_list[m_damaged_objects_cnt];
				m_damaged_objects_delays[i] = m_damaged_objects_delays[m_damaged_objects_cnt];
				i--;
			}
		}
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if( ( (1<<( other.gameObject.layer & 31 )) & layer_mask.value ) == 0 )
			return;
		
		Transform parent_root = other.transform.root;
		
		for(int i=0; i<m_damaged_objects_cnt; i++)
		{
			if( parent_root == m_damaged_objects_list[i] )
				return;
		}
		
		// Only 19 of the 20 slots are used. When the list is full, hits still apply but get no
		// cooldown.
		if( m_damaged_objects_cnt < 19 )
		{
			m_damaged_objects_list[m_damaged_objects_cnt] = parent_root;
			m_damaged_objects_delays[m_damaged_objects_cnt] = 0.2f;
			m_damaged_objects_cnt++;
		}
		
		if(explosion_hit)
			explosion_hit.OnExplosion(other.transform.position);
		
		// Receivers that read Stats.s_weapon_type during OnDamage see SW_SPHERE, and the value is
		// reset right after the message.
		Stats.s_weapon_type = eSpecialWeaponType.SW_SPHERE;
		((Component)other).SendMessage("OnDamage", damage, SendMessageOptions.DontRequireReceiver);
		Stats.s_weapon_type = eSpecialWeaponType.SW_NONE;
	}
}
