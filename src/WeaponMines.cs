using UnityEngine;

[System.Serializable]
public class WeaponMines : MonoBehaviour {

	// Objects
	public Transform cannon_transform; //Position from where bullets are fired
	public BulletsManager mine_bullet_mng;

	// Attack params
	public float emit_distance = 10.0f;

	private Vector3 m_player_prev_rel_pos = Vector3.zero; //last player position

	public void Start() {

	}

	public void OnEnable() {

		InitWeapon();
	}

	public void InitWeapon() {

		m_player_prev_rel_pos = player_controller.s_player_pos;
	}

	// Update is called once per frame
	public void LateUpdate() {

		if (Time.timeScale == 0) return;

		Vector3 player_pos = player_controller.s_player_pos;

		// Squared distances avoid a square root. The reference resets on each drop, so one mine
		// falls per emit_distance travelled, at most one per frame.
		if (Vector3.SqrMagnitude(player_pos - m_player_prev_rel_pos) > emit_distance * emit_distance) {
			mine_bullet_mng.EmitBullet(cannon_transform, cannon_transform.position, cannon_transform.rotation);
			m_player_prev_rel_pos = player_pos;
		}
	}
}
