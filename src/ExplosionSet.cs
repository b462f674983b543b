/*
 * Picks an air, water or ground explosion for a hit and plays it at the sender's position. Awake
 * replaces each assigned effect with the instance that explosion.CreatePrefabInstance returns.
 */
using UnityEngine;

[System.Serializable]
public class ExplosionSet : MonoBehaviour {
   public explosion explosion_air   = null;
   public explosion explosion_ground = null;
   public explosion explosion_water = null;

   public virtual void Awake() {
      explosion_air   = explosion.CreatePrefabInstance(explosion_air);
      explosion_ground = explosion.CreatePrefabInstance(explosion_ground);
      explosion_water = explosion.CreatePrefabInstance(explosion_water);
   }
   
   /// <summary>
   /// The weapon type plays no part in the choice; the result matches the two-argument overload.
   /// </summary>
   public virtual void PlayExplosion(GameObject sender_obj, Collider other, eSpecialWeaponType _weapon_type) {
      ExplosionSet exp = null;
      if (!exp) {
         exp = this;
      }
      
      exp.PlayExplosion(sender_obj, other);
   }
   
   public virtual void PlayExplosion(GameObject sender_obj, Collider other) {
      // No collider means an air burst. Layer 4 is water, where the blast height is taken from the
      // collider's transform. Anything else uses the ground effect.
      if (!other && explosion_air) {
         explosion_air.OnExplosion(sender_obj.transform.position);
      }
      else if (explosion_water && other && other.gameObject.layer == 4) { // water
         Vector3 xplos_pos = sender_obj.transform.position;
         if (other) {
            xplos_pos.y = other.transform.position.y;
         }
         explosion_water.OnExplosion(xplos_pos);
      }
      else if (explosion_ground) {
         explosion_ground.OnExplosion(sender_obj.transform.position);
      }
   }
}
