/*
 * Holds tuning values for following the camera (distances, stay time, blend time, wide-shot
 * offsets) and an attack offset. That offset is stored by SetAttackOffset and returned unchanged
 * by GetAttackOffset; nothing in this class reads the tuning values.
 */
using UnityEngine;

[System.Serializable]
public class FollowCamera : MonoBehaviour
{
	public float follow_camera_start_dist_x = 0;
	public float follow_camera_start_dist_y = 0;
	public float follow_camera_start_dist = 200.0f;
	public float follow_camera_dist = 150.0f; 
	public float follow_camera_end_dist_x = 0;
	public float follow_camera_end_dist_y = 0; 
	public float follow_camera_end_dist = 200.0f;
	public float follow_camera_stay_time = 10.0f;
	public float follow_lerp_time = 4.0f;
    
    public Vector3 wide_start_offset = Vector3.zero;
    public Vector3 wide_end_offset = Vector3.zero;

    private Vector3 m_attack_offset = Vector3.zero;

    public virtual void SetAttackOffset(Vector3 _attack_offset)
    {
        m_attack_offset = _attack_offset;
    }

    public virtual Vector3 GetAttackOffset()
    {
        return m_attack_offset;
    }

    public virtual void Main()
    {
	
	}
}
