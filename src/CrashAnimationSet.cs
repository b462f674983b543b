using UnityEngine;

/// <summary>
/// The crash clips an enemy can play when it is shot down near an obstacle (see
/// ai_controller_spline.PlayCrashAnimation).
/// </summary>
[System.Serializable]
public class CrashAnimationSet : MonoBehaviour
{
	public CrashAnimationInfo[] crash_animation_list = new CrashAnimationInfo[0];

	/// <summary>
	/// The first clip for the type, or null when the set has none.
	/// </summary>
	public virtual CrashAnimationInfo GetCrashAnimationInfo(eCrashAnimType _crash_anim_type) {
		for (int i = 0; i < crash_animation_list.Length; i++) {
			if (crash_animation_list[i] != null && crash_animation_list[i].crash_anim_type == _crash_anim_type)
				return crash_animation_list[i];
		}
		return null;
	}
}
