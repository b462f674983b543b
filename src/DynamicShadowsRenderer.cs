/*
 * Renders a square shadow map from a chosen camera into a render texture and publishes it to all
 * shaders, together with a matrix that maps world positions to its texture coordinates. OnEnable
 * picks the camera. LateUpdate creates the texture if there is none and sets the globals each
 * frame. OnRenderMy draws with a replacement shader when called. The texture can be resized
 * through SetShadowMapSize or supplied from outside through OnSetRenderTexture.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
[ExecuteInEditMode()]
public class DynamicShadowsRenderer : MonoBehaviour
{
  public bool use_clouds;

  public Color clouds_shadow_color;

  public int shadow_map_size;

  public FilterMode shadow_map_filter_mode;

  private Vector2 m_uv;

  private Matrix4x4 texMatrix;

  private RenderTexture m_shadow_map_rt;

  private Camera m_shadow_camera;

  public DynamicShadowsRenderer()
  {
    this.use_clouds = true;
    this.clouds_shadow_color = new Color(0.5f, 0.5f, 0.5f, 1f);
    this.shadow_map_size = 1024;
    this.shadow_map_filter_mode = FilterMode.Bilinear;
    this.m_uv = Vector2.zero;
    this.texMatrix = Matrix4x4.identity;
  }

  public virtual void OnEnable()
  {
    // Uses the parent's camera when there is a parent, otherwise this object's own.
    this.m_shadow_camera = this.transform.parent == null ? this.camera : this.transform.parent.camera;
  }

  public virtual void SetShadowMapSize(int _new_shadow_map_size)
  {
    if (this.m_shadow_map_rt != null && _new_shadow_map_size == this.shadow_map_size)
      return;
    if (this.m_shadow_map_rt != null)
      UnityEngine.Object.DestroyImmediate(this.m_shadow_map_rt);
    // Sizes are clamped to 32..2048, so a request of 4096 yields 2048.
    this.shadow_map_size = Mathf.Clamp(_new_shadow_map_size, 32, 2048);
    this.CreateShadowMapRenderTexture();
  }

  public virtual void CreateShadowMapRenderTexture()
  {
    // Square with a 16-bit depth buffer. DontSave keeps it out of the scene, and SetShadowMapSize
    // destroys the old one explicitly.
    this.m_shadow_map_rt = new RenderTexture(this.shadow_map_size, this.shadow_map_size, 16);
    this.m_shadow_map_rt.name = RuntimeServices.op_Addition("__ShadowMap", this.GetInstanceID().ToString());
    this.m_shadow_map_rt.isPowerOfTwo = true;
    this.m_shadow_map_rt.filterMode = this.shadow_map_filter_mode;
    this.m_shadow_map_rt.hideFlags = HideFlags.DontSave;
    // The texture goes to the camera that OnEnable chose.
    this.m_shadow_camera.targetTexture = this.m_shadow_map_rt;
  }

  public virtual void OnDisable()
  {
  }

  /// <summary>
  /// Replaces the texture without destroying the previous one, and leaves shadow_map_size
  /// unchanged.
  /// </summary>
  public virtual void OnSetRenderTexture(RenderTexture _render_texture)
  {
    this.m_shadow_map_rt = _render_texture;
    this.m_shadow_camera.targetTexture = this.m_shadow_map_rt;
  }

  /// <summary>
  /// Unity does not call this by its name; a caller invokes it after OnEnable has set the camera.
  /// </summary>
  public virtual void OnRenderMy()
  {
    CameraReplacementShader cameraReplacementShader = this.m_shadow_camera.GetComponent(typeof (CameraReplacementShader)) as CameraReplacementShader;
    // Requires a CameraReplacementShader beside the chosen camera. Only objects whose RenderType tag matches
    // a subshader in the replacement shader are drawn.
    this.m_shadow_camera.RenderWithShader(cameraReplacementShader.replacement_shader, "RenderType");
  }

  public virtual void LateUpdate()
  {
    if (this.m_shadow_camera == null)
      return;
    if (this.m_shadow_map_rt == null)
      this.CreateShadowMapRenderTexture();
    // Bias matrix maps clip space [-1,1] to [0,1] on each axis: x becomes 0.5x + 0.5, so -1 goes
    // to 0 and 1 to 1.
    this.texMatrix = Matrix4x4.identity;
    this.texMatrix[0, 0] = 0.5f;
    this.texMatrix[1, 1] = 0.5f;
    this.texMatrix[2, 2] = 0.5f;
    this.texMatrix[0, 3] = 0.5f;
    this.texMatrix[1, 3] = 0.5f;
    this.texMatrix[2, 3] = 0.5f;
    // Takes a world position through the camera's view and projection into shadow-map texture
    // coordinates, after division by w.
    Matrix4x4 transpose = this.texMatrix * this.m_shadow_camera.projectionMatrix * this.m_shadow_camera.worldToCameraMatrix;
    Shader.SetGlobalColor("_ShadowColorGlobalLANVORA", this.clouds_shadow_color);
    Shader.SetGlobalTexture("_ShadowTextureGlobalLANVORA", this.m_shadow_map_rt);
    Shader.SetGlobalMatrix("_ShadowMatrixGlobalLANVORA", transpose);
    // The cloud globals get the same color, texture and matrix only when use_clouds is set;
    // otherwise they keep whatever they held before.
    if (!this.use_clouds)
      return;
    Shader.SetGlobalColor("_CloudShadowColorGlogal", this.clouds_shadow_color);
    Shader.SetGlobalTexture("_CloudTex", this.m_shadow_map_rt);
    Shader.SetGlobalMatrix("_CloudProjectionMatrix", transpose);
  }

  public virtual void Main()
  {
  }
}
