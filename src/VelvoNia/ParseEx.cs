using UnityEngine;

namespace VelvoNia
{
    public class ParseEx : MonoBehaviour 
    {
        static ParseEx s_instance = null;
        public static ParseEx Instance
        {
            get {
                if (!s_instance)
                {
                    GameObject go = new GameObject("0_ParseEx");
                    DontDestroyOnLoad(go);
                    // The string overload adds the component, and Awake sets s_instance, so the
                    // getter returns the new instance.
                    go.AddComponent("ParseEx");
                }
                return s_instance;
            }
        }
        
		public void Awake()
		{
			// A duplicate is destroyed so that only the first instance stays.
			if (s_instance) {			
				Destroy(gameObject);
				return;
			}
			s_instance = this;
		}

	}
}
