/*
 * Caches one runtime clone per inactive particle prefab in two parallel static arrays of 100
 * slots. Repeated requests for the same prefab reuse that single clone.
 */
using UnityEngine;

[System.Serializable]
public class ParticleManager : MonoBehaviour
{
	[System.NonSerialized]
	public static int s_mng_instances_cnt;
	[System.NonSerialized]
	public static ParticleEmitter[] s_mng_instance_list = new ParticleEmitter[100];
	[System.NonSerialized]
	public static ParticleEmitter[] s_mng_prefab_list = new ParticleEmitter[100];
	
	public static void  ClearStaticData()
	{
		for(int i=0; i<100; i++)
		{
			s_mng_instance_list[i] = null;
			s_mng_prefab_list[i] = null;
		}
		
		s_mng_instances_cnt = 0;
	}
	
	public static ParticleEmitter CreatePrefabInstance( ParticleEmitter _instance )
	{
		ParticleEmitter instance = _instance;
		
		// Inactive emitters are treated as prefabs. Active or null ones are returned unchanged.
		if( _instance && !_instance.gameObject.active )
		{
			for(int i=0; i<s_mng_instances_cnt; i++)
			{
				if( s_mng_prefab_list[i] == _instance && s_mng_instance_list[i] )
					return s_mng_instance_list[i];
			}
			
			GameObject go = (GameObject)Instantiate( _instance.gameObject );
			instance = go.particleEmitter;
			
			// Once all 100 slots are filled, new clones are still returned but not cached. Each
			// later call for that prefab then makes another clone.
			if( s_mng_instances_cnt < 100 )
			{
				s_mng_instance_list[s_mng_instances_cnt] = instance;
				s_mng_prefab_list[s_mng_instances_cnt] = _instance;
				
				s_mng_instances_cnt++;
			}
		}
		
		return instance;
	}
}
