/*
 * Spawns bonus pickups (coins, health, weapon upgrades, lives, points) onto the player plane and
 * tracks how many of each the current level may still hand out. Awake registers the static
 * instance and calls Init, which takes counts from the active mission part when there is one and
 * turns each count into a spacing distance. SpawnBonus compares the camera's remaining distance to
 * the end point with spacing times remaining count to decide what a random request becomes, and
 * decrements the matching counter or coin budget. m_spawn_enabled gates every SpawnBonus call; the
 * boss and multi-coin routines turn it back on. The checkpoint methods store and restore the
 * counters in PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;

[Serializable]
public class BonusManager : MonoBehaviour {
	///<FIELD>Type: BonusManagerInfo</FIELD>
	public BonusManagerInfo easy_difficulty;
	///<FIELD>Type: BonusManagerInfo</FIELD>
	public BonusManagerInfo medium_difficulty;
	///<FIELD>Type: BonusManagerInfo</FIELD>
	public BonusManagerInfo hard_difficulty;
	///<FIELD>Type: int</FIELD>
	public int health_cnt = 0;
	///<FIELD>Type: int</FIELD>
	public int life_cnt = 0;
	///<FIELD>Type: int</FIELD>
	public int weapon_cnt = 0;
	///<FIELD>Type: int</FIELD>
	public int coins_cnt = 0;
	///<FIELD>Type: int</FIELD>
	public int sw_rockets_cnt = 0;
	///<FIELD>Type: int</FIELD>
	public int sw_timewarp_cnt = 0;
	///<FIELD>Type: int</FIELD>
	public int sw_lighting_cnt = 0;
	///<FIELD>Type: int</FIELD>
	public int sw_shield_cnt = 0;
	///<FIELD>Type: int</FIELD>
	public int ground_coins_cnt = 0;
	
	/// <summary>
	/// Spacing in world units between health spawns, set by Init; zero when the count is zero.
	/// SpawnBonus multiplies it by the remaining count to get the distance threshold. The other
	/// spacing fields below work the same way.
	/// </summary>
	float m_health_spawn_dist = 0;
	float m_life_spawn_dist = 0;
	float m_weapon_spawn_dist = 0;
	float m_coins_spawn_dist = 0;
	float m_sw_rockets_spawn_dist = 0;
	float m_sw_timewarp_spawn_dist = 0;
	float m_sw_lighting_spawn_dist = 0;
	float m_sw_shield_spawn_dist = 0;
	float m_ground_coins_spawn_dist = 0;
	/// <summary>
	/// Z position that marks the end of the spawn range; SpawnBonus subtracts the camera's z from
	/// it to get the remaining distance.
	/// </summary>
	float m_end_pos_z = 0;
	///<FIELD>Type: bool</FIELD>
	bool m_spawn_enabled = true;
	///<FIELD>Type: int</FIELD>
	int m_spawned_cnt = 2;
	///<FIELD>Type: float</FIELD>
	float m_dist = 0;
	
	/// <summary>
	/// Single instance set by Awake; stays null after ClearStaticData until another Awake runs.
	/// </summary>
	[NonSerialized]
	public static BonusManager s_instance = null;
	
	/// <summary>
	/// The end point is this object's own z, and the distance is measured from the main camera to
	/// it along z. For example, object z 1000 and camera z -50 give a distance of 1050.
	/// </summary>
	public virtual void Awake() {
		s_instance = this;
		Init(transform.position.z, transform.position.z - Camera.main.transform.position.z);
	}
	
	/// <summary>
	/// With a distance of 1050 and health_cnt 5, health spacing is (1050 - 100) / 5 = 190. Life
	/// keeps a 750 margin, the sw_ counts use 90% of the distance, and both coin budgets use the
	/// full distance. A distance shorter than a margin gives a negative spacing, so that type never
	/// passes the threshold test while the camera is short of the end.
	/// </summary>
	public virtual void Init(float _end_pos_z, float _dist) {
		m_end_pos_z = _end_pos_z;
		m_dist = _dist;
		// The counts must be assigned before the spacings below are computed, because each spacing
		// divides by its count. With no active mission part, the inspector values are used.
		MissionPartData mission_data = Missions.GetActiveMissionPartData();
		if( mission_data != null )
			AssignFromBonusInfo(mission_data.spawn_bonus);
		
		// In SpawnBonus, health becomes possible only once the remaining distance drops below 190
		// * 5 = 950. After one spawn the count is 4 and the threshold falls to 760, which spreads
		// the spawns out over the run.
		m_health_spawn_dist = ((health_cnt == 0) ? 
			0 : 
			(m_dist - 100.0f) / (float)health_cnt);
		m_life_spawn_dist = ((life_cnt == 0) ? 
			0 : 
			(m_dist - 750.0f) / (float)life_cnt);
		m_weapon_spawn_dist = ((weapon_cnt == 0) ? 
			0 : 
			(m_dist - 100.0f) / (float)weapon_cnt);
		
		m_sw_rockets_spawn_dist = ((sw_rockets_cnt == 0) ? 
			0 : 
			(m_dist * 0.9f) / (float)sw_rockets_cnt);
		m_sw_lighting_spawn_dist = ((sw_lighting_cnt == 0) ? 
			0 : 
			(m_dist * 0.9f) / (float)sw_lighting_cnt);
		m_sw_shield_spawn_dist = ((sw_shield_cnt == 0) ? 
			0 : 
			(m_dist * 0.9f) / (float)sw_shield_cnt);
		m_sw_timewarp_spawn_dist = ((sw_timewarp_cnt == 0) ? 
			0 : 
			(m_dist * 0.9f) / (float)sw_timewarp_cnt);
		m_coins_spawn_dist = ((coins_cnt == 0) ? 
			0 : 
			m_dist / (float)coins_cnt);
		m_ground_coins_spawn_dist = ((ground_coins_cnt == 0) ? 
			0 : 
			m_dist / (float)ground_coins_cnt);
	}
	
	/// <summary>
	/// Copies every count from the info object except life_cnt, which is always forced to zero. The
	/// life branch in SpawnBonus requires a non-zero count, so with mission data it never fires.
	/// Passing a null info throws NullReferenceException.
	/// </summary>
	public virtual void AssignFromBonusInfo(BonusManagerInfo _bonus_info) {
		health_cnt = _bonus_info.health_cnt;
		life_cnt = 0;
		weapon_cnt = _bonus_info.weapon_cnt;
		coins_cnt = _bonus_info.coins_cnt;
		sw_rockets_cnt = _bonus_info.sw_rockets_cnt;
		sw_timewarp_cnt = _bonus_info.sw_timewarp_cnt;
		sw_lighting_cnt = _bonus_info.sw_lighting_cnt;
		sw_shield_cnt = _bonus_info.sw_shield_cnt;
		ground_coins_cnt = _bonus_info.ground_coins_cnt;
	}
	
	public static void ClearStaticData() {
		s_instance = null;
	}
	
	/// <summary>
	/// Each key is a base name plus the game-mode suffix, so each mode keeps its own checkpoint. A
	/// missing key leaves the current value. The spacing distances are not recomputed here, so the
	/// thresholds combine Init's spacing with the loaded counts.
	/// </summary>
	public virtual void OnLoadCheckPoint() {
		health_cnt = PlayerPrefs.GetInt("b_health_cnt" + globals.GetGMSufix(), health_cnt);
		life_cnt = PlayerPrefs.GetInt("b_life_cnt" + globals.GetGMSufix(), life_cnt);
		weapon_cnt = PlayerPrefs.GetInt("b_weapon_cnt" + globals.GetGMSufix(), weapon_cnt);
		coins_cnt = PlayerPrefs.GetInt("b_coins_cnt" + globals.GetGMSufix(), coins_cnt);
		sw_rockets_cnt = PlayerPrefs.GetInt("b_sw_rockets_cnt" + globals.GetGMSufix(), sw_rockets_cnt);
		sw_timewarp_cnt = PlayerPrefs.GetInt("b_sw_timewarp_cnt" + globals.GetGMSufix(), sw_timewarp_cnt);
		sw_lighting_cnt = PlayerPrefs.GetInt("b_sw_lighting_cnt" + globals.GetGMSufix(), sw_lighting_cnt);
		sw_shield_cnt = PlayerPrefs.GetInt("b_sw_shield_cnt" + globals.GetGMSufix(), sw_shield_cnt);
		ground_coins_cnt = PlayerPrefs.GetInt("b_ground_coins_cnt" + globals.GetGMSufix(), ground_coins_cnt);
		m_spawned_cnt = PlayerPrefs.GetInt("b_spawned_cnt" + globals.GetGMSufix(), m_spawned_cnt);
	}
	
	/// <summary>
	/// Writes the same keys that OnLoadCheckPoint reads. A counter added to one method must be
	/// added to the other with an identical key.
	/// </summary>
	public virtual void OnSaveCheckPoint() {
		PlayerPrefs.SetInt("b_health_cnt" + globals.GetGMSufix(), health_cnt);
		PlayerPrefs.SetInt("b_life_cnt" + globals.GetGMSufix(), life_cnt);
		PlayerPrefs.SetInt("b_weapon_cnt" + globals.GetGMSufix(), weapon_cnt);
		PlayerPrefs.SetInt("b_coins_cnt" + globals.GetGMSufix(), coins_cnt);
		PlayerPrefs.SetInt("b_sw_rockets_cnt" + globals.GetGMSufix(), sw_rockets_cnt);
		PlayerPrefs.SetInt("b_sw_timewarp_cnt" + globals.GetGMSufix(), sw_timewarp_cnt);
		PlayerPrefs.SetInt("b_sw_lighting_cnt" + globals.GetGMSufix(), sw_lighting_cnt);
		PlayerPrefs.SetInt("b_sw_shield_cnt" + globals.GetGMSufix(), sw_shield_cnt);
		PlayerPrefs.SetInt("b_ground_coins_cnt" + globals.GetGMSufix(), ground_coins_cnt);
		PlayerPrefs.SetInt("b_spawned_cnt" + globals.GetGMSufix(), m_spawned_cnt);
	}
	
	/// <summary>
	/// Turns spawning on even after OnBonusSpawnDisable, then picks a spawn point. It uses the
	/// sender's position if the sender object still exists. Otherwise it uses the point where the
	/// camera's forward ray meets the player plane, pushed 20 units further along the camera's
	/// horizontal heading, or the origin if the ray misses. It then starts the coin burst and adds
	/// 200 score.
	/// </summary>
	public virtual void SpawnBossBonus(GameObject _sender) {
		m_spawn_enabled = true;
		
		Vector3 spawn_pos = default(Vector3);
		if( _sender )
			spawn_pos = _sender.transform.position;
		else {
			Ray spawn_ray = default(Ray);
			spawn_ray.origin = camera_movement.s_camera_pos;
			spawn_ray.direction = camera_movement.s_camera_transform.forward;
			float isect_ray = 0;
			if( player_controller.s_player_plane.Raycast(spawn_ray, out isect_ray) ) {
				spawn_pos = spawn_ray.GetPoint(isect_ray);
				
				Vector3 dir_xz = camera_movement.s_camera_transform.forward;
				dir_xz.y = 0;
				spawn_pos += dir_xz.normalized * 20.0f;;
			}
			else
				spawn_pos = Vector3.zero;
		}
		
		// The burst runs as a coroutine so its coins come out one per frame.
		StartCoroutine_Auto(SpawnMultiBonus(eBonusType.BONUS_BOSS_10, spawn_pos));
		player_controller.s_instance.OnAddScore(200);
	}
	
	/// <summary>
	/// In arcade mode the burst first spawns a 200 coin. BOSS_5 then gives 2 coins outside arcade
	/// and 4 in arcade; any other type gives 7. The coins alternate 100 and 50, so 7 gives four 100
	/// coins and three 50 coins. Only BOSS_10 bypasses the coin budget; BOSS_5 coins are charged to
	/// coins_cnt and become random picks once that budget is 10 or less. The integer Random.Range
	/// offsets run from -15 to 14.
	/// </summary>
	public virtual IEnumerator SpawnMultiBonus(eBonusType bonus_type, Vector3 spawn_pos) {
		if( globals.s_game_mode == (int)eGameMode.GM_ARCADE ) {
			SpawnBonus(eBonusType.BONUS_COIN_200, spawn_pos, false, bonus_type == eBonusType.BONUS_BOSS_10);
		}
		
		int bonus_cnt = ((bonus_type == eBonusType.BONUS_BOSS_5) ? 
			((globals.s_game_mode != (int)eGameMode.GM_ARCADE) ? 
				2 : 
				4) : 
			7);
		for(int i = 0; i < bonus_cnt; i++ ) {
			SpawnBonus(((i % 2 == 0) ? 
				eBonusType.BONUS_COIN_100 : 
				eBonusType.BONUS_COIN_50), new Vector3(spawn_pos.x + UnityEngine.Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + UnityEngine.Random.Range(-15, 15)), false, bonus_type == eBonusType.BONUS_BOSS_10);
			yield return null;
		}
	}
	
	/// <summary>
	/// Waits half a second, then forces spawning on for the burst and restores the previous flag at
	/// the end. Fifteen coins come out in groups of three per frame: one 200, two 100, four 50 and
	/// eight 10, worth 680 in total. All of them pass ignore_coins_cnt, so the level's coin budget
	/// is untouched.
	/// </summary>
	public virtual IEnumerator SpawnMultiCoinsBonus() {
		yield return new WaitForSeconds(0.5f);
		
		bool was_spawn_enabled = m_spawn_enabled;
		m_spawn_enabled = true;
		
		Vector3 spawn_pos = default(Vector3);
		Ray spawn_ray = default(Ray);
		spawn_ray.origin = camera_movement.s_camera_pos;
		spawn_ray.direction = camera_movement.s_camera_transform.forward;
		float isect_dist = 0;
		if( player_controller.s_player_plane.Raycast(spawn_ray, out isect_dist) ) {
			spawn_pos = spawn_ray.GetPoint(isect_dist);
			
			Vector3 dir_xz = camera_movement.s_camera_transform.forward;
			dir_xz.y = 0;
			spawn_pos += dir_xz.normalized * 20.0f;;
		}
		else
			spawn_pos = Vector3.zero;
		
		SpawnBonus(eBonusType.BONUS_COIN_200, new Vector3(spawn_pos.x + UnityEngine.Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + UnityEngine.Random.Range(-15, 15)), false, true);
		SpawnBonus(eBonusType.BONUS_COIN_100, new Vector3(spawn_pos.x + UnityEngine.Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + UnityEngine.Random.Range(-15, 15)), false, true);
		SpawnBonus(eBonusType.BONUS_COIN_100, new Vector3(spawn_pos.x + UnityEngine.Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + UnityEngine.Random.Range(-15, 15)), false, true);
		yield return null;
		SpawnBonus(eBonusType.BONUS_COIN_50, new Vector3(spawn_pos.x + UnityEngine.Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + UnityEngine.Random.Range(-15, 15)), false, true);
		SpawnBonus(eBonusType.BONUS_COIN_50, new Vector3(spawn_pos.x + UnityEngine.Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + UnityEngine.Random.Range(-15, 15)), false, true);
		SpawnBonus(eBonusType.BONUS_COIN_50, new Vector3(spawn_pos.x + UnityEngine.Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + UnityEngine.Random.Range(-15, 15)), false, true);
		yield return null;
		SpawnBonus(eBonusType.BONUS_COIN_50, new Vector3(spawn_pos.x + UnityEngine.Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + UnityEngine.Random.Range(-15, 15)), false, true);
		SpawnBonus(eBonusType.BONUS_COIN_10, new Vector3(spawn_pos.x + UnityEngine.Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + UnityEngine.Random.Range(-15, 15)), false, true);
		SpawnBonus(eBonusType.BONUS_COIN_10, new Vector3(spawn_pos.x + UnityEngine.Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + UnityEngine.Random.Range(-15, 15)), false, true);
		yield return null;
		SpawnBonus(eBonusType.BONUS_COIN_10, new Vector3(spawn_pos.x + UnityEngine.Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + UnityEngine.Random.Range(-15, 15)), false, true);
		SpawnBonus(eBonusType.BONUS_COIN_10, new Vector3(spawn_pos.x + UnityEngine.Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + UnityEngine.Random.Range(-15, 15)), false, true);
		SpawnBonus(eBonusType.BONUS_COIN_10, new Vector3(spawn_pos.x + UnityEngine.Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + UnityEngine.Random.Range(-15, 15)), false, true);
		yield return null;
		SpawnBonus(eBonusType.BONUS_COIN_10, new Vector3(spawn_pos.x + UnityEngine.Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + UnityEngine.Random.Range(-15, 15)), false, true);
		SpawnBonus(eBonusType.BONUS_COIN_10, new Vector3(spawn_pos.x + UnityEngine.Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + UnityEngine.Random.Range(-15, 15)), false, true);
		SpawnBonus(eBonusType.BONUS_COIN_10, new Vector3(spawn_pos.x + UnityEngine.Random.Range(-15, 15), spawn_pos.y, spawn_pos.z + UnityEngine.Random.Range(-15, 15)), false, true);
		
		m_spawn_enabled = was_spawn_enabled;
	}
	
	/// <summary>
	/// Blocks every later SpawnBonus call until SpawnBossBonus or SpawnMultiCoinsBonus sets the
	/// flag again.
	/// </summary>
	public virtual void OnBonusSpawnDisable() {
		m_spawn_enabled = false;
	}
	
	/// <summary>
	/// Works in three stages: resolve a coin request against its budget, turn anything else into a
	/// random pick, then move the point onto the player plane, clamp it to the view and emit it.
	/// </summary>
	public virtual void SpawnBonus(eBonusType bonus_type, Vector3 spawn_pos, bool ground_bonus, bool ignore_coins_cnt) {
		if( !m_spawn_enabled )
			return;
		
		int bonus_value = 10;
		
		// Relies on the enum order from GROUND_COIN_200 to GROUND_COIN_10. The requested value (10
		// by default) is capped by the remaining ground budget. For example, a budget of 70 and a
		// request for 100 give 70, which spawns a 50 coin and leaves 20. The budget is above 10
		// and the value is at least 10, so the amount subtracted never exceeds the budget.
		if( ground_coins_cnt > 10 && bonus_type >= eBonusType.BONUS_GROUND_COIN_200 && bonus_type <= eBonusType.BONUS_GROUND_COIN_10 ) {
			ground_bonus = true;
			switch(bonus_type) {
				case eBonusType.BONUS_GROUND_COIN_200: bonus_value = 200; break;
				case eBonusType.BONUS_GROUND_COIN_100: bonus_value = 100; break;
				case eBonusType.BONUS_GROUND_COIN_50: bonus_value = 50; break;
			}
			bonus_value = Mathf.Min(ground_coins_cnt, bonus_value);
			if( bonus_value >= 200 ) {
				bonus_type = eBonusType.BONUS_COIN_200;
				ground_coins_cnt -= 200;
			}
			else if( bonus_value >= 100 ) {
				bonus_type = eBonusType.BONUS_COIN_100;
				ground_coins_cnt -= 100;
			}
			else if( bonus_value >= 50 ) {
				bonus_type = eBonusType.BONUS_COIN_50;
				ground_coins_cnt -= 50;
			}
			else {
				bonus_type = eBonusType.BONUS_COIN_10;
				ground_coins_cnt -= 10;
			}
		}
		else {
			// ignore_coins_cnt skips both the budget check and the decrement. Any request that is
			// not a coin type, or whose budget is 10 or less, becomes BONUS_RANDOM.
			if((coins_cnt > 10 || ignore_coins_cnt) && 
				(bonus_type >= eBonusType.BONUS_COIN_10 && bonus_type <= eBonusType.BONUS_COIN_200) ) {
					switch(bonus_type) {
					case eBonusType.BONUS_COIN_200: bonus_value = 200; break;
					case eBonusType.BONUS_COIN_100: bonus_value = 100; break;
					case eBonusType.BONUS_COIN_50: bonus_value = 50; break;
				}
				if( !ignore_coins_cnt )
					bonus_value = Mathf.Min(coins_cnt, bonus_value);
				if( bonus_value >= 200 ) {
					bonus_type = eBonusType.BONUS_COIN_200;
					if( !ignore_coins_cnt )
						coins_cnt -= 200;
				}
				else if( bonus_value >= 100 ) {
					bonus_type = eBonusType.BONUS_COIN_100;
					if( !ignore_coins_cnt )
						coins_cnt -= 100;
				}
				else if( bonus_value >= 50 ) {
					bonus_type = eBonusType.BONUS_COIN_50;
					if( !ignore_coins_cnt )
						coins_cnt -= 50;
				}
				else {
					bonus_type = eBonusType.BONUS_COIN_10;
					if( !ignore_coins_cnt )
						coins_cnt -= 10;
				}
			} else
				bonus_type = eBonusType.BONUS_RANDOM;
		}
		
		if( bonus_type == eBonusType.BONUS_RANDOM ) {
			// Remaining z distance from the camera to the end point; it shrinks as the camera
			// advances.
			float end_pos_z = m_end_pos_z - camera_movement.s_camera_pos.z;
			
			if( ground_bonus ) {
				// The upper bound of the roll depends on the budget: 5 for 100 and above, 4 for 50
				// and above, otherwise 2. The integer Random.Range excludes its maximum, so the
				// roll runs from 0 to the bound. With a budget of 60 the roll is 0 to 4: 3 or 4
				// gives a 50 coin and 0 to 2 gives a 10 coin. The roll never reaches 7, so ground
				// picks are at most 100.
				if( ground_coins_cnt > 10 && !(end_pos_z >= m_ground_coins_spawn_dist * ground_coins_cnt) ) {
					int coins_coeff = (int)Mathf.Min(ground_coins_cnt, 201.0f);
					int coins_type = 2;
					if( coins_coeff >= 200 )
						coins_type = 5;
					else if( coins_coeff >= 100 )
						coins_type = 5;
					else if( coins_coeff >= 50 )
						coins_type = 4;
					coins_type = (int)UnityEngine.Random.Range(0, coins_type + 1);
					if( coins_type >= 7 ) {
						bonus_type = eBonusType.BONUS_COIN_200;
						ground_coins_cnt -= 200;
					}
					else if( coins_type >= 5 ) {
						bonus_type = eBonusType.BONUS_COIN_100;
						ground_coins_cnt -= 100;
					}
					else if( coins_type >= 3 ) {
						bonus_type = eBonusType.BONUS_COIN_50;
						ground_coins_cnt -= 50;
					}
					else {
						bonus_type = eBonusType.BONUS_COIN_10;
						ground_coins_cnt -= 10;
					}
				}
				// A ground pick that got no coin falls back to points.
				if( bonus_type == eBonusType.BONUS_RANDOM )
					bonus_type = eBonusType.BONUS_POINTS;
				}
				else {
					// Checks are tried in the order health, weapon, life, coins. Each special
					// pickup needs m_spawned_cnt at or below 1 and resets it to 2, while each coin
					// or points pick lowers it by one. That means at least one coin or points
					// spawn comes between specials, and the first random pick of a level, starting
					// from 2, is never special. Each special also needs the player to lack it and
					// the same type not to be on screen already.
					if( health_cnt != 0 && m_spawned_cnt <= 1 && player_controller.s_instance.health < 90 && end_pos_z < m_health_spawn_dist * health_cnt && 
						!BonusParticler.s_instance.IsBonusTypeSpawned(eBonusType.BONUS_HEALTH) ) {
							bonus_type = eBonusType.BONUS_HEALTH;
							health_cnt--;
							m_spawned_cnt = 2;
					}
					else if( weapon_cnt != 0 && m_spawned_cnt <= 1 && player_controller.s_instance.weapon_upgrade < player_controller.s_instance.GetMaxWeaponUpgrade() && end_pos_z < m_weapon_spawn_dist * weapon_cnt && 
						!BonusParticler.s_instance.IsBonusTypeSpawned(eBonusType.BONUS_WEAPON) ) {
							bonus_type = eBonusType.BONUS_WEAPON;
							weapon_cnt--;
							m_spawned_cnt = 2;
					}
					else if( life_cnt != 0 && m_spawned_cnt <= 1 && player_controller.s_instance.lifes_cnt.ToInt() < player_controller.s_max_lifes_cnt && end_pos_z < m_life_spawn_dist * life_cnt && 
						!BonusParticler.s_instance.IsBonusTypeSpawned(eBonusType.BONUS_LIFE) ) {
							bonus_type = eBonusType.BONUS_LIFE;
							life_cnt--;
							m_spawned_cnt = 2;
					}
					else if( coins_cnt > 10 && end_pos_z < m_coins_spawn_dist * coins_cnt ) {
						int coins_coeff = (int)Mathf.Min(coins_cnt, 201.0f);
						int coins_type = 2;
						if( coins_coeff >= 200 )
							coins_type = 7;
						else if( coins_coeff >= 100 )
							coins_type = 6;
						else if( coins_coeff >= 50 )
							coins_type = 4;
						
						coins_type = (int)UnityEngine.Random.Range(0, coins_type + 1);
						if( coins_type >= 7 ) {
							bonus_type = eBonusType.BONUS_COIN_200;
							coins_cnt -= 200;
						}
						else if( coins_type >= 5 ) {
							bonus_type = eBonusType.BONUS_COIN_100;
							coins_cnt -= 100;
						}
						else if( coins_type >= 3 ) {
							bonus_type = eBonusType.BONUS_COIN_50;
							coins_cnt -= 50;
						}
						else {
							bonus_type = eBonusType.BONUS_COIN_10;
							coins_cnt -= 10;
						}
						if( m_spawned_cnt != 0 )
							m_spawned_cnt--;
					}
					if( bonus_type == eBonusType.BONUS_RANDOM ) {
						bonus_type = eBonusType.BONUS_POINTS;
						if( m_spawned_cnt != 0 )
							m_spawned_cnt--;
					}
				}
			}
		
		if( bonus_type != eBonusType.BONUS_NONE ) {
			// A point more than 3 units off the player plane is moved along the line from the
			// camera through it onto the plane, so it keeps its place on screen. Without the
			// spline camera it is pushed 5 units forward in z. If the ray misses, only the height
			// is snapped.
			if( Mathf.Abs(spawn_pos.y - player_controller.s_player_height) > 3.0f ) {
				Vector3 dir = spawn_pos - camera_movement.s_camera_pos;
				dir.Normalize();
				Ray spawn_ray = default(Ray);
				spawn_ray.origin = camera_movement.s_camera_pos;
				spawn_ray.direction = dir;
				float isect_dist = 0;
				if( player_controller.s_player_plane.Raycast(spawn_ray, out isect_dist) ) {
					spawn_pos = spawn_ray.GetPoint(isect_dist);
					
					if( !camera_movement.s_spline_cam )
						spawn_pos.z += 5;
				}
				else
					spawn_pos.y = player_controller.s_player_height;
			}
			else
				spawn_pos.y = player_controller.s_player_height;
			
			// Builds the limits in a frame that has the camera's position and horizontal heading.
			// The x half-width is the death zone plus a margin: 40 times the aspect ratio in
			// landscape, 30 in portrait. The z limits also come from the camera position and
			// offset. Both corners are moved to world space, and the spawn point is clamped per
			// axis between them.
			if( !camera_movement.s_spline_cam ) {
				Vector3 bottom_left = default(Vector3);
				Vector3 upper_right = default(Vector3);
				if( PlatformUtils.IsLandscape() ) {
					bottom_left.x = -player_controller.s_instance.camera_out_death_zone - GUIMy.s_aspect_ratio * 40;
					upper_right.x = player_controller.s_instance.camera_out_death_zone + GUIMy.s_aspect_ratio * 40;
				}
				else {
					bottom_left.x = -player_controller.s_instance.camera_out_death_zone - 30;
					upper_right.x = player_controller.s_instance.camera_out_death_zone + 30;
				}
				bottom_left.z = -camera_movement.s_camera_pos.z + 10.0f + camera_movement.s_landscape_z_offset;
				upper_right.z = camera_movement.s_camera_pos.z + 140.0f;
				bottom_left.y = 0;
				upper_right.y = 0;
				Matrix4x4 view_xz = default(Matrix4x4);
				var cam_dir = camera_movement.s_camera_transform.forward;
				cam_dir.y = 0;
				cam_dir.Normalize();
				view_xz.SetTRS(camera_movement.s_camera_transform.position, Quaternion.LookRotation(cam_dir, Vector3.up), Vector3.one);
				bottom_left = view_xz.MultiplyPoint3x4(bottom_left);
				upper_right = view_xz.MultiplyPoint3x4(upper_right);
				spawn_pos.x = Mathf.Clamp(spawn_pos.x, bottom_left.x, upper_right.x);
				spawn_pos.z = Mathf.Clamp(spawn_pos.z, bottom_left.z, upper_right.z);
			}
			
			// Hands the resolved type and final position to the particle system, which shows the
			// bonus.
			BonusParticler.s_instance.EmitBonusParticle(bonus_type, spawn_pos);
		}
	}
}
