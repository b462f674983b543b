/*
 * Builds and evaluates a chain of enemy attack formations from the child transforms of an
 * attack_spline object. UpdateFormationsStatic, run first, rebuilds the AttackFormation components
 * on that object: it sorts the active children, splits them into groups by the first character of
 * their names, and makes each group one formation's position list, linked through
 * m_next_formation. At run time GetLerpData walks that chain for one enemy index and elapsed time.
 * It holds the enemy at a position, then blends it to the next formation's matching position.
 * GetLerpMatrix turns the result into a matrix, writing into the shared static
 * s_attack_formation_data.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityScript.Lang;

[Serializable]
public class AttackFormationData
{
    public Vector3 position;
    public Quaternion rotation;
    /// <summary>
    /// 0 while holding a position, otherwise the eased 0..1 blend factor toward the next formation.
    /// </summary>
    public float smooth_lerp;
    /// <summary>
    /// Input flag set by the caller: when true, GetLerpData uses local positions of the position
    /// transforms instead of world positions.
    /// </summary>
    public bool follow_camera;
    public float formation_time;
}

[Serializable]
public class AttackFormation : MonoBehaviour
{
    /// <summary>
    /// Seconds each enemy holds its position before blending. Per enemy it becomes stay_time +
    /// stay_delay_per_attacker * (enemy index modulo position count), floored at 0.
    /// </summary>
    public float stay_time = 2f;
    /// <summary>
    /// Seconds spent blending to the next formation; GetLerpData uses at least 0.1.
    /// </summary>
    public float blend_time_to_next = 2f;
    public float stay_delay_per_attacker;
    public bool random;
    /// <summary>
    /// Position transforms of this formation, filled by UpdateFormations. A null list marks a
    /// component that UpdateFormationsStatic destroys.
    /// </summary>
    public Transform[] m_pos_list;
    public AttackFormation m_next_formation;

    /// <summary>
    /// Shared scratch object that GetLerpMatrix fills. Each call overwrites it, and its
    /// follow_camera flag is whatever the caller last set.
    /// </summary>
    [NonSerialized] public static AttackFormationData s_attack_formation_data = new AttackFormationData();

    public static void UpdateFormationsStatic(attack_spline _attack_spline)
    {
        // Clears the spline's current formation before the components are rebuilt.
        _attack_spline.SetAttackFormation(null);
        // With one child or none, no formation is kept: every AttackFormation on the object is
        // removed, one per loop pass.
        if (_attack_spline.transform.childCount <= 1) {
            while (_attack_spline.GetComponent(typeof (AttackFormation)) != null) {
                DestroyImmediate(_attack_spline.GetComponent(typeof (AttackFormation)));
            }
            return;
        }
        var _root_formation = _attack_spline.GetComponent(typeof (AttackFormation)) as AttackFormation;
        if (_root_formation == null) {
            _attack_spline.gameObject.AddComponent(typeof (AttackFormation));
        }
        // Every existing component is reset, so any still holding a null m_pos_list after the
        // rebuild can be told apart as unused.
        var _all_formations = _attack_spline.gameObject.GetComponents<AttackFormation>();
        foreach (var _formation in _all_formations) {
            _formation.m_pos_list = null;
            _formation.m_next_formation = null;
        }
        // The first component is the root; the others are reused as later formations in the chain.
        _root_formation = _all_formations[0];
        _attack_spline.SetAttackFormation(_root_formation);
        _root_formation.UpdateFormations(_all_formations);
        // Re-read because UpdateFormations may have added components. Those that got no positions
        // are destroyed.
        _all_formations = _attack_spline.gameObject.GetComponents<AttackFormation>();
        foreach (var _formation1 in _all_formations) {
            if (_formation1.m_pos_list == null) {
                DestroyImmediate(_formation1);
            }
        }
    }

    /// <summary>
    /// Groups consecutive sorted children that share the same first name character. For example,
    /// active children A1, A2, B1 give this formation [A1, A2] and a next formation [B1]. A letter
    /// that reappears later in the sorted order starts a new formation. Inactive children are
    /// ignored.
    /// </summary>
    private void UpdateFormations(AttackFormation[] _all_formations)
    {
        var _num_used = 0;
        var _trigger_list = new ArrayList();
        foreach (Transform _trigger_t in transform) {
            if (_trigger_t.gameObject.activeSelf) {
                _trigger_list.Add(_trigger_t);
            }
        }
        _trigger_list.Sort(new TriggerComparerName());
        if (_trigger_list.Count != 0) {
            var _last_letter = string.Empty;
            var _temp_array = new ArrayList();
            AttackFormation _current_formation = null;
            // A group is flushed when the letter changes. The first group goes to this component;
            // later ones go to the next unused component from _all_formations, or to a newly added
            // one.
            for (var _ix = 0; _ix < _trigger_list.Count; _ix++) {
                // An empty child name would make Substring throw.
                var _current_letter = ((_trigger_list[_ix] as Transform)).gameObject.name.Substring(0, 1);
                if (_ix == 0) {
                    _last_letter = _current_letter;
                }
                if (_last_letter != _current_letter) {
                    _last_letter = _current_letter;
                    if (_current_formation != null) {
                        _num_used++;
                        AttackFormation _new_formation = null;
                        if (_num_used < _all_formations.Length) {
                            _new_formation = _all_formations[_num_used];
                        } else {
                            _new_formation = gameObject.AddComponent(typeof (AttackFormation)) as AttackFormation;
                        }
                        _current_formation.m_next_formation = _new_formation;
                        _current_formation = _new_formation;
                    } else {
                        _current_formation = this;
                    }
                    _current_formation.m_pos_list = (Transform[])((new UnityScript.Lang.Array(_temp_array)).ToBuiltin(typeof (Transform)));
                    _temp_array.Clear();
                }
                _temp_array.Add(_trigger_list[_ix] as Transform);
            }
            // The last group is flushed after the loop. It goes to this component when there was
            // only one group, otherwise to a freshly added component.
            if (_temp_array.Count != 0) {
                if (_current_formation != null) {
                    var _new_formation1 = gameObject.AddComponent(typeof (AttackFormation)) as AttackFormation;
                    _current_formation.m_next_formation = _new_formation1;
                    _current_formation = _new_formation1;
                } else {
                    _current_formation = this;
                }
                _current_formation.m_pos_list = (Transform[])((new UnityScript.Lang.Array(_temp_array)).ToBuiltin(typeof (Transform)));
            } else {
                _current_formation.m_pos_list = null;
            }
            _temp_array = null;
        }
        _trigger_list = null;
    }

	/// <summary>
	/// Wraps the enemy index over the positions, so with 3 positions enemy 4 uses position 1.
	/// Returns null when the list is empty.
	/// </summary>
	public virtual Transform GetPosTransform(int _ix)
	{
		Transform _pos_trans;
		if (m_pos_list.Length != 0) {
			_pos_trans = m_pos_list[(_ix % m_pos_list.Length)];
		} else {
			_pos_trans = null;
		}
		return _pos_trans;
	}

    /// <summary>
    /// Linear search returning the slot of a position transform in this formation, or -1 when it is
    /// absent.
    /// </summary>
    public virtual int GetPosIndex(Transform _pos_trans)
    {
        for (var _ix = 0; _ix < m_pos_list.Length; _ix++) {
            if (m_pos_list[_ix] == _pos_trans) {
                return _ix;
            }
        }
        return -1;
    }

    public virtual AttackFormation GetNextFormation()
    {
        return m_next_formation;
    }

    /// <summary>
    /// A formation with no next one holds every enemy at its position indefinitely. Otherwise the
    /// enemy holds for its own stay time, then blends over the blend time. Past that the call
    /// recurses into the next formation, with time reduced by stay_time and the blend time.
    /// </summary>
    public virtual void GetLerpData(int _enemy_ix, float _time, AttackFormationData _attack_data)
    {
        var _pos_trans = GetPosTransform(_enemy_ix);
        if (m_next_formation == null) {
            _attack_data.position = _attack_data.follow_camera ? _pos_trans.localPosition : _pos_trans.position;
            _attack_data.rotation = _pos_trans.rotation;
            _attack_data.smooth_lerp = 0;
            return;
        }
        // Example: stay_time 2, stay_delay_per_attacker 0.5, 3 positions, enemy 4: 4 % 3 = 1, so
        // the stay is 2.5 seconds.
        var _stay_time = Mathf.Max(0, stay_time + stay_delay_per_attacker*(_enemy_ix%m_pos_list.Length));
        if (_time < _stay_time) {
            _attack_data.position = _attack_data.follow_camera ? _pos_trans.localPosition : _pos_trans.position;
            _attack_data.rotation = _pos_trans.rotation;
            _attack_data.smooth_lerp = 0;
            return;
        }
        var _blend_time = Mathf.Max(0.10f, blend_time_to_next);
        if (_time > _stay_time + _blend_time) {
            m_next_formation.GetLerpData(_enemy_ix, Mathf.Max(0, _time - stay_time - _blend_time), _attack_data);
            return;
        }
        var _next_pos_trans = m_next_formation.GetPosTransform(_enemy_ix);
        // SmoothStep eases the linear fraction. With stay 2.5, blend 2 and time 3.5 the fraction
        // is 0.5 and the factor is 0.5, halfway between the two positions.
        var _smooth_lerp = Mathf.SmoothStep(0, 1, Mathf.Clamp01((_time - _stay_time)/_blend_time));
        if (_attack_data.follow_camera) {
            _attack_data.position = Vector3.Lerp(_pos_trans.localPosition, _next_pos_trans.localPosition, _smooth_lerp);
        } else {
            _attack_data.position = Vector3.Lerp(_pos_trans.position, _next_pos_trans.position, _smooth_lerp);
        }
        // Rotation is always blended from world rotations, even when positions are local.
        _attack_data.rotation = Quaternion.Slerp(_pos_trans.rotation, _next_pos_trans.rotation, _smooth_lerp);
        _attack_data.smooth_lerp = _smooth_lerp;
        return;
    }

    /// <summary>
    /// Builds a translation-rotation matrix with unit scale from GetLerpData's result.
    /// </summary>
    public virtual Matrix4x4 GetLerpMatrix(int _enemy_ix, float _time)
    {
        GetLerpData(_enemy_ix, _time, s_attack_formation_data);
        return Matrix4x4.TRS(s_attack_formation_data.position, s_attack_formation_data.rotation, Vector3.one);
    }

    public virtual void Main()
    {
    }
}
