/*
 * Spawns a configured group of enemies one after another and places, animates and arms each one,
 * then tracks which of them are still alive. OnTriggerEnterMy filters the attack by game mode and
 * difficulty and then starts the SpawnAll coroutine, which calls Respawn once per attacker with
 * spawn_delay seconds between calls. Respawn picks a formation slot, gets an instance from
 * EnemyInfo.SpawnEnemy, sets its position, clip, weapons and formation movement, and starts any
 * child attacks pinned to it. Spawned enemies report back through SpawnedDestroyed, which frees
 * their slot, may respawn for dynamic attach, and grants the bonus once the alive count reaches
 * zero. Start must run before any spawn, and SurvivalInit resets the placement and slot state so
 * the attack can be reused in survival mode.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
	public class attack_spline : MonoBehaviour
	{
		public  AnimationClip anim_clip ;
		/// <summary>
		/// Template enemy; when it is inactive in the hierarchy, Awake swaps it for a new instance
		/// made from it.
		/// </summary>
		public  SplineControllerEx attacker ;
		/// <summary>
		/// Extra enemy types that Respawn cycles through together with attacker.
		/// </summary>
		public  SplineControllerEx[] attackers_list ;
		public  int attacker_count  = 1;
		public  float spawn_delay  = 1f;
		public  float health ;
		public  EnemyWeaponType weapon_type  = EnemyWeaponType.EWT_DEFAULT;
		public  int shoots_cnt  = 1;
		public  float shoot_firerate ;
		public  float shoot_time ;
		public  float shoot_delay ;
		public  float shoot_delay_add ;
		public  ShootDirectionType shoot_direction  = ShootDirectionType.WEAPON_DEFINED;
		public  float shoot_rotation ;
		public  float shoot_rotation_spread ;
		public  EnemyWeaponType weapon2_type  = EnemyWeaponType.EWT_DEFAULT;
		public  bool alternate_weapons ;
		public  float shoot2_firerate ;
		public  float shoot2_time ;
		public  float shoot2_delay ;
		public  float shoot2_delay_add ;
		public  ShootDirectionType shoot2_direction  = ShootDirectionType.WEAPON_DEFINED;
		public  float shoot2_rotation ;
		public  float shoot2_rotation_spread ;
		public  float turret_delay ;
		public  float anim_speed  = 1f;
		public  float anim_start_time ;
		/// <summary>
		/// Zero, or any value that Start finds negative or longer than anim_clip, means play to the
		/// end of the clip.
		/// </summary>
		public  float anim_stop_time ;
		public  float anim_start_delay ;
		public  float anim_pause_time ;
		public  float anim_pause_time_rand ;
		public  float anim_pause_sustain ;
		public  float anim_pause_blend_time  = 1f;
		public  float anim_pause_speed ;
		public  float survival_attack_delay ;
		public  float survival_next_attack_delay ;
		public  Vector3 pos_shift  = Vector3.zero;
		public  Vector3 rot_shift  = Vector3.zero;
		public  Vector3 wide_pos_offset  = Vector3.zero;
		public  eFallFrequencyType fall_frequency  = eFallFrequencyType.FFT_AUTO;
		public  bool use_animation_scene_root ;
		/// <summary>
		/// Anchor for spawn placement; Start hides its object and may replace it with the scene
		/// root, a formation position or the first child.
		/// </summary>
		public  Transform spline_pos_trans ;
		public  bool rotate_to_player ;
		public  bool destroyable_path ;
		public  float destroyable_time  = 1f;
		public  float undestroyable_time ;
		public  bool use_camera_collider  = true;
		public  bool dynamic_attach ;
		public  eAnimEndState anim_end_state  = eAnimEndState.AES_DEFAULT;
		public  eAppearEffect enter_effect  = eAppearEffect.AE_NONE;
		public  attack_spline[] childs_attacks ;
		/// <summary>
		/// -1 means not pinned; any other value indexes the parent enemy's pin_list.
		/// </summary>
		public  int pin_index  = -1;
		public  eBonusType bonus_type  = eBonusType.BONUS_COIN;
		public  eDogFightType dog_fight_type  = eDogFightType.DFT_NONE;
		public  float dog_fight_time ;
		public  int survival_delay_cnt ;
		public  bool arcade  = true;
		public  bool survival  = true;
		public  bool easy_difficulty  = true;
		public  bool medium_difficulty  = true;
		public  bool hard_difficulty  = true;
		private float time_offset ;
		private EnemyInfo m_enemy_info ;
		/// <summary>
		/// Attackers still to spawn; SpawnAll counts it down to zero, and SetAttackerCount sets it
		/// again.
		/// </summary>
		private int m_attacker_cnt  = 1;
		/// <summary>
		/// Spawned attackers not yet destroyed; set in SpawnAll and decremented in
		/// SpawnedDestroyed.
		/// </summary>
		private int m_alive_cnt ;
		/// <summary>
		/// One slot per formation position or attacker, holding the live controller or null; it is
		/// only created when UseSpawnedList is true in Start.
		/// </summary>
		private SplineControllerEx[] m_spawned_attacker_list ;
		/// <summary>
		/// Rotation added to each further attacker; grows by rot_shift per spawn and is cleared in
		/// SpawnAll.
		/// </summary>
		private Vector3 m_rot_offset  = Vector3.zero;
		private bool m_path_destroyed ;
		/// <summary>
		/// pos_shift turned into world direction by spline_pos_trans, added to m_anim_pos_offset
		/// after each spawn when there is no formation.
		/// </summary>
		private Vector3 m_pos_shift_tr  = Vector3.zero;
		private EnemyInfo m_parent_enemy_info ;
		/// <summary>
		/// Clip time reached by the first dynamically attached attacker, so later spawns can join
		/// part way through the clip.
		/// </summary>
		private float m_dynamic_attach_anim_time ;
		private Vector3 m_anim_pos_offset  = Vector3.zero;
		/// <summary>
		/// 0 means the next spawn gets the primary weapon, 1 means it gets the secondary weapon,
		/// when alternate_weapons is set.
		/// </summary>
		private int m_switch_weapon_ix ;
		/// <summary>
		/// 0 means the next spawn uses attacker; a value n above zero means attackers_list[n-1].
		/// </summary>
		private int m_attacker_ix ;
		public  AttackFormation m_attack_formation ;
		private FollowCamera m_follow_camera ;
		[System.NonSerializedAttribute]
		static private WeaponAttackParams s_weapon_attack_params  = new WeaponAttackParams();
		/// <summary>
		/// Spawns that still receive weapon settings; Respawn decrements it once per successful
		/// spawn.
		/// </summary>
		private int m_shoots_cnt  = 1;
		/// <summary>
		/// Start index for the search for a free slot in a non-random formation, rotated so that
		/// spawns move through the positions.
		/// </summary>
		private int m_formation_spawned_ix ;
		[System.NonSerializedAttribute]
		static public bool s_level_part_spawning_hack ;
		/// <summary>
		/// Clip time and formation time of the last destroyed attacker, used by a replacement
		/// spawned behind a follow camera.
		/// </summary>
		private float m_destroyed_anim_time ;
		private float m_destroyed_formation_time ;
		private Trigger m_on_spawned_detroyed_trigger ;
		
		public virtual void  Awake (){
			if(attacker && (!attacker.gameObject.activeInHierarchy))
			{
				// Replacing an inactive template with an instance lets Start read EnemyInfo from
				// an object that is ready to use.
				attacker = EnemyManager.CreatePrefabInstance(attacker);
			}
		}
		
		public virtual void  Start (){
			attack_spline self = this;
		
			if(attacker)
			{
				m_enemy_info = attacker.GetEnemyInfo();
			}
			m_attacker_cnt = attacker_count;
			m_follow_camera = GetComponent(typeof(FollowCamera)) as FollowCamera;
			// The difficulty bonus is only added when the attack shoots at all, so an attack with
			// zero shots stays without weapons.
			if(shoots_cnt > 0)
			{
				shoots_cnt += globals.s_diff_enemy_bullets_cnt_add;
			}
			m_shoots_cnt = shoots_cnt;
			if(spline_pos_trans)
			{
				// The anchor object is only used as a transform, so it is hidden.
				spline_pos_trans.gameObject.SetActive(false);
			}
			if(!spline_pos_trans && use_animation_scene_root)
			{
				spline_pos_trans = AnimationSceneRoot.s_scene_root;
			}
			// With a formation, position 0 gives the first placement; Respawn later moves to the
			// slot it chooses.
			if(m_attack_formation)
			{
				Transform formation_pos_tr = m_attack_formation.GetPosTransform(0);
				if(formation_pos_tr)
				{
					if(use_animation_scene_root)
					{
						m_anim_pos_offset = formation_pos_tr.localPosition;
					}
					else
					{
						spline_pos_trans = formation_pos_tr;
					}
				}
			}
			else
			{
				// Takes the first child only: it becomes the anchor, or gives the position offset
				// when an anchor exists and the scene root is in use. If an anchor exists and the
				// scene root is not in use, no child is used.
				foreach (Transform child1  in transform) {
					if(spline_pos_trans)
					{
						if(use_animation_scene_root)
						{
							m_anim_pos_offset = child1.localPosition;
							break;
						}
					}
					else
					{
						spline_pos_trans = child1;
						break;
					}
					
				}
				if(spline_pos_trans)
				{
					m_pos_shift_tr = spline_pos_trans.TransformDirection(pos_shift);
				}
			}
			if(PlatformUtils.IsLandscape())
			{
				m_anim_pos_offset += wide_pos_offset;
			}
			if(self.UseSpawnedList())
			{
				// The list must cover every formation position and every attacker; e.g. 5
				// formation positions and attacker_count 3 give 5 slots, 2 positions and 4
				// attackers give 4.
				int list_len = (!m_attack_formation || (m_attack_formation.m_pos_list).Length <= m_attacker_cnt) ? m_attacker_cnt : (m_attack_formation.m_pos_list).Length;
				m_spawned_attacker_list = new SplineControllerEx[(list_len)];
				for(int i  = 0; i < (list_len); i++)
				{
					m_spawned_attacker_list[i] = null;
				}
			}
			// Written as negated comparisons so that NaN is also reset to 0.
			if(!(anim_start_time >= 0))
			{
				anim_start_time = 0;
			}
			if(!(anim_stop_time >= 0))
			{
				anim_stop_time = 0;
			}
			// A stop time beyond the clip falls back to 0, which later means the full clip length.
			if(anim_clip && (!(anim_stop_time <= anim_clip.length)))
			{
				anim_stop_time = 0;
			}
		}
		
		/// <summary>
		/// The slot list is needed whenever attackers must be found again: for a destroyable path,
		/// for a formation or for a follow camera.
		/// </summary>
		private bool UseSpawnedList (){
			bool result  = destroyable_path;
			if(!result)
			{
				result = (m_attack_formation) != null ;
			}
			if(!result)
			{
				result = (m_follow_camera) != null ;
			}
			return (result);
		}
		
		public virtual void  OnTriggerEnterMy (){
			if(!attacker)
			{
				return ;
			}
			if((globals.s_game_mode == (int)eGameMode.GM_SURVIVE) && arcade)
			{
				// skip attacks not meant for survival, and planes or airships
				if((!survival) || (m_enemy_info && ((m_enemy_info.IsAirplane()) || (m_enemy_info.GetEnemyType() == eEnemyType.AIRSHIP))))
				{
					return ;
				}
			}
			
			// In survival mode, an attack flagged arcade still spawns only if it is flagged survival
			// and is neither an airplane nor an airship (GameplaySurvival sends those). In arcade
			// mode, attacks without the arcade flag are skipped.
			if((globals.s_game_mode == (int)eGameMode.GM_ARCADE) && (!arcade))
			{
				return ;
			}
			// Each difficulty flag can exclude this attack at that difficulty; the three checks
			// are independent.
			if(((eDifficulty)(globals.GetDifficultyModulo()) == (eDifficulty.EASY)) && (!easy_difficulty))
			{
				return ;
			}
			if(((eDifficulty)(globals.GetDifficultyModulo()) == (eDifficulty.MEDIUM)) && (!medium_difficulty))
			{
				return ;
			}
			if(((eDifficulty)(globals.GetDifficultyModulo()) == (eDifficulty.HARD)) && (!hard_difficulty))
			{
				return ;
			}
			StartCoroutine(SpawnAll());
		}
		
		public virtual void  Respawn (){
			attack_spline self = this;

			EnemyInfo spl_info  = null;
			int formation_ix  = 0;
			if(self.UseSpawnedList())
			{
				if(m_attack_formation && (m_attack_formation.random))
				{
					// A random start offset with a cyclic search gives a random free slot; if no
					// slot is free, formation_ix stays 0.
					int offset_ix  = Random.Range(0, (m_spawned_attacker_list).Length);
					for(int i  = 0; i < (m_spawned_attacker_list).Length; i++)
					{
						int i_new  = (i + offset_ix) % (m_spawned_attacker_list).Length;
						if(m_spawned_attacker_list[i_new] == null)
						{
							formation_ix = i_new;
							break;
						}
					}
				}
				else
				{
					for(int i  = 0; i < (m_spawned_attacker_list).Length; i++)
					{
						int i_new  = (i + m_formation_spawned_ix) % (m_spawned_attacker_list).Length;
						if(m_spawned_attacker_list[i_new] == null)
						{
							formation_ix = i_new;
							break;
						}
					}
					// The start index only rotates when there are more positions than attackers;
					// e.g. 5 slots and 3 attackers start the searches at 0, 1, 2 and so on.
					if(m_attack_formation && ((m_spawned_attacker_list).Length > attacker_count))
					{
						m_formation_spawned_ix++;
						if(m_formation_spawned_ix >= (m_spawned_attacker_list).Length)
						{
							m_formation_spawned_ix = 0;
						}
					}
				}
			}else
			{
				// Without slots the index is the count already spawned: with attacker_count 3 and
				// m_attacker_cnt 3, 2, 1 this gives 0, 1, 2.
				formation_ix = Mathf.Clamp(attacker_count - m_attacker_cnt, 0, attacker_count - 1);
			}
			if(m_attack_formation)
			{
				Transform formation_pos_tr  = m_attack_formation.GetPosTransform(formation_ix);
				if(formation_pos_tr)
				{
					if(use_animation_scene_root)
					{
						m_anim_pos_offset = formation_pos_tr.localPosition;
						if(PlatformUtils.IsLandscape())
						{
							m_anim_pos_offset += wide_pos_offset;
						}
					}
					else
					{
						spline_pos_trans = formation_pos_tr;
					}
				}
			}
			if(((attackers_list != null) && (attackers_list.Length > 0)))
			{
				// if there is a list of different attackers, choose the next one on the list for each spawned attacker
				if(m_attacker_ix > 0)
				{
					m_enemy_info = ( attackers_list[m_attacker_ix - 1] ? (attackers_list[m_attacker_ix-1]).GetEnemyInfo() : null);
					m_attacker_ix++;
					if(m_attacker_ix > attackers_list.Length)
					{
						m_attacker_ix = 0;
					}
				}
				else
				{
					m_enemy_info = (attacker).GetEnemyInfo();
					m_attacker_ix = 1;
				}
			}
			if(m_enemy_info)
			{
				// If SpawnEnemy gives nothing, the spawn is dropped without using up shots or
				// shifting offsets.
				spl_info = m_enemy_info.SpawnEnemy();
				if(!spl_info)
				{
					return ;
				}
			}
			else
			{
				// Without EnemyInfo the template object itself is activated and told about this
				// attack, and none of the setup below runs.
				attacker.gameObject.SetActive(true);

				attacker.gameObject.SendMessage("OnSetAttackInfo", (this).gameObject, SendMessageOptions.DontRequireReceiver);
				return ;
			}
			
			// Messages, placement and pinning act on the child object when there is one, otherwise
			// on the spawned object.
			GameObject att_main_obj  = ( spl_info.child_obj ? spl_info.child_obj : spl_info.gameObject);
		
			att_main_obj.SendMessage("OnSpawn", null, SendMessageOptions.DontRequireReceiver);

			if(spl_info.m_child_destroyable)
			{
				spl_info.m_child_destroyable.SetSpawner(this);
				if(enter_effect != eAppearEffect.AE_NONE)
				{
					spl_info.m_child_destroyable.PlayEnterEffect(enter_effect);
				}
			}
			
			if(spl_info.m_ai_controller_spline)
			{
				if(dog_fight_type != eDogFightType.DFT_NONE)
				{
					spl_info.m_ai_controller_spline.StartDogFight(dog_fight_type, dog_fight_time, anim_start_delay);
				}
				// Spawn order used to stagger firing; shoot_delta spreads it over 0 to 1, e.g. 3
				// attackers give 0, 0.5 and 1.
				int shoot_attacker_ix  = Mathf.Clamp(attacker_count - m_attacker_cnt, 0, attacker_count);
				float shoot_delta  = (attacker_count <= 1) ? 0.5f : (shoot_attacker_ix * 1f / (attacker_count - 1));
				if((m_shoots_cnt > 0) && (m_switch_weapon_ix == 0))
				{
					// In arcade with several attackers the delay is at least 1 second plus 0.5 per
					// spawn order, e.g. shoot_delay 0.2 gives 1, 1.5, 2; otherwise shoot_delay_add
					// staggers it, clamped at 0.
					if((globals.s_game_mode == (int)eGameMode.GM_ARCADE) && (attacker_count > 1))
					{
						s_weapon_attack_params.SetParams(shoot_firerate, shoot_direction, shoot_rotation, shoot_rotation_spread,
						                                Mathf.Max(1, shoot_delay) + shoot_attacker_ix * 0.5f, shoot_time, shoot_delta);
					}else
					{
						s_weapon_attack_params.SetParams(shoot_firerate, shoot_direction, shoot_rotation, shoot_rotation_spread,
						                                Mathf.Max(0, shoot_delay + shoot_attacker_ix * shoot_delay_add), shoot_time, shoot_delta);
					}
					spl_info.m_ai_controller_spline.SetWeaponParams(s_weapon_attack_params, weapon_type);
				}
				// Without alternation both weapons are set on each armed attacker. With
				// alternation, an attacker at index 0 gets the primary weapon and the else branch
				// flips the index, and the next attacker gets the secondary weapon and resets it.
				if(((m_shoots_cnt > 0) && (weapon2_type != EnemyWeaponType.EWT_DEFAULT)) && ((m_switch_weapon_ix == 1) || (!alternate_weapons)))
				{
					s_weapon_attack_params.SetParams(shoot2_firerate, shoot2_direction, shoot2_rotation, shoot2_rotation_spread,
					                                Mathf.Max(0, shoot2_delay + shoot_attacker_ix * shoot2_delay_add), shoot2_time, shoot_delta);
					spl_info.m_ai_controller_spline.SetWeapon2ndParams(s_weapon_attack_params, weapon2_type);
					if(alternate_weapons)
					{
						m_switch_weapon_ix = 0;
					}
				}else if(((m_shoots_cnt > 0) && (weapon2_type != EnemyWeaponType.EWT_DEFAULT)) && (alternate_weapons))
				{
					m_switch_weapon_ix = 1;
				}
				if(turret_delay != 0)
				{
					spl_info.m_ai_controller_spline.SetTurretDelay(turret_delay);
				}
				spl_info.m_ai_controller_spline.SetFallFrequencyType(fall_frequency);
			}
			SplineControllerEx anim_controller  = spl_info.m_spline_controller;
			Animation anim  = spl_info.m_child_animation;
			Transform root_transform  = spl_info.m_root_transform;
			// Child attacks start once per spawned parent, each linked to this instance so that
			// they can pin to it.
			if(((childs_attacks != null) && (childs_attacks.Length > 0)))
			{
				for(int i  = 0; i < (childs_attacks).Length; i++)
				{
					childs_attacks[i].SetParentEnemyInfo(spl_info);
					StartCoroutine(childs_attacks[i].SpawnAll());
				}
			}
			
			bool pinned  = false;
			if(m_parent_enemy_info && (pin_index != -1))
			{
				// Pinning is used only when the parent really has a pin at pin_index; otherwise
				// the child is placed like any other spawn.
				if(((m_parent_enemy_info.m_ai_controller_spline.pin_list != null) && (((m_parent_enemy_info.m_ai_controller_spline.pin_list).Length > pin_index))))
				{
					pinned = true;
				}
			}
			if(anim_clip && anim)
			{
				if(spline_pos_trans)
				{
					// The root gets the world placement and the main object is zeroed under it, so
					// the clip animates relative to the anchor.
					root_transform.position = spline_pos_trans.position + m_anim_pos_offset;
					att_main_obj.transform.localPosition = Vector3.zero;
					att_main_obj.transform.localRotation = Quaternion.identity;
					if(rotate_to_player)
					{
						root_transform.rotation = Quaternion.LookRotation(player_controller.s_player_pos - root_transform.position);
					}else
					{
						if(m_rot_offset == Vector3.zero)
						{
							root_transform.rotation = spline_pos_trans.rotation;
						}else
						{
							root_transform.rotation = spline_pos_trans.rotation * Quaternion.Euler(m_rot_offset);
						}
					}
				}else
				{
					root_transform.position = Vector3.zero;
					root_transform.rotation = Quaternion.identity;
				}
				if(anim_controller)
				{
					anim_controller.StartAnimation();
					if(m_follow_camera)
					{
						if(spline_pos_trans)
						{
							// The camera offset moves pos_shift one step per formation index, e.g.
							// index 2 adds twice pos_shift.
							m_follow_camera.SetAttackOffset(spline_pos_trans.localPosition + spline_pos_trans.TransformDirection(pos_shift * formation_ix));
						}
						anim_controller.SetFollowCamera(m_follow_camera);
					}				
				}
				// Any clip already on the spawned object is replaced so that "anim_1" always
				// refers to this attack's clip.
				if(anim.GetClipCount() > 0)
				{
					anim.RemoveClip("anim_1");
				}
				anim.AddClip(anim_clip, "anim_1");
				anim["anim_1"].speed = anim_speed;
				// Following the camera loops the clip; otherwise it plays once and WaitForAnimEnd
				// handles the end.
				anim.wrapMode = !m_follow_camera ? WrapMode.Once : WrapMode.Loop;
				if(!pinned)
				{
					anim.Play("anim_1");
				}
				float anim_time  = anim_start_time;
				// Dynamic attach joins a running clip: after a destroyed airplane behind the
				// camera, its clip time is reused; other airplanes use the shared clock; other
				// enemies rewind by 3 × anim_speed, e.g. 5 + 1 - 3 = 3 at speed 1, never below 0.
				if(dynamic_attach)
				{
					if(m_enemy_info.IsAirplane())
					{
						if(m_follow_camera)
						{
							anim_time = m_destroyed_anim_time;
						}else
						{
							anim_time = m_dynamic_attach_anim_time + anim_start_time;
						}
					}else
					{
						anim_time = Mathf.Max(0, m_dynamic_attach_anim_time + anim_start_time - 3 * anim_speed);
					}
				}
				if(anim_time != 0)
				{
					anim["anim_1"].time = anim_time;
				}
				if(anim_controller)
				{
					if(m_follow_camera)
					{
						if(anim_start_delay != 0)
						{
							StartCoroutine(anim_controller.FollowingCameraWaitForAnimStart(anim_start_delay));
						}
						anim_controller.SetAnimEndState(anim_end_state);
					}else
					{
						if(anim_pause_time > 0)
						{
							// Pause point in scaled seconds, moved earlier for later formation
							// slots, e.g. pause 4, time 0, speed 2, slot 1, delay 0.5 gives 2 -
							// 0.5 = 1.5.
							float pause_time1  = ((anim_pause_time + Random.Range(-anim_pause_time_rand, anim_pause_time_rand)) - anim_time) / anim_speed - formation_ix * spawn_delay;
							float pause_time  = Mathf.Max(pause_time1, 0);
							float total_time  = ((anim_stop_time == 0) ? anim_clip.length : anim_stop_time);
							anim_controller.WaitForAnimEnd(total_time , (m_dynamic_attach_anim_time == 0) ? anim_start_delay : 0, pause_time, anim_pause_sustain, anim_pause_blend_time, anim_pause_speed, pinned);
						}else
						{
							// Remaining clip time in scaled seconds, e.g. clip 6, time 2, speed 2
							// gives 2; the start delay only applies before the dynamic clock has
							// started.
							float total_time1  = ((((anim_stop_time == 0) ? anim_clip.length : anim_stop_time) - anim_time) / anim_speed);
							anim_controller.WaitForAnimEnd(total_time1 , (m_dynamic_attach_anim_time == 0) ? anim_start_delay : 0, 0, 0, 0, 0, pinned);
						}
						anim_controller.SetAnimEndState(anim_end_state);
					}
				}
				
				if((dynamic_attach) && (!m_follow_camera))
				{
					spl_info.m_ai_controller_spline.StartDynamicAttach(anim_time);
				}
			}else if(spline_pos_trans)
			{
				root_transform.position = spline_pos_trans.position + m_anim_pos_offset;
				att_main_obj.transform.localPosition = Vector3.zero;
				att_main_obj.transform.localRotation = Quaternion.identity;
				if(rotate_to_player)
				{
					root_transform.rotation = Quaternion.LookRotation(player_controller.s_player_pos - root_transform.position);
				}else
				{
					if(m_rot_offset == Vector3.zero)
					{
						root_transform.rotation = spline_pos_trans.rotation;
					}else
					{
						root_transform.rotation = spline_pos_trans.rotation * Quaternion.Euler(m_rot_offset);
					}
				}
				// Without a clip the spawn only gets a zero wait, and only when it is not a dog
				// fight.
				if(anim_controller && (dog_fight_type == eDogFightType.DFT_NONE))
				{
					anim_controller.WaitForAnimEnd(0, 0, 0, 0, 0, 0, false);
				}
			}
			if(pinned)
			{
				// Reparenting after placement makes the pin transform decide the final position.
				att_main_obj.transform.parent = m_parent_enemy_info.m_ai_controller_spline.pin_list[pin_index];
				att_main_obj.transform.localPosition = Vector3.zero;
				att_main_obj.transform.localRotation = Quaternion.identity;
			}
			if(anim_controller && self.UseSpawnedList())
			{
				// Recording the slot lets SpawnedDestroyed and OnPathDestroy find this attacker;
				// attackers spawned after the path is destroyed get the flag at once.
				m_spawned_attacker_list[formation_ix] = anim_controller;
				StartCoroutine(anim_controller.SetCheckDestroyedTime(destroyable_time));
				if(m_path_destroyed)
				{
					anim_controller.SetPathDestroyed();
				}
			}
			// move formation
			if(spl_info.m_ai_controller_spline && m_attack_formation)
			{
				// if we need to lerp to another formation, start control controller
				// if this attacker is following the camera, and we need to lerp the camera to somewhere completely different, we need to lerp to another formation
				if(m_attack_formation.GetNextFormation()
				    || m_follow_camera)
				{
					// The formation time of a destroyed attacker lets its replacement continue the
					// lerp where it stopped.
					spl_info.m_ai_controller_spline.SetFormationTime(m_destroyed_formation_time);
					StartCoroutine(spl_info.m_ai_controller_spline.HandleFormationLerpCR(m_attack_formation, anim_speed, formation_ix, m_follow_camera));
				}
			}
			
			// set destroyable params
			if(spl_info.m_child_destroyable)
			{
				if(health != 0)
				{
					spl_info.m_child_destroyable.SetHealthMultiplyer(health);
				}
				spl_info.m_child_destroyable.SetUndestroyableTimeFromAttack(undestroyable_time);
			}
			// play camera collider sound
			if(spl_info && spl_info.camera_collider_obj)
			{
				spl_info.camera_collider_obj.SetActive(true);
				spl_info.camera_collider_obj.SendMessage("OnSpawn", null, SendMessageOptions.DontRequireReceiver);
			}
			// prepare data for next attacker
			if(m_shoots_cnt > 0)
			{
				m_shoots_cnt--;
			}
			// Without a formation each spawn moves one pos_shift further along; formation slots
			// give their own positions instead.
			if(!m_attack_formation)
			{
				m_anim_pos_offset += m_pos_shift_tr;
			}
			m_rot_offset += rot_shift;
		}
		
		public virtual void  OnAnimatePlayer (){
			// The first slot's controller becomes the transform that drives the player; this needs
			// the list that Start creates when UseSpawnedList is true.
			if(m_spawned_attacker_list != null && (m_spawned_attacker_list.Length > 0))
			{
				Respawn();
				PlayerPlaneModel player_model  = player_controller.s_instance.GetActivePlaneModel();
				player_model.DeactivateAllWeapons();
				player_model.ActivateSidePlanes(true);
				player_model.DeactivateSideWeapons();
				player_controller.s_instance.SetAnimatedTransform(m_spawned_attacker_list[0].transform);
			}
		}
		
		public virtual void  OnAnimateWingmanLeft (){
			if(((m_spawned_attacker_list != null) && (m_spawned_attacker_list.Length > 0)))
			{
				Respawn();
				// Same as OnAnimatePlayer but for a side plane; true selects the left one and
				// false the right one.
				player_controller.s_instance.GetActivePlaneModel().SetSidePlanesAnimatedTransform(m_spawned_attacker_list[0].transform, true);
			}
		}
		
		public virtual void  OnAnimateWingmanRight (){
			
			if(((m_spawned_attacker_list != null) && (m_spawned_attacker_list.Length > 0)))
			{
				Respawn();
				player_controller.s_instance.GetActivePlaneModel().SetSidePlanesAnimatedTransform(m_spawned_attacker_list[0].transform, false);
			}
		}
		
		public  virtual void  SetShootsCount (object _shoots_cnt ){
			// Unboxes, so the argument must be a boxed int; SurvivalInit passes each child's
			// shoots_cnt.
			m_shoots_cnt = (int)_shoots_cnt;
		}
		
		public virtual IEnumerator HandleFollowCameraCR (){
			// Counts the camera stay time down to 1 second; SpawnedDestroyed only respawns while
			// it is above 1.5.
			while(m_follow_camera.follow_camera_stay_time > 1)
			{
				m_follow_camera.follow_camera_stay_time -= Time.deltaTime;
				yield return null;
			}
		}
		
		public virtual IEnumerator SpawnAll (){
			attack_spline self = this;

			if(s_level_part_spawning_hack) { 
			yield return null;
		}
		// Child attacks are spawned from Respawn, so their alive counts are set here before any of
		// them is spawned.
		if(childs_attacks != null && (childs_attacks.Length > 0))
		{
			for(int i  = 0; i < (childs_attacks).Length; i++)
			{
				childs_attacks[i].m_alive_cnt = childs_attacks[i].m_attacker_cnt;
			}
		}
		m_rot_offset = Vector3.zero;
		m_dynamic_attach_anim_time = 0;
		m_alive_cnt = m_attacker_cnt;
		// Dynamic attach behind a follow camera spawns every attacker at spawn_delay intervals.
		// Otherwise it spawns one, then advances a shared clip clock so that SpawnedDestroyed can
		// put replacements at the running time.
		if(dynamic_attach)
		{
			if(m_attacker_cnt > 0 && anim_clip)
			{
				if(m_follow_camera)
				{
					while(m_attacker_cnt > 0)
					{
						Respawn();
						m_attacker_cnt--;
						yield return new WaitForSeconds(self.spawn_delay);
					}
					StartCoroutine(self.HandleFollowCameraCR());
				}else
				{
					Respawn();
					m_attacker_cnt--;
					yield return new WaitForSeconds(self.anim_start_delay);
					// Clock length in clip time, e.g. full clip 8 minus start 2 gives 6, which
					// takes 3 seconds at anim_speed 2.
					float end_anim_time  = ((anim_stop_time == 0) ? anim_clip.length : anim_stop_time) - anim_start_time;
					while(m_dynamic_attach_anim_time < end_anim_time)
					{
						m_dynamic_attach_anim_time += Time.deltaTime * anim_speed;
						yield return null;
					}
					// Once the clip is over, the flag is cleared and later destroys no longer
					// respawn; the flag stays cleared for any further SpawnAll.
					dynamic_attach = false;
				}
			}
		}else
		{
			// m_attacker_cnt runs down to 0 here; SetAttackerCount must set it again before a new
			// SpawnAll can spawn anything.
			while(m_attacker_cnt > 0)
			{
				Respawn();
				m_attacker_cnt--;
				yield return new WaitForSeconds(self.spawn_delay);
			}
		}
		}
		
		public virtual void  OnPathDestroy (){
			// This only runs when destroyable_path is set, and then UseSpawnedList made Start
			// create the list.
			if(destroyable_path)
			{
				m_path_destroyed = true;
				for(int i  = 0; i < (m_spawned_attacker_list).Length; i++)
				{
					if(m_spawned_attacker_list[i])
					{
						m_spawned_attacker_list[i].SetPathDestroyed();
					}
				}
			}
		}
		
		public virtual void  SetOnSpawnedDestroyedTrigger (Trigger _trigger ){
			m_on_spawned_detroyed_trigger = _trigger;
		}
		
		public virtual void  SpawnedDestroyed (GameObject _sender ){
			attack_spline self = this;
		
			m_destroyed_anim_time = 0;
			m_destroyed_formation_time = 0;
			if(self.UseSpawnedList())
			{
				for(int i  = 0; i < (m_spawned_attacker_list).Length; i++)
				{
					// Before the slot is freed, its clip and formation times are kept for a follow
					// camera replacement in Respawn.
					if(m_spawned_attacker_list[i] && ((m_spawned_attacker_list[i].gameObject) == _sender))
					{
						m_destroyed_anim_time = m_spawned_attacker_list[i].animation["anim_1"].time;
						m_destroyed_formation_time = (m_spawned_attacker_list[i].GetComponent("ai_controller_spline") as ai_controller_spline).GetFormationTime();
						m_spawned_attacker_list[i] = null;
						break;
					}
				}
			}
			if(m_enemy_info && ( System.Convert.ToBoolean(m_enemy_info.IsFriend()) == false))
			{
				m_enemy_info.IncrementKilledCounter();
			}
 
			// Dynamic attach replaces the destroyed attacker: behind the camera while more than
			// 1.5 seconds of stay remain, otherwise while attackers are left to spawn.
			if(dynamic_attach)
			{
				if(m_follow_camera)
				{
					if(m_follow_camera.follow_camera_stay_time > 1.5f)
					{
						Respawn();
					}
				}else if(m_attacker_cnt > 0)
				{
					Respawn();
					m_attacker_cnt--;
				}
			}
			m_alive_cnt--;
			// Reaches zero once after every spawned attacker is destroyed; the bonus drops where
			// the last one died, except for friendly enemies.
			if(m_alive_cnt == 0)
			{
				if( !(m_enemy_info && ( System.Convert.ToBoolean(m_enemy_info.IsFriend())))) 
				{
					bonus.SpawnBonus(bonus_type, _sender.transform.position);
				}
				
				// stats formation killed
				if(attacker_count > 1)
				{
					if(m_enemy_info && m_enemy_info.IsAirplane())
					{
						Stats.StatsEnemyKilled(eEnemyType.FORMATION);
					}
				}
				
			}
			if(globals.IsSurvival() && GameplaySurvival.s_instance)
			{
				// Survival is told on each destroy that leaves two or fewer alive, not just on the
				// last one.
				if(m_alive_cnt <= 2)
				{
					GameplaySurvival.s_instance.AllAttackersDestroyed(this);
				}
			}
			if(m_on_spawned_detroyed_trigger)
			{
				m_on_spawned_detroyed_trigger.OnSpawnedDestroyed();
			}
		}
		
		public  virtual void  SetAttackerCount (float _attacker_cnt ){
			m_attacker_cnt = (int)_attacker_cnt;
		}
		
		// survival
		public virtual float GetTotalAttackTime (){
			float result  = 0;
			if(m_follow_camera)
			{
				// Uses m_attacker_cnt, the count still to spawn, so it is only meaningful before
				// SpawnAll or after SetAttackerCount. Example without camera: clip 10, speed 2,
				// start delay 1, spawn delay 0.5, 3 attackers gives 5 + 1 + 1 = 7, plus
				// survival_next_attack_delay.
				result = m_follow_camera.follow_camera_stay_time + m_follow_camera.follow_lerp_time * 1.5f + spawn_delay * (m_attacker_cnt - 1);
			}else if(anim_clip && (anim_speed != 0))
			{
				result = anim_clip.length / anim_speed + anim_start_delay + spawn_delay * (m_attacker_cnt - 1);
			}else if((dog_fight_type != eDogFightType.DFT_NONE) && (dog_fight_time != 0))
			{
				// Dog fights subtract 5 seconds from the total, e.g. 20 seconds with one attacker
				// gives 15.
				result = dog_fight_time + spawn_delay * (m_attacker_cnt - 1) - 5f;
			}
			result += survival_next_attack_delay;
			return (result);
		}
		
		public virtual void SetNextSurvivalWeapon (){
			if((!m_enemy_info) || (!m_enemy_info.m_ai_controller_spline))
			{
				return ;
			}
			// The AI controller picks the weapon that follows the current one, and it takes effect
			// at the next Respawn.
			weapon_type = (EnemyWeaponType)(m_enemy_info.m_ai_controller_spline.GetNextWeapon((int)weapon_type));
		}
		
		public virtual void SetParentEnemyInfo (EnemyInfo _enemy_info ){
			m_parent_enemy_info = _enemy_info;
		}
		
		public virtual AttackFormation GetAttackFormation (){
			return (m_attack_formation);
		}
		
		public virtual void SetAttackFormation (AttackFormation _attack_formation ){
			m_attack_formation = _attack_formation;
		}
		
		public virtual void SurvivalInit (){
			attack_spline self = this;

			// Does the same placement as Start, but first clears the offset that earlier spawns
			// moved along.
			m_anim_pos_offset = Vector3.zero;
			if(m_attack_formation)
			{
				Transform formation_pos_tr  = m_attack_formation.GetPosTransform(0);
				if(formation_pos_tr)
				{
					if(use_animation_scene_root)
					{
						m_anim_pos_offset = formation_pos_tr.localPosition;
					}
					else
					{
						spline_pos_trans = formation_pos_tr;
					}
				}
			}
			else
			{
			foreach (Transform child2  in transform) {
				if(spline_pos_trans)
				{
					if(use_animation_scene_root)
					{
						m_anim_pos_offset = child2.localPosition;
						break;
					}
				}
				else
				{
					spline_pos_trans = child2;
					break;
				}
				
			}
			if(spline_pos_trans)
			{
				m_pos_shift_tr = spline_pos_trans.TransformDirection(pos_shift);
			}
			}
			if(PlatformUtils.IsLandscape())
			{
				m_anim_pos_offset += wide_pos_offset;
			}
			m_destroyed_anim_time = 0;
			m_destroyed_formation_time = 0;
			m_formation_spawned_ix = 0;
			if(self.UseSpawnedList())
			{
				// Clearing every slot lets the next run fill the formation from scratch;
				// m_formation_spawned_ix was reset above for the same reason.
				for(int i  = 0; i < (m_spawned_attacker_list).Length; i++)
				{
					m_spawned_attacker_list[i] = null;
				}
			}
			if(childs_attacks != null && (childs_attacks.Length > 0))
			{
				for(int i  = 0; i < (childs_attacks).Length; i++)
				{
					// Child attacks are reset to their configured shot counts without the
					// difficulty bonus that their Start added.
					childs_attacks[i].SetShootsCount(childs_attacks[i].shoots_cnt);
				}
			}
		}
		
	}
