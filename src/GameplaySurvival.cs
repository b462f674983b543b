using UnityEngine;
using System.Collections;

/// <summary>
/// Survival mode of a level: it follows the camera, and its attack templates (attack_list) are
/// sent in waves without end. A wave lasts its attack's GetTotalAttackTime plus next_attack_delay,
/// or less when its attackers are all but destroyed. use_next_attack chains an attack to the one
/// after it; otherwise the next wave is a chain start (one whose survival_delay_cnt waves have
/// passed) used least so far. Each time every chain start has been used once more, the difficulty
/// rises a step, and each attack brings one attacker more. The distance flown is counted in
/// globals.s_traveled_distance. At the level's end the score, distance and difficulty are kept as
/// a checkpoint and the level starts over from it.
/// </summary>
[System.Serializable]
public class GameplaySurvival : MonoBehaviour
{
	public SurvivalAttackInfo[] attack_list = new SurvivalAttackInfo[0];
	public float start_delay = 3;

	[System.NonSerialized]
	public static GameplaySurvival s_instance = null;

	[System.NonSerialized]
	private static bool s_checkpoint_saved = false;
	[System.NonSerialized]
	private static int s_checkpoint_score = 0;
	[System.NonSerialized]
	private static int s_checkpoint_distance = 0;
	[System.NonSerialized]
	private static int s_checkpoint_difficulty = 0;

	private float m_start_z = 0;
	private float m_offset_z = 0;
	private int m_start_distance = 0;
	private int m_wave_cnt = 0;
	private int m_round = 0;
	private float m_wave_timer = 0;
	private attack_spline m_current_attack = null;

	public static void ClearStaticData() {
		s_instance = null;
	}

	public static void OnClearCheckPoint() {
		s_checkpoint_saved = false;
	}

	public virtual void Awake() {
		s_instance = this;
		if (!globals.IsSurvival())
			gameObject.SetActive(false);
	}

	public virtual IEnumerator Start() {
		if (globals.s_load_check_point && s_checkpoint_saved) {
			globals.s_player_score = s_checkpoint_score;
			globals.s_traveled_distance = s_checkpoint_distance;
			globals.s_difficulty = s_checkpoint_difficulty;
			if (BonusManager.s_instance)
				BonusManager.s_instance.OnLoadCheckPoint();
		}
		globals.s_load_check_point = false;
		globals.s_diff_enemy_cnt_add = globals.s_difficulty / 3;
		m_start_distance = globals.s_traveled_distance;
		m_start_z = camera_movement.s_camera_pos.z;
		m_offset_z = transform.position.z - m_start_z;

		for (int i = 0; i < attack_list.Length; i++)
			attack_list[i].chain_attack_start_ix = (i > 0 && attack_list[i - 1].use_next_attack) ? attack_list[i - 1].chain_attack_start_ix : i;

		yield return new WaitForSeconds(start_delay);
		int attack_ix = NextAttackIx(-1);
		while (attack_ix != -1) {
			yield return StartCoroutine(RunAttackCR(attack_list[attack_ix]));
			attack_ix = NextAttackIx(attack_ix);
		}
	}

	public virtual void Update() {
		float cam_z = camera_movement.s_camera_pos.z;
		transform.position = new Vector3(transform.position.x, transform.position.y, cam_z + m_offset_z);
		globals.s_traveled_distance = m_start_distance + Mathf.Max(0, (int)(cam_z - m_start_z));
	}

	public virtual int NextAttackIx(int _prev_ix) {
		if (_prev_ix >= 0 && attack_list[_prev_ix].use_next_attack && _prev_ix + 1 < attack_list.Length)
			return _prev_ix + 1;
		int min_used = int.MaxValue, allowed_min_used = int.MaxValue;
		for (int i = 0; i < attack_list.Length; i++) {
			if (attack_list[i].chain_attack_start_ix != i)
				continue;
			min_used = Mathf.Min(min_used, attack_list[i].used_cnt);
			if (IsAllowed(attack_list[i]))
				allowed_min_used = Mathf.Min(allowed_min_used, attack_list[i].used_cnt);
		}
		if (min_used == int.MaxValue)
			return -1;
		if (min_used > m_round) {
			m_round = min_used;
			globals.IncreaseDifficulty();
			globals.s_diff_enemy_cnt_add = globals.s_difficulty / 3;
		}
		bool any_allowed = allowed_min_used != int.MaxValue;
		int used = any_allowed ? allowed_min_used : min_used;
		int candidates = 0, chosen = -1;
		for (int i = 0; i < attack_list.Length; i++) {
			if (attack_list[i].chain_attack_start_ix != i || attack_list[i].used_cnt != used || (any_allowed && !IsAllowed(attack_list[i])))
				continue;
			// Each candidate replaces the choice with chance 1/count, so every one is equally likely.
			candidates++;
			if (Random.Range(0, candidates) == 0)
				chosen = i;
		}
		return chosen;
	}

	private bool IsAllowed(SurvivalAttackInfo _info) {
		return !_info.attack_template || m_wave_cnt >= _info.attack_template.survival_delay_cnt;
	}

	public virtual IEnumerator RunAttackCR(SurvivalAttackInfo _info) {
		_info.used_cnt++;
		_info.was_used = 1;
		m_wave_cnt++;
		m_wave_timer = _info.next_attack_delay;
		attack_spline attack = _info.attack_template;
		if (attack) {
			if (attack.survival_attack_delay > 0)
				yield return new WaitForSeconds(attack.survival_attack_delay);
			attack.SurvivalInit();
			if (_info.used_cnt > 1)
				attack.SetNextSurvivalWeapon();
			attack.SetAttackerCount(attack.attacker_count + globals.s_diff_enemy_cnt_add);
			m_wave_timer += attack.GetTotalAttackTime();
			m_current_attack = attack;
			// Not through OnTriggerEnterMy: that keeps planes of the level's own attacks out of
			// survival, and planes are what these waves bring.
			attack.StartCoroutine(attack.SpawnAll());
		}
		if (_info.trigger)
			_info.trigger.RunEvents();
		// A wave lasts a frame at least, so a list of waves with no time of their own cannot hold
		// the game in one frame.
		do {
			yield return null;
			m_wave_timer -= Time.deltaTime;
		} while (m_wave_timer > 0);
		m_current_attack = null;
	}

	/// <summary>
	/// attack_spline calls this while two or fewer of its attackers are left: the wave then ends
	/// after the attack's survival_next_attack_delay at most.
	/// </summary>
	public virtual void AllAttackersDestroyed(attack_spline _attack) {
		if (_attack == m_current_attack)
			m_wave_timer = Mathf.Min(m_wave_timer, _attack.survival_next_attack_delay);
	}

	public virtual void OnSaveCheckPoint() {
		s_checkpoint_saved = true;
		s_checkpoint_score = globals.s_player_score;
		s_checkpoint_distance = globals.s_traveled_distance;
		s_checkpoint_difficulty = globals.s_difficulty;
		if (BonusManager.s_instance)
			BonusManager.s_instance.OnSaveCheckPoint();
	}

	/// <summary>
	/// The level's end in survival: it is played again from a checkpoint taken here.
	/// </summary>
	public virtual IEnumerator OnLevelWin() {
		OnSaveCheckPoint();
		PlayerPrefs.SetInt("level_ix" + globals.GetGMSufix(), Application.loadedLevel);
		yield return null;
		globals.LoadCheckpointAndLevel();
	}
}
