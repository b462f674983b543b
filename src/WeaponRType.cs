/*
 * Keeps this object floating ahead of linked_transform at a forward distance that grows when the
 * weapon detaches and shrinks when it reattaches. Enabling resets it to the attached state and
 * starts a timed cycle: detach at once, then reattach after attack_time seconds. Detaching
 * activates detached_weapons and deactivates attached_weapons. Pressing X in LateUpdate toggles
 * between the two coroutines. Each frame the position eases toward the target and is then clamped
 * in z so it stays ahead of the link and short of the camera.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class WeaponRType : MonoBehaviour
{

	public float attack_time = 8.0f;
	public float max_detach_dist = 75.0f;

	// Objects
	public Transform linked_transform; //this weapon will always follow "linked_transform" position
	public GameObject attached_weapons;
	public GameObject detached_weapons;
	public Transform[] chain_childs; //array to fill with rotation_follow childs objects
	public GameObject particle_explosion;
	public explosion explosion_hit;

	// Attack params
	public float damage = 1.0f;

	// Movement params
	public float childs_distance = 10.0f;
	public bool rotation_from_parent = false;
	public bool lock_formation = false;
	public int mirrored_cnt = 0;

	//I/O
	public bool shooting = false;


	//calculated data
	private int m_positions_cnt = 0;
	private Vector3[] m_positions_list;
	private int m_positions_ix = 0;

	private Transform m_transform;
	private Vector3 m_player_prev_rel_pos = Vector3.zero; //last player position
	private bool m_was_lock_formation = false;
	private Vector3[] m_childs_pos = new Vector3[10];

	//Attach dettach mechanism
	private bool m_attached = true; //pieces are attached
	private float m_detach_dist = 5.0f;

	// Use this for initialization
	public void Start() {
		InitWeapon();
	}

	public void OnEnable() {

		InitWeapon();

		// Reset to the attached state at the minimum distance of 5 before the cycle restarts.
		m_attached = true;
		m_detach_dist = 5.0f;
		for (int j = 0; j < m_positions_cnt; j++) {
			m_positions_list[j] = linked_transform.position;
		}
		StartCoroutine(DoWeaponCycle());
	}

	/// <summary>
	/// The detach coroutine's 5-second extension runs while this waits, so the two overlap whenever
	/// attack_time is under 5.
	/// </summary>
	public IEnumerator DoWeaponCycle() {
		StartCoroutine(DetachWeaponCR());
		yield return new WaitForSeconds(attack_time);
		StartCoroutine(AttachWeaponCR());

	}

	public void InitWeapon() {

		if (m_positions_cnt > 0) return;
		// Example: 3 chain_childs with childs_distance 10 gives (3+1)*10 = 40 slots; a fractional
		// product is truncated.
		m_positions_cnt = (int)((chain_childs.Length + 1) * childs_distance);
		if (m_positions_cnt > 0) m_positions_list = new Vector3[m_positions_cnt];

		//Assign new position to transform
		m_transform = gameObject.transform;
		m_transform.position = linked_transform.position;


		if (mirrored_cnt < 0) mirrored_cnt = 0;
	}

	public IEnumerator DetachWeaponCR() {
		m_attached = false;

		//Enable weapons
		if (detached_weapons != null) {
			detached_weapons.SetActive(true);
			detached_weapons.BroadcastMessage("OnEnableShooting", SendMessageOptions.DontRequireReceiver);
		}

		//Disable weapons
		if (attached_weapons != null) {
			attached_weapons.BroadcastMessage("OnDisableShooting", SendMessageOptions.DontRequireReceiver);
			attached_weapons.SetActive(false);
		}

		float detach_forward_time = 5.0f;
		while (detach_forward_time > 0) {
			// Starting from 5 at 50 units per second, a max of 75 is reached after 1.4 seconds;
			// the loop still runs its full 5 seconds, held at the cap.
			m_detach_dist = Mathf.Min(max_detach_dist, m_detach_dist + 50.0f * Time.deltaTime);
			detach_forward_time -= Time.deltaTime;
			yield return null;
		}
	}

	public IEnumerator AttachWeaponCR() {
		m_attached = true;

		float detach_backward_time = 5.0f;
		// Ends early once the distance is back to 5, or after 5 seconds even if it is not.
		while (detach_backward_time > 0 && m_detach_dist > 5.0f) {
			m_detach_dist = Mathf.Max(5.0f, m_detach_dist - 50.0f * Time.deltaTime);
			detach_backward_time -= Time.deltaTime;
			yield return null;
		}
	}

	public void LateUpdate() {

		bool m_dt = false;

		if (Input.GetKeyDown(KeyCode.X) || m_dt) {
			if (m_attached) {
				StopCoroutine("AttachWeaponCR");
				StartCoroutine("DetachWeaponCR");
			} else {
				StopCoroutine("DetachWeaponCR");
				StartCoroutine("AttachWeaponCR");
			}
		}

		// The follow rate is higher when close. With max 75, a distance of 5 gives a rate of 75,
		// and a full detach gives the floor of 5, so the detached weapon trails more loosely.
		m_transform.position = Vector3.Lerp(m_transform.position, linked_transform.position + linked_transform.forward * m_detach_dist, Time.deltaTime * Mathf.Max(5.0f, (max_detach_dist + 5.0f - m_detach_dist)));

		//Avoid going throw for the camera
		m_transform.position = new Vector3(m_transform.position.x, m_transform.position.y, Mathf.Max(linked_transform.position.z + 5.0f, Mathf.Min(camera_movement.s_camera_pos.z + 150.0f, m_transform.position.z)));
	}

}
