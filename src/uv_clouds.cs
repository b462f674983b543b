/*
 * Drives global shader state for the scene. Its boolean flags switch a fixed set of shader
 * keywords and listed effect objects on or off, and each frame it scrolls a cloud projection and
 * publishes fog and camera vectors as shader globals. UpdateShaderKeywords clears the keywords
 * through DisableAllKeywords before re-enabling them, and it runs on enable and after
 * UpdateByQuality copies quality settings into the flags. Awake sets the static s_instance and
 * ClearStaticData resets it. ExecuteInEditMode makes these callbacks run in the editor as well.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class uv_clouds : MonoBehaviour 
{
	public bool use_specular = true;
	public bool use_clouds = true;
	public bool use_street_refraction;
	public bool use_street_reflection;
	public bool use_thunder_lightning;
	public bool use_rain_splashes;
	public bool use_rain_falling;
	public bool use_fog;
	public GlobalFog global_fog;
	public bool use_global_fog;
	public bool doodle = false;
	public bool use_unity_lightmaps = false;
	public Camera camera_cloud;
	public float u_shift = 0.5f;
	public float v_shift = 0.5f;
	public Color clouds_shadow_color = new Color(0.5f, 0.5f, 0.5f, 1);
	public Texture clouds_texture;
	public float clouds_uv_tiling = 1;
	public Color sun_color = new Color(0.5f, 0.5f, 0.5f, 1);
	public Texture fog_texture;
	public float fog_height = 0;
	public Color fog_color = new Color(0.5f, 0.5f, 0.5f, 1);
	public Shader[] fog_shaders;
    public Shader freeze_shader;
    public Texture freeze_texture;
    public Texture freeze_bump;
	public float specular_overbright;
	public Texture2D hatch_0_texture;
	public Texture2D hatch_1_texture;
	public Texture2D hatch_fader_texture;
	public GameObject[] reflection_objects;
	public GameObject[] rain_splashes_objects;
	public GameObject[] rain_falling_objects;
	
	/// <summary>
	/// Cloud scroll offset, with each component kept in the range [0, 1) by Mathf.Repeat in Update.
	/// </summary>
	Vector2 m_uv = Vector2.zero;
	
	//------------------------------------------------------------------------------------------------------------//
    [System.NonSerialized]
    public static uv_clouds s_instance = null;
    /// <summary>
    /// If several instances exist, the last one to wake overwrites the static.
    /// </summary>
    public virtual void Awake() { s_instance = this; }
    public static void ClearStaticData() { s_instance = null; }
	public virtual void OnEnable() 
	{	
		UpdateShaderKeywords();
		// Each enable resets this global to zero.
		Shader.SetGlobalFloat("_SpecularOverbrightGlobal", 0.0f);
	}
	//------------------------------------------------------------------------------------------------------------//
	public virtual void OnDisable() { DisableAllKeywords(); }
	//------------------------------------------------------------------------------------------------------------//
	public virtual void DisableAllKeywords()
	{
		Shader.DisableKeyword("LANVORA_CLOUDS_ON");
		Shader.DisableKeyword("LANVORA_SPECULAR_ON");
		Shader.DisableKeyword("LANVORA_STREET_REFRACTION_ON");
		Shader.DisableKeyword("LANVORA_STREET_REFLECTION_ON");
		Shader.DisableKeyword("LANVORA_LIGHTNING_ON");
		Shader.DisableKeyword("LANVORA_DOODLE_ON");
		Shader.DisableKeyword("LANVORA_FOG_ON");
		Shader.DisableKeyword("LANVORA_UNITY_LM_ON");
	}
	//------------------------------------------------------------------------------------------------------------//
	public virtual void UpdateShaderKeywords()
	{
		// Keywords are global, so without this reset a flag switched to false would leave its
		// keyword on from an earlier call.
		DisableAllKeywords();
		if (use_specular) Shader.EnableKeyword("LANVORA_SPECULAR_ON");
		if (use_clouds) Shader.EnableKeyword("LANVORA_CLOUDS_ON");
		if (use_street_refraction) Shader.EnableKeyword("LANVORA_STREET_REFRACTION_ON");
		// Each listed object and its children follow the matching flag, so these groups are
		// switched off here as well as on.
		for(int i=0; i<reflection_objects.Length; i++) reflection_objects[i].SetActiveRecursively(use_street_reflection);
		for(int i=0; i<rain_splashes_objects.Length; i++) rain_splashes_objects[i].SetActiveRecursively(use_rain_splashes);
		for(int i=0; i<rain_falling_objects.Length; i++) rain_falling_objects[i].SetActiveRecursively(use_rain_falling);
		if (use_street_reflection) Shader.EnableKeyword("LANVORA_STREET_REFLECTION_ON");
		if (use_thunder_lightning) Shader.EnableKeyword("LANVORA_LIGHTNING_ON");
		if (use_fog) Shader.EnableKeyword("LANVORA_FOG_ON");
		if (global_fog) global_fog.enabled = use_global_fog;
		// With fog on, maximumLOD is 500; otherwise it is 400. Subshaders with a LOD above 400 are
		// therefore used only when fog is enabled.
		for(int i=0; i<fog_shaders.Length; i++) fog_shaders[i].maximumLOD = (use_fog) ? 500 : 400;
		if (freeze_shader)
		{
            Shader.SetGlobalTexture("_DissolveTex", freeze_texture);
            Shader.SetGlobalTexture("_DissolveBumpMap", freeze_bump);
		}
		// && binds tighter than ||, so the keyword is on when doodle is set before the main menu
		// is initialized, or when globals.s_doodle_skin is set after it is.
		if (doodle && !gui_main_menu.s_initialized || globals.s_doodle_skin && gui_main_menu.s_initialized) Shader.EnableKeyword("LANVORA_DOODLE_ON");
		// The hatch textures are published only when all three are assigned.
		if (hatch_0_texture && hatch_1_texture && hatch_fader_texture)
		{
			Shader.SetGlobalTexture("_Hatch0Global", hatch_0_texture);
			Shader.SetGlobalTexture("_Hatch1Global", hatch_1_texture);
			Shader.SetGlobalTexture("_HatchFaderGlobal", hatch_fader_texture);
		}
		if (use_unity_lightmaps) Shader.EnableKeyword("LANVORA_UNITY_LM_ON");
		// This keyword is enabled on every call, whatever the flags are.
		Shader.EnableKeyword("LANVORA_SHADOWS_ON");
	}
	//------------------------------------------------------------------------------------------------------------//
	public virtual void UpdateByQuality(QualityInfo _quality_info)
	{
		bool dirty = false;
		// Only these eight flags come from the quality info; the global fog, doodle and lightmap
		// settings stay as they are.
		if (use_specular != _quality_info.use_specular) { use_specular = _quality_info.use_specular; dirty = true; }
		if (use_clouds != _quality_info.use_clouds) { use_clouds = _quality_info.use_clouds; dirty = true; }
		if (use_street_refraction != _quality_info.use_street_refraction) { use_street_refraction = _quality_info.use_street_refraction; dirty = true; }
		if (use_street_reflection != _quality_info.use_street_reflection) { use_street_reflection = _quality_info.use_street_reflection; dirty = true; }
		if (use_rain_splashes != _quality_info.use_rain_splashes) { use_rain_splashes = _quality_info.use_rain_splashes; dirty = true; }
		if (use_rain_falling != _quality_info.use_rain_falling) { use_rain_falling = _quality_info.use_rain_falling; dirty = true; }
		if (use_thunder_lightning != _quality_info.use_thunder_lightning) { use_thunder_lightning = _quality_info.use_thunder_lightning; dirty = true; }
		if (use_fog != _quality_info.use_fog) { use_fog = _quality_info.use_fog; dirty = true; }
		// Rebuilds keywords and object states from the updated flags.
		UpdateShaderKeywords();
	}
	//------------------------------------------------------------------------------------------------------------//
	public virtual void Update() // move the clouds and pass global shader parameters
	{
		if (use_clouds && camera_cloud)
		{
			// For example, with u_shift 0.5 and a 0.02 s frame, x grows by 0.01 per frame, and
			// 0.995 wraps to 0.005.
			m_uv.x = Mathf.Repeat(m_uv.x + Time.deltaTime*u_shift, 1.0f);
			m_uv.y = Mathf.Repeat(m_uv.y + Time.deltaTime*v_shift, 1.0f);
			
			// A world point goes into the cloud camera's space, is scaled by 0.001 × tiling, and
			// is then offset by m_uv. With tiling 1, a camera-space x of 1000 becomes 1 + m_uv.x.
			Matrix4x4 cloud_proj = Matrix4x4.TRS(new Vector3(m_uv.x, m_uv.y, 0), Quaternion.identity, clouds_uv_tiling * new Vector3(0.001f, 0.001f, 0.001f))*camera_cloud.worldToCameraMatrix;

			Shader.SetGlobalMatrix("_CloudProjectionMatrix", cloud_proj);
			Shader.SetGlobalColor("_CloudShadowColorGlogal", clouds_shadow_color);
			Shader.SetGlobalColor("_SunColorGlobal", sun_color);
			Shader.SetGlobalTexture("_CloudTex", clouds_texture);
			// Shares the cloud offset, so wind motion stays in step with the cloud scroll.
			Shader.SetGlobalVector("_VertexWindPos", new Vector4(m_uv.x, m_uv.y, 1.0f, 1.0f));
		}
		if (fog_texture)
		{
			Shader.SetGlobalTexture("_FogTexGlobal", fog_texture);
			Shader.SetGlobalFloat("_FogHeightGlobal", fog_height);
			Shader.SetGlobalColor("_FogColorGlobal", fog_color);
		}

        // Set global shader variables for this camera
        Transform trans = camera_movement.s_camera_transform ? camera_movement.s_camera_transform : (Camera.main ? Camera.main.transform : null);
        if (trans)
        {
            Shader.SetGlobalVector("_LanvoraCameraRight", trans.right);
            Shader.SetGlobalVector("_LanvoraCameraUp", trans.up);
        }
	}
}
