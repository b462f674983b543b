using UnityEngine;
using System.Collections;

/// <summary>
/// Parent of triggers placed along an animated camera path. camera_movement leaves them out of
/// its list sorted by z; while the camera animation plays they fire when the animated transform
/// passes them, that is, goes past the trigger along the trigger's forward axis.
/// </summary>
[System.Serializable]
public class TriggerAnimationLinker : MonoBehaviour
{
	private bool[] m_fired = new bool[0];

	/// <summary>
	/// _rearm starts over, so triggers fired in an earlier run fire again.
	/// </summary>
	public virtual IEnumerator CheckTriggersByAnimationCR(Transform _anim_transform, bool _rearm) {
		if (_rearm || m_fired.Length != transform.childCount)
			m_fired = new bool[transform.childCount];
		do {
			if (!_anim_transform)
				yield break;
			bool pending = false;
			for (int i = 0; i < m_fired.Length && i < transform.childCount; i++) {
				if (m_fired[i])
					continue;
				Transform trigger = transform.GetChild(i);
				if (Vector3.Dot(_anim_transform.position - trigger.position, trigger.forward) > 0) {
					m_fired[i] = true;
					if (trigger.gameObject.activeInHierarchy)
						trigger.gameObject.SendMessage("OnTriggerEnterMy", null, SendMessageOptions.DontRequireReceiver);
				}
				else
					pending = true;
			}
			if (!pending)
				yield break;
			yield return null;
		} while (camera_movement.s_instance && camera_movement.s_instance.IsPlayingAnimation());
	}
}
