/*
 * Stands for one enemy, either pooled or spawned dynamically, and passes the manager's calls on to
 * the components on its child object. Awake caches those components and, when enemy_cnt is
 * nonzero, has the shared EnemyManager build a pool whose first entry is this object. SpawnEnemy
 * activates a free pooled instance or a fresh copy that is registered straight with the manager.
 * DeactivateEnemy reverses that: it frees its slot in the manager's active list, then destroys
 * dynamic copies or parks pooled ones with physics off.
 */
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class EnemyInfo : MonoBehaviour {
   public int enemy_cnt         = 10;
   public eEnemyType enemy_type = eEnemyType.NONE;

   public GameObject camera_collider_obj = null;
   public GameObject child_obj           = null;

   public bool dynamic_spawn    = false;

   [System.NonSerialized]
   public SplineControllerEx m_spline_controller;
   [System.NonSerialized]
   public Transform m_root_transform;
   
   [System.NonSerialized]
   public Animation m_child_animation;
   [System.NonSerialized]
   public destroyable m_child_destroyable;

   [System.NonSerialized]
   public ai_controller_spline m_ai_controller_spline;
   
   /// <summary>
   /// This is the enemy's slot in EnemyManager's active list, or -1 while it is not listed; the
   /// manager rewrites it when it compacts that list.
   /// </summary>
   private int m_enemy_ix = -1;
   private EnemyArray m_enemy_array;

   /// <summary>
   /// This records whether the child had a Rigidbody at Awake, and DeactivateEnemy uses it to
   /// choose between keeping the body and destroying it.
   /// </summary>
   private bool m_permanent_rigid_body;

   public virtual void Awake() {
      // Clones made by EnemyArray run Awake too, but the manager ignores their CreateEnemyArray
      // calls because its Start has already begun creating instances.
      if (child_obj && enemy_cnt != 0) {
         m_spline_controller = child_obj.GetComponent(typeof(SplineControllerEx)) as SplineControllerEx;
         m_ai_controller_spline = child_obj.GetComponent(typeof(ai_controller_spline)) as ai_controller_spline;
         m_permanent_rigid_body = child_obj.rigidbody != null;

         m_root_transform = transform.root;
         m_child_animation = child_obj.animation;
         m_child_destroyable = child_obj.GetComponent(typeof(destroyable)) as destroyable;
         
         EnemyManager.GetInstance().CreateEnemyArray(enemy_cnt, this, enemy_type);
      }
   }

   public virtual void PrefabInit() {
      if (m_ai_controller_spline) {
         m_ai_controller_spline.PrefabInit();
      }
      if (m_child_destroyable) {
         m_child_destroyable.PrefabInit();
      }
   }
   
   public virtual void InternalInit() {
      if (m_ai_controller_spline) {
         m_ai_controller_spline.InternalInit();
      }
   }
   
   public virtual void UpdateInternal() {
      if (m_spline_controller) {
         m_spline_controller.UpdateInternal();
      }
      if (m_ai_controller_spline) {
         m_ai_controller_spline.LateUpdateInternal();
      }
   }

   public virtual void SetEnemyIx(object _enemy_ix) {
      m_enemy_ix = RuntimeServices.UnboxInt32(_enemy_ix);
   }

   public virtual void DeactivateEnemy() {
      if (m_ai_controller_spline) {
         m_ai_controller_spline.RemoveFromEnemyList();
      }
      
      // The -1 guard keeps a repeated call from freeing a slot that now belongs to another enemy.
      if (m_enemy_ix != -1) {
         EnemyManager.GetInstance().DeactivateEnemy(m_enemy_ix);
         m_enemy_ix = -1;
      }
      if (dynamic_spawn) {
         Destroy(gameObject);
      } else {
	      Rigidbody rb = child_obj ? child_obj.rigidbody : null;
	      if (rb) {
	         if (m_permanent_rigid_body) {
	            // just shut physics off before deactivating gameObject
	            rb.isKinematic = true;
	            rb.useGravity = false;
	            rb.interpolation = RigidbodyInterpolation.None;
	         }
	         else {
	            Destroy(rb);
	         }
	      }
         this.gameObject.SetActive(false);
      }
   }

   public virtual void SetEnemyArray(EnemyArray _enemy_array) {
      m_enemy_array = _enemy_array;
   }
   
   /// <summary>
   /// This is called on the pool's source object, and the returned object is the enemy put into
   /// play; for pooled enemies it is null when no instance is free or 100 are active.
   /// </summary>
   public virtual EnemyInfo SpawnEnemy() {
      EnemyInfo info_ptr = null;
      if (dynamic_spawn) {
         GameObject new_prefab = Instantiate(gameObject, Vector3.zero, Quaternion.identity) as GameObject;
         info_ptr = new_prefab.GetComponent(typeof(EnemyInfo)) as EnemyInfo;
         info_ptr.m_enemy_ix = EnemyManager.GetInstance().SpawnDynamicEnemy(info_ptr);
      }
      else {
         info_ptr = m_enemy_array.SpawnEnemy(Vector3.zero, Quaternion.identity);
      }
      if (info_ptr) info_ptr.gameObject.SetActive(true);

      return info_ptr;
   }
   
   public virtual void IncrementKilledCounter() {
      Stats.StatsEnemyKilled(enemy_type);
   }

   public virtual bool IsAirplane() {
      return m_child_destroyable ? m_child_destroyable.is_plane : false;
   }
   
   public virtual eEnemyType GetEnemyType() {
      return enemy_type;
   }

   /// <summary>
   /// This returns a boxed bool that is true for a child on layer 10, or the null child itself when
   /// there is none.
   /// </summary>
   public virtual object IsFriend() {
      return child_obj ? (object)(child_obj.layer == 10) : child_obj;
   }
}
