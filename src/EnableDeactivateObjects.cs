/*
 * When this component is enabled, every object in deactivate_objects is deactivated along with all
 * its children.
 */
using UnityEngine;

[System.Serializable]
public class EnableDeactivateObjects : MonoBehaviour {
   public GameObject[] deactivate_objects = null;
   
   public virtual void OnEnable() {
      for (int ix = 0; ix < deactivate_objects.Length; ix++) {
         deactivate_objects[ix].SetActiveRecursively(false);
      }
   }
}
