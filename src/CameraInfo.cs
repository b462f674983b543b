using UnityEngine;

/// <summary>
/// One camera setup of a level (portrait, wide mobile, mac) that camera_movement applies for the
/// screen's aspect. use_default asks camera_movement for its built-in mac values instead.
/// </summary>
[System.Serializable]
public class CameraInfo
{
	public Vector3 pos = Vector3.zero;
	public float rotation_x = 0;
	public float fov = 60;
	public float clip_near = 1;
	public float clip_far = 1000;
	public bool use_default = false;

	public virtual void ApplyToCamera(Camera _camera) {
		_camera.transform.position = pos;
		_camera.transform.rotation = Quaternion.Euler(rotation_x, 0, 0);
		_camera.fieldOfView = fov;
		_camera.nearClipPlane = clip_near;
		_camera.farClipPlane = clip_far;
	}
}
