/*
 * A pooled projectile: Awake caches transforms, builds the smoke child and explosion instances,
 * works out the maximum lifetime and disables the component. EmitBullet places and arms the
 * bullet, and AfterEmit starts its smoke and its homing and noise coroutines. Each call to
 * UpdateInternal steers, moves and hit-tests it for one frame. A hit, fuse, height or lifetime end
 * leads to BulletHit or DeactivateBullet, which returns the pool slot through BulletsManager by
 * index. m_delayed_deactivation freezes movement while effects finish, and the static fields are
 * scratch values shared by every bullet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[Serializable]
public class bullet : MonoBehaviour {
	public float speed = 6;
	public float damage = 1;
	public float gravity;
	public GameObject particle_smoke;
	public float particle_smoke_offset_z;
	public GameObject particle_explosion;
	public GameObject particle_explosion_2;
	public AudioSource sound_explosion;
	public float hit_radius;
	public float explosion_timer;
	public float explosion_radius;
	public bool explode_player_height;
	public float camera_shake;
	public float follow_player;
	public float follow_delay;
	public float follow_stop_delay;
	public bool follow_next;
	public bool stop_on_hit = true;
	public LayerMask layer_mask = -1;
	public explosion explosion_ground;
	public explosion explosion_water;
	public Renderer renderer_obj;
	public bool follow_player_height;
	public bool billboard;
	public Vector3 rot_axis = Vector3.forward;
	public Transform rot_transform;
	public bool parent_cannon;
	public LightingBoltSimple lighting_bolt;
	public destroyable destroyable_obj;
	public float deactivate_delay;
	public GameObject on_explosion_activate;
	public GameObject on_destroy_activate;
	public GameObject on_hit_activate;
	public bool locked_rotation;
	public float direction_noise;
	protected Vector3 m_bullet_dir = Vector3.zero;
	private Vector3 m_bullet_dir_xz = Vector3.zero;
	private Vector3 m_bomb_target_dir = Vector3.zero;
	private Transform m_enemy_to_follow;
	private float m_explosion_timer;
	protected Transform m_transform;
	protected Transform m_animated_transform;
	private float m_lifetime;
	protected float m_speed;
	protected bool m_delayed_deactivation;
	private int m_bullet_ix = -1;
	private ExplosionVolumetric m_explosion_volumetric;
	/// <summary>
	/// 1024 is bit 10, the same number as the gameObject.layer == 10 checks; when layer_mask
	/// contains this bit, hits are found by distance to the player instead of by physics queries.
	/// </summary>
	[NonSerialized] public static int s_player_layer_mask = 1024;
	private float m_max_lifetime = 1;
	private Vector3 m_rot_axis = Vector3.forward;
	private Vector3 m_dir_noise_vector = Vector3.zero;
	private TrailRenderer m_trail_renderer;
	private float m_trail_orig_time;
	private float m_particle_smoke_orig_energy;
	[NonSerialized] private static Vector3 s_explosion_pos;
	[NonSerialized] private static GameObject s_clone_explosion;
	[NonSerialized] private static Ray s_bullet_ray;
	[NonSerialized] private static RaycastHit s_raycast_hit;
	[NonSerialized] private static Vector3 s_player_dist;

	public virtual void Awake() {
		m_transform = transform;
		m_animated_transform = m_transform;
		m_explosion_volumetric = (ExplosionVolumetric) gameObject.GetComponent(typeof(ExplosionVolumetric));
		explosion_ground = explosion.CreatePrefabInstance(explosion_ground);
		explosion_water = explosion.CreatePrefabInstance(explosion_water);
		// With zero speed the fuse alone sets the lifetime, otherwise it is the longer of 200
		// units of travel and the fuse: speed 6 gives 33.3 s. A negative speed makes 200 / speed
		// negative, so explosion_timer wins.
		m_max_lifetime = System.Math.Abs(speed) < Mathf.Epsilon ? explosion_timer : Mathf.Max(200 / speed, explosion_timer);

		if (particle_smoke) {
			// A smoke object that is not already a child is treated as a prefab, cloned and
			// parented. The 180 degree yaw points it backwards along the flight.
			if (!particle_smoke.transform.IsChildOf(m_transform)) {
				particle_smoke = (GameObject) Object.Instantiate(particle_smoke);
				particle_smoke.transform.parent = m_transform;
				particle_smoke.transform.localPosition = new Vector3(0, 0, particle_smoke_offset_z);
				Quaternion local_rotation = particle_smoke.transform.localRotation;
				local_rotation.eulerAngles = new Vector3(0, 180, 0);
				particle_smoke.transform.localRotation = local_rotation;
				particle_smoke.SetActive(true);
			}

			if (particle_smoke.particleEmitter) m_particle_smoke_orig_energy = particle_smoke.particleEmitter.maxEnergy;
			// The deactivation delay is raised to the particle energy and trail time so that smoke
			// and trail can fade before the object is disabled.
			deactivate_delay = Mathf.Max(deactivate_delay, m_particle_smoke_orig_energy);
			m_trail_renderer = particle_smoke.GetComponentInChildren<TrailRenderer>();
			if (m_trail_renderer) {
				m_trail_orig_time = m_trail_renderer.time;
				deactivate_delay = Mathf.Max(deactivate_delay, m_trail_orig_time);
			}
		}

		// One unit of rot_axis becomes 360 degrees per second for rot_transform.
		m_rot_axis = rot_axis * 360;
		// Unity update callbacks stay off; the bullet moves only through UpdateInternal.
		enabled = false;
	}

	public virtual void EmitBullet(Transform sender_trans, Vector3 pos, Quaternion rot, int _bullet_ix) {
		// Without a sender the bullet is not activated at all.
		if (!sender_trans) return;
		if (lighting_bolt) {
			lighting_bolt.target = sender_trans;
			lighting_bolt.PrepareBoltMovement();
		}

		if (on_explosion_activate) on_explosion_activate.SetActive(false);
		if (on_destroy_activate) on_destroy_activate.SetActive(false);
		if (on_hit_activate) on_hit_activate.SetActive(false);
		gameObject.SetActive(true);
		bool update_parent = false;
		if (parent_cannon && m_transform.parent != sender_trans) {
			m_transform.parent = sender_trans;
			update_parent = true;
		}

		Quaternion orig_rotation = new Quaternion();
		// With locked_rotation, rot is only used to derive m_bullet_dir, and the previous world
		// rotation is restored further down.
		if (locked_rotation) orig_rotation = m_transform.rotation;
		m_transform.position = pos;
		m_transform.rotation = rot;
		m_delayed_deactivation = false;
		m_bullet_ix = _bullet_ix;
		if (renderer_obj) renderer_obj.gameObject.SetActive(true);
		if (lighting_bolt) StartCoroutine(lighting_bolt.StartBoltMovement());
		if (gravity != 0)
			if (gameObject.layer == 10) {
				// Layer-10 gravity bombs aim along the camera-to-player direction. A ray starting
				// 10 units ahead of the player sets the speed to the hit distance clamped to
				// 100..240, or to 100 on a miss.
				Vector3 player_pos = player_controller.s_player_pos - camera_movement.s_camera_pos;
				player_pos.Normalize();
				if (Physics.Raycast(player_controller.s_player_pos + player_pos * 10, player_pos, out s_raycast_hit, 750, layer_mask))
					m_speed = Mathf.Clamp(Vector3.Distance(player_controller.s_player_pos, s_raycast_hit.point), 100, 240);
				else m_speed = 100;

				m_transform.forward = player_controller.s_player_transform.forward;
				m_bomb_target_dir = player_pos;
				m_bomb_target_dir.Normalize();
				// The forward weight shrinks as speed grows: a hit at 120 gives m_speed 120 and
				// weight 2, and 240 gives weight 1.
				m_bullet_dir = m_bomb_target_dir + m_transform.forward * (240.0f / m_speed);
				m_bullet_dir.Normalize();
			} else {
				m_speed = speed;
				m_bullet_dir = m_transform.forward;
			} else {
			m_speed = speed;
			m_bullet_dir = m_transform.forward;
		}

		if (follow_player_height) {
			m_bullet_dir_xz = m_bullet_dir;
			m_bullet_dir_xz.y = 0;
			m_bullet_dir_xz.Normalize();
		}

		m_explosion_timer = explosion_timer;
		m_lifetime = m_max_lifetime;
		if (locked_rotation) m_transform.rotation = orig_rotation;
		m_enemy_to_follow = null;
		// A cannon-parented bullet keeps its smoke off and stays still in UpdateInternal until
		// AfterEmit runs.
		if (parent_cannon) {
			if (particle_smoke) particle_smoke.SetActive(false);
		} else AfterEmit();
	}

	public virtual void AfterEmit() {
		// The direction is refreshed because the parent may have turned the bullet since
		// EmitBullet.
		if (parent_cannon) m_bullet_dir = m_transform.forward;
		if (particle_smoke) {
			particle_smoke.SetActive(true);
			if (particle_smoke.particleEmitter) {
				particle_smoke.particleEmitter.ClearParticles();
				particle_smoke.particleEmitter.emit = true;
			}

			if (m_trail_renderer) m_trail_renderer.time = m_trail_orig_time;
		}

		// Homing and noise coroutines start only when their settings are non-zero.
		if (.0 != follow_player) StartCoroutine(DelayedEnemyToFollowCR());
		if (.0 != direction_noise) StartCoroutine(DirectionNoiseCR());
		if (destroyable_obj) destroyable_obj.gameObject.SendMessage("OnSpawn", null, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void SetBulletIx(object _bullet_ix) {
		m_bullet_ix = RuntimeServices.UnboxInt32(_bullet_ix);
	}

	public virtual void SetEnemyToFollow(Transform _enemy_to_follow) {
		m_enemy_to_follow = _enemy_to_follow;
	}

	/// <summary>
	/// After follow_delay, layer-10 bullets pick a random air enemy and others home on the player.
	/// After follow_stop_delay the target is released, notified only on layer 10, and the bullet
	/// flies straight.
	/// </summary>
	public virtual IEnumerator DelayedEnemyToFollowCR() {
		if (follow_delay != .0) yield return new WaitForSeconds(follow_delay);
		if (gameObject.layer == 10)
			AssignEnemyToFollow();
		else
			m_enemy_to_follow = player_controller.s_player_transform;

		if (follow_stop_delay != .0) {
			yield return new WaitForSeconds(follow_stop_delay);
			if (m_enemy_to_follow && gameObject.layer == 10)
				m_enemy_to_follow.SendMessage("ClearFollowingBullet", this, SendMessageOptions.DontRequireReceiver);

			m_enemy_to_follow = null;
		}
	}

	public virtual IEnumerator DirectionNoiseCR() {
		while (true) {
			// A new random offset is drawn every 0.2 s with world z zeroed. UpdateInternal only
			// adds it while homing, and the loop ends when the object is deactivated.
			m_dir_noise_vector = Random.onUnitSphere * direction_noise;
			m_dir_noise_vector.z = 0;
			yield return new WaitForSeconds(0.2f);
		}
	}

	public virtual void AssignEnemyToFollow() {
		// No enemy may be returned, in which case the bullet does not home.
		m_enemy_to_follow = globals.s_instance.GetRandomEnemyTransform(eActiveEnemyType.AET_ENEMY_AIR, null);
		if (m_enemy_to_follow)
			m_enemy_to_follow.SendMessage("SetFollowingBullet", this, SendMessageOptions.DontRequireReceiver);
	}

	public virtual IEnumerator BulletHit(GameObject receiver) {
		// A null receiver means a fuse or height explosion, which shows on_explosion_activate;
		// real hits show on_hit_activate instead.
		if (receiver) {
			if (on_hit_activate) on_hit_activate.SetActive(true);
		} else if (on_explosion_activate) on_explosion_activate.SetActive(true);

		if (particle_explosion) {
			s_explosion_pos = m_animated_transform.position;
			// Gravity bullets spawn their particles 3 units higher.
			if (gravity != 0) s_explosion_pos.y = s_explosion_pos.y + 3f;

			s_clone_explosion = (GameObject) Object.Instantiate(particle_explosion, s_explosion_pos, Quaternion.identity);
			s_clone_explosion.particleEmitter.emit = true;
		}

		if (particle_explosion_2) {
			s_explosion_pos = m_animated_transform.position;
			if (gravity != 0) s_explosion_pos.y = s_explosion_pos.y + 3f;
			s_clone_explosion = (GameObject) Object.Instantiate(particle_explosion_2, s_explosion_pos, Quaternion.identity);
			s_clone_explosion.particleEmitter.emit = true;
		}

		// Water explosion is used only for a receiver on layer 4; anything else, including no
		// receiver, falls back to the ground explosion.
		if (explosion_water && receiver && receiver.layer == 4)
			explosion_water.OnExplosion(m_animated_transform.position);
		else if (explosion_ground)
			explosion_ground.OnExplosion(m_animated_transform.position);

		// Direct damage applies only without a volumetric component, which deals its own damage.
		if (receiver && !m_explosion_volumetric)
			receiver.SendMessage("OnDamage", damage, SendMessageOptions.DontRequireReceiver);

		if (m_enemy_to_follow)
			m_enemy_to_follow.SendMessage("ClearFollowingBullet", this, SendMessageOptions.DontRequireReceiver);

		if (sound_explosion) {
			// Stopping first restarts the clip if it is still playing.
			sound_explosion.Stop();
			sound_explosion.Play();
		}

		// Player-mask bullets deal linear falloff damage: at distance 2 with radius 8 the player
		// takes damage times 0.75. The camera shakes only within half the radius.
		if (explosion_radius > 0)
			if ((layer_mask.value & s_player_layer_mask) != 0) {
				float dist = Vector3.Distance(m_animated_transform.position, player_controller.s_player_pos);
				if (!(dist >= explosion_radius)) {
					player_controller.s_player.SendMessage("OnDamage", damage * (1 - dist / explosion_radius));
					if (camera_shake > 0 && !(dist >= explosion_radius * 0.5f)) camera_movement.StartShake(camera_shake);
				}
			} else if (m_explosion_volumetric) {
				if (renderer_obj) renderer_obj.gameObject.SetActive(false);
				m_delayed_deactivation = true;
				// The renderer is hidden and movement frozen while the volumetric explosion runs
				// at the shared s_raycast_hit point, which holds the latest raycast made by any
				// bullet.
				yield return StartCoroutine(m_explosion_volumetric.DoExplosionVolumetric(s_raycast_hit.point, receiver));
			}

		// With stop_on_hit off the bullet passes through receivers, but a receiver-less explosion
		// still ends it.
		if (stop_on_hit || !receiver) StartCoroutine(DeactivateBullet());
	}

	public virtual IEnumerator DeactivateBullet() {
		if (particle_smoke) {
			if (particle_smoke.particleEmitter) particle_smoke.particleEmitter.emit = false;
			// The trail is shortened to a quarter of its time so it fades within the delay;
			// AfterEmit restores it.
			if (m_trail_renderer) m_trail_renderer.time = m_trail_orig_time * 0.25f;
		}

		if (deactivate_delay > 0) {
			// This flag stops UpdateInternal from moving or hit-testing while the hidden bullet
			// waits.
			m_delayed_deactivation = true;
			if (renderer_obj) renderer_obj.gameObject.SetActive(false);
			yield return new WaitForSeconds(deactivate_delay);
		}

		DeactivateBulletInternal();
	}

	public virtual void DeactivateBulletInternal() {
		// The slot is released once; resetting to -1 keeps a second deactivation from releasing it
		// again.
		if (m_bullet_ix != -1) {
			BulletsManager.DeactivateBullet(m_bullet_ix);
			m_bullet_ix = -1;
		}

		// Unparenting keeps a pooled bullet from being carried around by its cannon.
		if (parent_cannon) m_transform.parent = null;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Each frame runs steering, gravity, moving with one of three hit tests, then fuse, height
	/// check, rotation and lifetime. A hit returns early and skips the later steps.
	/// </summary>
	public virtual void UpdateInternal() {
		if (m_delayed_deactivation) return;
		if (m_transform.parent && parent_cannon) return;
		if (m_enemy_to_follow) {
			Vector3 dir = m_enemy_to_follow.position - m_transform.position;
			if (direction_noise != 0) dir = dir.normalized + m_dir_noise_vector;

			// Homing turns by follow_player * deltaTime per frame: 3 at 0.02 s moves the direction
			// 6% of the way toward the target.
			m_bullet_dir = Vector3.Slerp(m_bullet_dir, dir.normalized, follow_player * Time.deltaTime);
			if (!locked_rotation) m_transform.forward = m_bullet_dir;
		} else if (follow_player_height) {
			Vector3 dir_xz = m_bullet_dir_xz;
			// Non-homing height followers keep a level direction, and the y position is steered
			// separately after moving.
			m_bullet_dir = m_bullet_dir_xz;
		}

		if (gravity != 0)
			if (gameObject.layer == 10) {
				// Bombs bend toward the target direction, tip their nose down at 1 unit per second
				// and accelerate by 9.81 per second.
				m_bullet_dir = Vector3.Lerp(m_bullet_dir, m_bomb_target_dir, 5f * Time.deltaTime);
				m_bullet_dir.Normalize();
				var f = m_transform.forward;
				f.y -= 1f * Time.deltaTime;
				m_transform.forward = f.normalized;
				m_speed += 9.81f * Time.deltaTime;
			} else {
				// Dividing by speed makes fast bullets drop less: gravity 1, speed 50 and 0.02 s
				// lower the y component by about 0.004 before normalizing.
				m_bullet_dir.y -= gravity * 9.81f * Time.deltaTime / m_speed;
				m_bullet_dir.Normalize();
				m_transform.rotation = Quaternion.LookRotation(m_bullet_dir);
			}

		// Player-mask bullets move first and then compare distance to the player, first against
		// hit_radius and then against the player's own hit radius. Both are compared squared.
		if ((layer_mask.value & s_player_layer_mask) != 0) {
			m_transform.position = m_transform.position + m_bullet_dir * m_speed * Time.deltaTime;
			if (follow_player_height) {
				// Height follow closes twice the gap per second: a gap of 10 at 0.05 s moves 1
				// unit.
				var do_y = m_transform.position.y + (player_controller.s_player_height - m_transform.position.y) * 2 * Time.deltaTime;
				var p = m_transform.position;
				m_transform.position = p = new Vector3(p.x, p.y = do_y, p.z);
			}

			s_player_dist = player_controller.s_player_pos - m_animated_transform.position;
			if (hit_radius != 0 && !(s_player_dist.sqrMagnitude >= hit_radius * hit_radius)) {
				StartCoroutine(BulletHit(player_controller.s_player));
				return;
			}

			// Hits are ignored while deltaTime is zero, which keeps a paused frame from hitting.
			if (!(s_player_dist.sqrMagnitude >= player_controller.s_player_hit_radius_sq) && Time.deltaTime != 0) {
				if (gameObject.active)
					StartCoroutine(BulletHit(player_controller.s_player));
				else
					StartCoroutine(DeactivateBullet());
				return;
			}
		} else if (hit_radius != 0) {
			if (Time.deltaTime != 0) {
				m_transform.position = m_transform.position + m_bullet_dir * m_speed * Time.deltaTime;
				if (follow_player_height) {
					float y = m_transform.position.y + (player_controller.s_player_height - m_transform.position.y) * 2 * Time.deltaTime;
					Vector3 position = m_transform.position;
					m_transform.position = position = new Vector3(position.x, position.y = y, position.z);
				}

				// With several overlaps, only the first collider returned is hit.
				Collider[] overlapSphere = Physics.OverlapSphere(m_animated_transform.position, hit_radius, layer_mask);
				if (overlapSphere.Length != 0) {
					StartCoroutine(BulletHit(overlapSphere[0].gameObject));
					return;
				}
			}
		} else {
			// The ray covers exactly this frame's travel before moving, so thin targets are not
			// skipped; the decal uses the same hit.
			if (Time.deltaTime != 0 && m_speed != 0 &&
				Physics.Raycast(m_animated_transform.position, m_bullet_dir, out s_raycast_hit, m_speed * Time.deltaTime, layer_mask)) {
				StartCoroutine(BulletHit(s_raycast_hit.collider.gameObject));
				DecalSet.DecalCast(s_raycast_hit, damage);
				return;
			}

			m_transform.position = m_transform.position + m_bullet_dir * m_speed * Time.deltaTime;
			if (follow_player_height) {
				float y = m_transform.position.y + (player_controller.s_player_height - m_transform.position.y) * 2 * Time.deltaTime;
				Vector3 position = m_transform.position;
				m_transform.position = position = new Vector3(position.x, position.y = y, position.z);
			}
		}

		if (m_explosion_timer > 0) {
			m_explosion_timer -= Time.deltaTime;
			// Clamping to 0 keeps the fuse from firing on later frames.
			if (m_explosion_timer <= 0) {
				m_explosion_timer = 0;
				if (gameObject.active)
					StartCoroutine(BulletHit(null));
				else
					StartCoroutine(DeactivateBullet());
			}
		}

		// explode_player_height ends the bullet once it climbs above the player's height.
		if (explode_player_height && m_animated_transform.position.y > player_controller.s_player_height) {
			if (gameObject.active)
				StartCoroutine(BulletHit(null));
			else
				StartCoroutine(DeactivateBullet());
		}

		// Billboards face along the camera's up axis.
		if (billboard) m_transform.rotation = Quaternion.LookRotation(camera_movement.s_camera_transform.up);
		if (rot_transform) rot_transform.Rotate(m_rot_axis * Time.deltaTime);
		m_lifetime -= Time.deltaTime;
		// At lifetime end a followed target is released, and the activeSelf check avoids starting
		// a coroutine on an inactive object.
		if (!(m_lifetime >= 0)) {
			if (m_enemy_to_follow)
				m_enemy_to_follow.SendMessage("ClearFollowingBullet", this, SendMessageOptions.DontRequireReceiver);

			if (gameObject.activeSelf) StartCoroutine(DeactivateBullet());
		}
	}

	public virtual IEnumerator OnDestroyMy() {
		// Waiting one frame delays the ground explosion and the deactivation until the next
		// update.
		yield return null;
		if (on_destroy_activate) on_destroy_activate.SetActive(true);
		if (explosion_ground) explosion_ground.OnExplosion(m_animated_transform.position);
		StartCoroutine(DeactivateBullet());
	}

	public virtual void Main() {
	}
}
