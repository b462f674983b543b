using UnityEngine;

/// <summary>
/// On a camera that draws with a replacement shader (the shadow camera): each frame its children
/// that draw through it get OnRenderMy (DynamicShadowsRenderer renders the camera with
/// replacement_shader there).
/// </summary>
[System.Serializable]
public class CameraReplacementShader : MonoBehaviour
{
	public Shader replacement_shader = null;

	public virtual void LateUpdate() {
		BroadcastMessage("OnRenderMy", null, SendMessageOptions.DontRequireReceiver);
	}
}
