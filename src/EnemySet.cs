/*
 * Holds an indexed list of attacker spline controllers and converts in both directions between an
 * index and its controller.
 */
using UnityEngine;

[System.Serializable]
public class EnemySet : MonoBehaviour {
   #region Init Variables Definition
   public SplineControllerEx[] attacker_list = null;
   #endregion
   
   #region Initialization
   public virtual void Awake() {
   }
   #endregion
   
   public virtual SplineControllerEx GetEnemyPtr(int _enemy_ix) {
      // -1 is the no-enemy value, the same one FindEnemyIx returns when a controller is not in the
      // list.
      if (_enemy_ix == -1 || _enemy_ix >= attacker_list.Length) {
         return null;
      }
      return attacker_list[_enemy_ix];
   }

   public virtual int FindEnemyIx(SplineControllerEx _enemy_ptr) {
      for (int ix = 0; ix < attacker_list.Length; ix++) {
         if (attacker_list[ix] == _enemy_ptr) {
            return ix;
         }
      }
      return -1;
   }
}
