/*
 * Keeps one pool of enemy instances for each registered prefab, plus a shared list of at most 100
 * enemies in play. The first GetInstance call creates the manager on a new GameObject. Enemies
 * register their pools from Awake, and the manager's Start clones every pool, after which no
 * further pools are accepted. Spawns join the active list through AddEnemy or SpawnDynamicEnemy,
 * and DeactivateEnemy removes an entry by moving the last one into its place. A static table also
 * maps spline controllers to clones of their enemy roots, made on first request.
 */
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class EnemyArray {
   private EnemyInfo m_enemy_prefab;
   private int m_enemy_cnt;
   private eEnemyType m_enemy_type;

   private EnemyInfo[] m_enemy_list;
   /// <summary>
   /// This cursor holds the slot tried first on the next spawn.
   /// </summary>
   private int m_active_ix;
      
   public EnemyArray() {
      m_enemy_type = eEnemyType.NONE;
   }
   
   public virtual void Init(int _cnt, EnemyInfo _enemy_prefab, eEnemyType _enemy_type) {
      m_enemy_prefab = _enemy_prefab;
      m_enemy_type = _enemy_type;
      
      m_enemy_list = new EnemyInfo[_cnt];
      m_enemy_cnt = _cnt;

      // Slot 0 holds the prefab object itself, so it is reused as an enemy, and a _cnt below 1
      // fails here.
      m_enemy_list[0] = m_enemy_prefab;
   }

   /// <summary>
   /// This must run after Init. It fills slots 1 to count-1 with clones, then sets up the source,
   /// so every entry starts inactive and free.
   /// </summary>
   public virtual void CreateEnemyInstances() {
      GameObject enemy_go = null;

      m_enemy_prefab.PrefabInit();

      for (int ix = 1; ix < m_enemy_cnt; ix++) {
         enemy_go = (GameObject) Object.Instantiate(m_enemy_prefab.gameObject, Vector3.zero, Quaternion.identity);
         m_enemy_list[ix] = enemy_go.GetComponent(typeof(EnemyInfo)) as EnemyInfo;
         m_enemy_list[ix].SetEnemyArray(this);
         m_enemy_list[ix].InternalInit();
         enemy_go.SetActive(false);
      }
      
      m_enemy_prefab.SetEnemyArray(this);
      m_enemy_prefab.InternalInit();
      m_enemy_prefab.gameObject.SetActive(false);
   }

   public virtual EnemyInfo SpawnEnemy(Vector3 pos, Quaternion rot) {
      // This caps enemies in play at 100, the size of the manager's active list.
      if (EnemyManager.GetInstance().GetActiveEnemyCnt() >= 100) {
         return null;
      }
      
      EnemyInfo ret_val = null;
      
      // For example, with 4 slots and the cursor at 2: if slot 2 is active, slots 3, 0 and 1 are
      // checked in that order, and slot 2 is not checked again.
      if (m_enemy_list[m_active_ix].gameObject.activeSelf == false) {
         ret_val = m_enemy_list[m_active_ix];
      }
      else {
         for (int ix = 1; ix < m_enemy_cnt; ix++) {
            m_active_ix++;
            if (m_active_ix >= m_enemy_cnt) {
               m_active_ix = 0;
            }
            if (m_enemy_list[m_active_ix].gameObject.activeSelf == false) {
               ret_val = m_enemy_list[m_active_ix];
               break;
            }
         }
      }
      
      if (ret_val) {
         // The current count is the slot AddEnemy is about to fill, so the enemy learns its index
         // before it is added.
         ret_val.SetEnemyIx(EnemyManager.GetInstance().GetActiveEnemyCnt());
         // The cursor moves past the chosen slot so the next search begins at the slot after it.
         m_active_ix++;
         if (m_active_ix >= m_enemy_cnt) {
            m_active_ix = 0;
         }
         EnemyManager.GetInstance().AddEnemy(ret_val);
         // Only spawns that are not friendly count toward the spawn stats.
         if (!RuntimeServices.ToBool(ret_val.IsFriend())) {
            Stats.StatsEnemySpawned(m_enemy_type);
         }
         return ret_val;
      }
      return null;
   }
} /*EnemyArray*/

[System.Serializable]
public class EnemyManager : MonoBehaviour {
   public EnemyInfo enemy_prefab;
   public int enemy_cnt         = 100;
   public eEnemyType enemy_type = eEnemyType.NONE;
   
   private EnemyArray[] m_enemy_arrays_list;
   private int m_enemy_arrays_cnt;
   
   private EnemyInfo[] m_active_enemy_array;
   private int m_active_enemy_cnt;
   
   [System.NonSerialized]
   public static int types_cnt = 100;
   
   [System.NonSerialized]
   public static SplineControllerEx[] s_enemy_mng_instance_list = new SplineControllerEx[100];
   [System.NonSerialized]
   public static SplineControllerEx[] s_enemy_mng_prefab_list = new SplineControllerEx[100];
   [System.NonSerialized]
   public static int s_enemy_mng_instances_cnt;

   private bool m_creating_instances;
   
   [System.NonSerialized]
   public static EnemyManager s_instance;
   
   /// <summary>
   /// This resets the static fields, which otherwise keep their values for as long as the process
   /// runs.
   /// </summary>
   public static void ClearStaticData() {
      s_instance = null;
      for (int ix = 0; ix < 100; ix++ ) {
         s_enemy_mng_instance_list[ix] = null;
         s_enemy_mng_prefab_list[ix] = null;
      }
      s_enemy_mng_instances_cnt = 0;
   }

   public virtual void Start() {
      // This is set before cloning, because each clone's Awake calls CreateEnemyArray and that
      // call must not register a new pool.
      m_creating_instances = true;
      for (int ix = 0; ix < m_enemy_arrays_cnt; ix++) {
         m_enemy_arrays_list[ix].CreateEnemyInstances();
      }
   }

   public static EnemyManager GetInstance() {
      // Unity's object test also treats a destroyed manager as missing, so a new one is created in
      // that case.
      if (!s_instance) {
         GameObject go = new GameObject("2__enemy_manager_inst");
         s_instance = go.AddComponent(typeof(EnemyManager)) as EnemyManager;
         s_instance.InitArrays();
      }
      return s_instance;
   }
   
   public virtual void InitArrays() {
      m_enemy_arrays_list = new EnemyArray[types_cnt];
      m_active_enemy_array = new EnemyInfo[100];
      m_active_enemy_cnt = 0;
   }

   public virtual void AddEnemy(EnemyInfo _enemy) {
      m_active_enemy_array[m_active_enemy_cnt] = _enemy;
      m_active_enemy_cnt++;
   }

   public virtual int GetActiveEnemyCnt() {
      return m_active_enemy_cnt;
   }
   
   public virtual void CreateEnemyArray(int _cnt, EnemyInfo _enemy_prefab, eEnemyType _enemy_type) {
      if (m_creating_instances) {
         return;
      }
      
      if (m_enemy_arrays_cnt < types_cnt) {
         EnemyArray new_array = new EnemyArray();
         new_array.Init(_cnt, _enemy_prefab, _enemy_type);
         m_enemy_arrays_list[m_enemy_arrays_cnt] = new_array;
         m_enemy_arrays_cnt ++;
      }
      else {
         print("!!! More than " + types_cnt + " enemies types !!!");
      }
   }
   
   /// <summary>
   /// This returns the new slot index, or -1 with nothing added when 100 enemies are already
   /// active.
   /// </summary>
   public virtual int SpawnDynamicEnemy(EnemyInfo _spawned_enemy) {
      if (m_active_enemy_cnt < 100) {
         m_active_enemy_array[m_active_enemy_cnt] = _spawned_enemy;
         m_active_enemy_cnt++;
         return (m_active_enemy_cnt - 1);
      }
      return -1;
   }
   
   public virtual void DeactivateEnemy(int enemy_ix) {
      // For example, with 5 active and enemy_ix 1, the enemy in slot 4 moves to slot 1, is told
      // its new index, and the count drops to 4.
      if (enemy_ix == (m_active_enemy_cnt - 1)) {
         m_active_enemy_array[enemy_ix] = null;
      }
      else {
         m_active_enemy_array[enemy_ix] = m_active_enemy_array[m_active_enemy_cnt - 1];
         m_active_enemy_array[enemy_ix].SetEnemyIx(enemy_ix);
      }
      m_active_enemy_cnt--;
      if (m_active_enemy_cnt < 0) {
         print("FATAL ERROR : function DeactivateEnemy(enemy_ix : int) < 0");
         m_active_enemy_cnt = 0;
      }
   }
   
   public virtual void UpdateInternalAll() {
      for (int ix = 0; ix < m_active_enemy_cnt; ix++) {
         m_active_enemy_array[ix].UpdateInternal();
      }
   }
   
   public static SplineControllerEx CreatePrefabInstance(SplineControllerEx _instance) {
      // Only an inactive controller with no enemy info is treated as a prefab to clone; anything
      // else is returned unchanged.
      if (_instance && 
          !_instance.gameObject.activeInHierarchy &&
          !_instance.m_enemy_info) {

         // A clone already made for this prefab is returned instead of creating another.
         for (int ix = 0; ix < s_enemy_mng_instances_cnt; ix++) {
            if (s_enemy_mng_prefab_list[ix] == _instance &&
                s_enemy_mng_instance_list[ix]) {
               return  s_enemy_mng_instance_list[ix];
            }
         }
         
         if ((_instance.transform.root.gameObject.GetComponent(typeof(EnemyInfo)) as EnemyInfo)) {
            GameObject new_instance_go = Instantiate(_instance.transform.root.gameObject) as GameObject;
            EnemyInfo new_instance = new_instance_go.GetComponent("EnemyInfo") as EnemyInfo;
            SplineControllerEx new_controller = new_instance.m_spline_controller;
            // Past 100 entries the clone is still returned but not stored, so later calls for the
            // same prefab make new clones.
            if (s_enemy_mng_instances_cnt < 100) {
               s_enemy_mng_instance_list[s_enemy_mng_instances_cnt] = new_controller;
               s_enemy_mng_prefab_list[s_enemy_mng_instances_cnt] = _instance;
               s_enemy_mng_instances_cnt++;
            }
            return new_controller;
         }
      }
      return _instance;
   }

} /*EnemyManager*/
