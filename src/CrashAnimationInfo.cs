using UnityEngine;

/// <summary>
/// A crash clip for one way of hitting the ground. The clip plays at the wreck's speed times
/// speed_ratio.
/// </summary>
[System.Serializable]
public class CrashAnimationInfo
{
	public eCrashAnimType crash_anim_type = eCrashAnimType.CAT_U_TURN;
	public AnimationClip crash_animation = null;
	public float speed_ratio = 0.05f;
}
