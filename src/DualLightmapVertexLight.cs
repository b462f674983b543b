/*
 * Drives a point light's color and position into shaders on a set of renderers, with optional
 * cross-fading intensity and a scrolling cookie texture. PrepareMaterials runs from Start: it puts
 * the cookie texture on each renderer's shared material and gathers the distinct shared materials.
 * When the light is not dynamic, it pushes the values once. In that case, in play mode, it
 * disables the component. Otherwise Update recomputes and pushes them every frame, in the editor
 * as well. The values go out as a shader global, on each gathered shared material, or through one
 * property block applied to each renderer.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
[ExecuteInEditMode()]
public class DualLightmapVertexLight : MonoBehaviour
{
  /// <summary>
  /// Alpha scales brightness, since the pushed RGB is this color times 4 times alpha. Update
  /// overwrites alpha whenever cross_fade_speed is non-zero.
  /// </summary>
  public Color color;

  /// <summary>
  /// Sent as 1/(radius*radius) in the w of the light position: the default 10 gives 0.01, and zero
  /// gives infinity.
  /// </summary>
  public float radius;

  /// <summary>
  /// When false, PrepareMaterials pushes the values once. In play mode it then disables the
  /// component so Update stops rewriting them.
  /// </summary>
  public bool @dynamic;

  public bool set_global_color;

  public bool use_shared_materials;

  public float collect_radius;

  public Texture2D cookie_texture;

  public float cookie_u_shift;

  public float cookie_v_shift;

  public float cookie_debug_u;

  public float cookie_debug_v;

  /// <summary>
  /// Lower bound for the cross-fade alpha. Update draws its random targets from one unit below this
  /// to one unit above max_intensity.
  /// </summary>
  public float min_intensity;

  public float max_intensity;

  public float cross_fade_speed;

  public Renderer[] renderers_list;

  /// <summary>
  /// Distinct shared materials of renderers_list, filled only by PrepareMaterials when
  /// use_shared_materials is set. The shared-material route writes nothing while this is null.
  /// </summary>
  private Material[] m_shared_materials_list;

  private Transform m_transform;

  private MaterialPropertyBlock material_property_block;

  /// <summary>
  /// Unclamped cross-fade value carried from frame to frame; only its clamped copy becomes color.a.
  /// </summary>
  private float m_cross_fade;

  /// <summary>
  /// Scrolling cookie offset, kept within [0,1) on each axis by Mathf.Repeat.
  /// </summary>
  private Vector2 m_cookie_uv;

  public DualLightmapVertexLight()
  {
    this.color = Color.white;
    this.radius = 10f;
    this.@dynamic = true;
    this.collect_radius = 20f;
    this.max_intensity = 1f;
    this.m_cookie_uv = Vector2.zero;
  }

  public virtual void Awake()
  {
    this.m_transform = this.transform;
  }

  public virtual void Start()
  {
    this.PrepareMaterials();
  }

  public virtual void PrepareMaterials()
  {
    if (this.cookie_texture != null)
    {
      int index = 0;
      while (index < Extensions.get_length(this.renderers_list))
      {
        if (this.renderers_list[index] == null)
        {
          ++index;
          continue;
        }
        this.renderers_list[index].sharedMaterial.SetTexture("_LanvoraDualLMCookieTexture", this.cookie_texture);
        // With no scrolling, the material itself holds a zero cookie offset. Outside the Windows
        // editor's edit mode, Update then adds no UV to the property block.
        if (this.cookie_u_shift == 0 && this.cookie_v_shift == 0)
          this.renderers_list[index].sharedMaterial.SetVector("_LanvoraDualLMCookieUV", Vector2.zero);
        ++index;
      }
    }

    // Linear search keeps each material once, so renderers that share a material cause one write
    // per material rather than one per renderer.
    if (this.use_shared_materials)
    {
      UnityScript.Lang.Array materials = new UnityScript.Lang.Array();
      int index = 0;
      while (index < Extensions.get_length(this.renderers_list))
      {
        if (this.renderers_list[index] == null)
        {
          ++index;
          continue;
        }
        bool listed = false;
        int material_ix = 0;
        while (material_ix < materials.length)
        {
          Material material = materials[material_ix] as Material;
          if (material == this.renderers_list[index].sharedMaterial)
          {
            listed = true;
            break;
          }
          else
          {
            ++material_ix;
            continue;
          }
        }

        if (!listed)
          materials.Add(this.renderers_list[index].sharedMaterial);
        ++index;
      }
      this.m_shared_materials_list = ((Material[])materials.ToBuiltin(typeof (Material)));
    }
    if (!this.@dynamic)
    {
      if (this.m_transform == null)
        this.m_transform = this.transform;
      // The factor is 4 times alpha: white with alpha 0.5 gives RGB 2. Alpha is then forced to 1.
      Color color = 2 * this.color * this.color.a * 2;
      color.a = 1;
      // Only one route carries the values: a global color, each gathered shared material, or a
      // property block on each non-null renderer. The global route sends no position.
      if (this.set_global_color)
        Shader.SetGlobalColor("_LanvoraDualLMLightColor", color);
      else if (this.use_shared_materials)
      {
        if (this.m_shared_materials_list != null)
        {
          float x = this.m_transform.position.x;
          float y = this.m_transform.position.y;
          Vector3 position = this.m_transform.position;
          Vector4 light_pos = new Vector4(x, y, position.z, 1 / (this.radius * this.radius));
          int index = 0;
          while (index < Extensions.get_length(this.m_shared_materials_list))
          {
            this.m_shared_materials_list[index].SetColor("_LanvoraDualLMLightColor", color);
            this.m_shared_materials_list[index].SetVector("_LanvoraDualLMLightPos", light_pos);
            ++index;
          }
        }
      }
      else
      {
        if (this.material_property_block == null)
          this.material_property_block = new MaterialPropertyBlock();
        this.material_property_block.Clear();
        this.material_property_block.AddColor("_LanvoraDualLMLightColor", color);
        this.material_property_block.AddVector("_LanvoraDualLMLightPos", new Vector4(this.m_transform.position.x, this.m_transform.position.y, this.m_transform.position.z, 1 / (this.radius * this.radius)));
        int index = 0;
        while (index < Extensions.get_length(this.renderers_list))
        {
          if (this.renderers_list[index] != null)
            this.renderers_list[index].SetPropertyBlock(this.material_property_block);
          ++index;
        }

      }
      // In edit mode the component stays enabled, so Update keeps pushing values there.
      if (Application.isPlaying)
        this.enabled = false;
    }
  }

  /// <summary>
  /// Unity does not call this by its name, so a caller must invoke it. It pushes black with zero
  /// alpha, still zero after doubling, at the current position, then disables the component.
  /// </summary>
  public virtual void OnDestroyMy()
  {
    if (this.m_transform == null)
      this.m_transform = this.transform;
    if (this.material_property_block == null)
      this.material_property_block = new MaterialPropertyBlock();
    Color color = Color.black;
    color.a = 0;
    if (this.set_global_color)
      Shader.SetGlobalColor("_LanvoraDualLMLightColor", color * 2);
    else if (this.use_shared_materials)
    {
      if (this.m_shared_materials_list != null)
      {
        float x = this.m_transform.position.x;
        float y = this.m_transform.position.y;
        Vector3 position = this.m_transform.position;
        Vector4 light_pos = new Vector4(x, y, position.z, 1 / (this.radius * this.radius));
        int index = 0;
        while (index < Extensions.get_length(this.m_shared_materials_list))
        {
          this.m_shared_materials_list[index].SetColor("_LanvoraDualLMLightColor", color * 2);
          this.m_shared_materials_list[index].SetVector("_LanvoraDualLMLightPos", light_pos);
          ++index;
        }
      }
    }
    else
    {
      this.material_property_block.Clear();
      this.material_property_block.AddColor("_LanvoraDualLMLightColor", color * 2);
      this.material_property_block.AddVector("_LanvoraDualLMLightPos", new Vector4(this.m_transform.position.x, this.m_transform.position.y, this.m_transform.position.z, 1 / (this.radius * this.radius)));
      int index = 0;
      while (index < Extensions.get_length(this.renderers_list))
      {
        if (this.renderers_list[index] != null)
          this.renderers_list[index].SetPropertyBlock(this.material_property_block);
        ++index;
      }

    }
    this.enabled = false;
  }

  public virtual void Update()
  {
    if (this.m_transform == null)
      this.m_transform = this.transform;
    if (this.cross_fade_speed != 0)
    {
      // Eases toward a fresh random target each frame with t equal to cross_fade_speed times
      // deltaTime. Because targets reach one unit past each bound, the clamp on the next line
      // often pins alpha at min_intensity or max_intensity.
      this.m_cross_fade = Mathf.SmoothStep(this.m_cross_fade, UnityEngine.Random.Range(this.min_intensity - 1, this.max_intensity + 1), this.cross_fade_speed * Time.deltaTime);
      this.color.a = Mathf.Clamp(this.m_cross_fade, this.min_intensity, this.max_intensity);
    }
    Color color = 2 * this.color * this.color.a * 2;
    color.a = 1;
    if (this.set_global_color)
      Shader.SetGlobalColor("_LanvoraDualLMLightColor", color);
    else if (this.use_shared_materials)
    {
      if (this.m_shared_materials_list != null)
      {
        float x = this.m_transform.position.x;
        float y = this.m_transform.position.y;
        Vector3 position = this.m_transform.position;
        Vector4 light_pos = new Vector4(x, y, position.z, 1 / (this.radius * this.radius));
        int material_ix = 0;
        while (material_ix < Extensions.get_length(this.m_shared_materials_list))
        {
          this.m_shared_materials_list[material_ix].SetColor("_LanvoraDualLMLightColor", color);
          this.m_shared_materials_list[material_ix].SetVector("_LanvoraDualLMLightPos", light_pos);
          ++material_ix;
        }
      }
    }
    else
    {
      // Only this per-renderer route applies cookie UVs.
      if (this.material_property_block == null)
        this.material_property_block = new MaterialPropertyBlock();
      float x = this.m_transform.position.x;
      float y = this.m_transform.position.y;
      Vector3 position = this.m_transform.position;
      Vector4 light_pos = new Vector4(x, y, position.z, 1 / (this.radius * this.radius));
      this.material_property_block.Clear();
      this.material_property_block.AddColor("_LanvoraDualLMLightColor", color);
      this.material_property_block.AddVector("_LanvoraDualLMLightPos", light_pos);
      if (this.cookie_texture != null)
      {
        // In the Windows editor outside play mode, materials are prepared again each frame and the
        // fixed debug offset is shown instead of scrolling.
        if (Application.platform == RuntimePlatform.WindowsEditor && !Application.isPlaying)
        {
          this.PrepareMaterials();
          this.material_property_block.AddVector("_LanvoraDualLMCookieUV", new Vector2(this.cookie_debug_u, this.cookie_debug_v));
        }
        else if (this.cookie_u_shift != 0 || this.cookie_v_shift != 0)
        {
          // The offset grows by shift times deltaTime and wraps. With shift 0.5 and deltaTime 0.02
          // it gains 0.01 per frame, and 0.995 wraps to 0.005.
          this.m_cookie_uv.x = Mathf.Repeat(this.m_cookie_uv.x + Time.deltaTime * (float)this.cookie_u_shift, 1);
          this.m_cookie_uv.y = Mathf.Repeat(this.m_cookie_uv.y + Time.deltaTime * (float)this.cookie_v_shift, 1);
          this.material_property_block.AddVector("_LanvoraDualLMCookieUV", this.m_cookie_uv);
        }
      }
      int index2 = 0;
      while (index2 < Extensions.get_length(this.renderers_list))
      {
        if (this.renderers_list[index2] != null)
          this.renderers_list[index2].SetPropertyBlock(this.material_property_block);
        ++index2;
      }

    }
  }

  public virtual void Main()
  {
  }
}
