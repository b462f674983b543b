/*
 * Keeps the first instance alive and deactivated across scene loads, and destroys any later
 * duplicate's object.
 */
using UnityEngine;

[System.Serializable]
public class PersistentObject : MonoBehaviour
{
	[System.NonSerialized]
	public static PersistentObject s_instance;
	
	public virtual void Awake()
	{
		if( s_instance )
			Destroy(gameObject);
		else
		{
			s_instance = this;
			DontDestroyOnLoad(gameObject);
			gameObject.SetActive(false);
		}
	}
}
