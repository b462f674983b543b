using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the pickups lying in the level (one BonusData each): they fade in, are collected when
/// the player's plane comes within pick_up_radius, and vanish after life_time seconds.
/// </summary>
[System.Serializable]
public class BonusParticler : MonoBehaviour
{
	public float pick_up_radius = 12;
	public float life_time = 10;
	public float fade_in_time = 0.5f;

	[System.NonSerialized]
	public static BonusParticler s_instance = null;

	private List<BonusData> m_bonus_list = new List<BonusData>();

	public virtual void Awake() {
		// The last BonusParticler to wake becomes s_instance.
		s_instance = this;
	}

	public virtual void EmitBonusParticle(eBonusType _bonus_type, Vector3 _spawn_pos) {
		BonusData bonus_data = new BonusData();
		// Stored as an int and cast back to eBonusType on pickup.
		bonus_data.bonus_type = (int)_bonus_type;
		bonus_data.position = _spawn_pos;
		m_bonus_list.Add(bonus_data);
	}

	public virtual bool IsBonusTypeSpawned(eBonusType _bonus_type) {
		for (int i = 0; i < m_bonus_list.Count; i++) {
			if (m_bonus_list[i].bonus_type == (int)_bonus_type)
				return true;
		}
		return false;
	}

	public virtual void Update() {
		float dt = Time.deltaTime;
		// A zero step, as in a paused game, leaves bonuses untouched: no fade, no expiry, no
		// pickup.
		if (dt == 0)
			return;
		// Walks backwards so RemoveAt does not skip the next entry.
		for (int i = m_bonus_list.Count - 1; i >= 0; i--) {
			BonusData bonus_data = m_bonus_list[i];
			bonus_data.anim_time += dt;
			// With fade_in_time 0.5, alpha is 0.5 at 0.25 s and stays 1 from 0.5 s on.
			bonus_data.alpha = Mathf.Clamp01(bonus_data.anim_time / fade_in_time);
			// Compares squared distances: with radius 12, anything closer than 144 squared units
			// is taken.
			if ((bonus_data.position - player_controller.s_player_pos).sqrMagnitude < pick_up_radius * pick_up_radius) {
				// Removed before PickUp runs, so IsBonusTypeSpawned no longer sees it during the
				// pickup.
				m_bonus_list.RemoveAt(i);
				bonus.PickUp((eBonusType)bonus_data.bonus_type);
			}
			else if (bonus_data.anim_time > life_time)
				m_bonus_list.RemoveAt(i);
		}
	}
}
