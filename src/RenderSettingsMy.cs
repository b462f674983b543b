/*
 * Pushes scene rendering settings into Unity's global shader state and switches effect objects on
 * or off according to a QualityInfo. UpdateByQuality stores the quality info and calls
 * UpdateShaderKeywords. That method clears every project keyword and re-enables the ones the
 * quality flags and lightmap type call for. It also toggles rain, reflection, lightning, shadow,
 * cloud and fog objects and sets the global shader LOD and the scene LOD groups. Update then feeds
 * per-frame globals: scrolling cloud and snow projection matrices, fog parameters and camera axes.
 * Awake publishes the component as s_instance for the static helpers, and ExecuteInEditMode makes
 * all of this run in the editor too.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
[ExecuteInEditMode]
public class RenderSettingsMy : MonoBehaviour
{
	public bool doodle = false;
	public eLightmapType lightmap_type = eLightmapType.LT_STANDART_UNITY;
	public bool vehicles_lights_enabled = false;
	public Camera camera_cloud;
	public float u_shift = 0.5f;
	public float v_shift = 0.5f;
	public Color clouds_shadow_color = new Color ( 0.5f , 0.5f , 0.5f , 1 );
	public Texture clouds_texture;
	public float clouds_uv_tiling = 1;
	public Color sun_color = new Color ( 0.5f , 0.5f , 0.5f , 1 );
	public Texture fog_texture;
	public float fog_height = 0;
	public Color fog_color = new Color ( 0.5f , 0.5f , 0.5f , 1 );
	public Vector2 fog_shadow_offset = Vector2.zero;
	public Shader[] fog_shaders;
	public Texture snow_texture;
	public float snow_uv_tiling = 1;
	public float snow_uv_angle = 0;
	public Shader freeze_shader;
	public Texture freeze_texture;
	public Texture freeze_bump;
	public float specular_overbright = 0;
	public Texture2D hatch_0_texture;
	public Texture2D hatch_1_texture;
	public Texture2D hatch_fader_texture;
	public GameObject[] reflection_objects;
	public GameObject[] snow_objects;
	public GameObject[] rain_splashes_objects;
	public GameObject[] rain_falling_objects;
	public GameObject[] dynamic_shadows_objects;
	public GameObject[] thunder_lightning_objects;
	public GameObject[] dynamic_clouds;
	public GameObject[] dynamic_fog;
	public GameObject dir_light_realtime;
	public GameObject dir_light_lightmapping;
	public GameObject[] lod_0_objects;
	public GameObject[] lod_0_1_objects;
	/// <summary>
	/// Scroll offset of the cloud projection; Update keeps each axis in [0,1).
	/// </summary>
	private Vector2 m_uv = Vector2.zero;
	/// <summary>
	/// Null until UpdateByQuality is called; until then Update returns early and
	/// UpdateShaderKeywords leaves every keyword off.
	/// </summary>
	private QualityInfo m_quality_info;
	/// <summary>
	/// Set in Awake; if several instances exist, the last one to wake wins.
	/// </summary>
	[NonSerialized]
	public static RenderSettingsMy s_instance;

	public virtual void Awake (){
		s_instance = this;
	}

	/// <summary>
	/// Shader keywords are global and outlive the scene, so they are kept on a level reload and
	/// switched off otherwise.
	/// </summary>
	public static void ClearStaticData ( bool _level_reload  ){
		s_instance = null;
		if ( !_level_reload ){
			DisableAllKeywords (  );
		}
	}

	/// <summary>
	/// Resets every keyword this class can enable, plus the full-wind flag and the specular
	/// overbright value, so UpdateShaderKeywords always starts from a known state.
	/// </summary>
	public static void DisableAllKeywords ( ){
		Shader.DisableKeyword ( "LANVORA_CLOUDS_ON" );
		Shader.DisableKeyword ( "LANVORA_SPECULAR_ON" );
		Shader.DisableKeyword ( "LANVORA_STREET_REFRACTION_ON" );
		Shader.DisableKeyword ( "LANVORA_STREET_REFLECTION_ON" );
		Shader.DisableKeyword ( "LANVORA_LIGHTNING_ON" );
		Shader.DisableKeyword ( "LANVORA_DOODLE_ON" );
		Shader.DisableKeyword ( "LANVORA_FOG_ON" );
		Shader.DisableKeyword ( "LANVORA_UNITY_LM_ON" );
		Shader.DisableKeyword ( "LANVORA_UNITY_LM_COMBINED" );
		Shader.DisableKeyword ( "LANVORA_UNITY_LM_DUAL" );
		Shader.DisableKeyword ( "LANVORA_SHADOWS_ON" );
		Shader.DisableKeyword ( "LANVORA_FULL_WIND" );
		Shader.DisableKeyword ( "LANVORA_SNOW_ON" );
		WindZonesManager.s_full_wind_enabled = false;
		Shader.SetGlobalFloat ( "_SpecularOverbrightGlobal" , 0 );
	}

	/// <summary>
	/// Returns null when no instance has woken.
	/// </summary>
	public static Shader GetFreezeShader ( ){
		if ( s_instance ){
			return s_instance.freeze_shader;
		}
		return null;
	}

	public virtual QualityInfo GetQualityInfo (){
		return m_quality_info;
	}

	public virtual void UpdateShaderKeywords (){
		// Everything is cleared first, so any flag that is false simply leaves its keyword off.
		DisableAllKeywords (  );
		// Without quality info the method stops here, leaving all keywords off and no objects
		// touched.
		if ( m_quality_info == null ){
			return;
		}
		if ( m_quality_info.use_specular ){
			Shader.EnableKeyword ( "LANVORA_SPECULAR_ON" );
		}
		if ( m_quality_info.use_clouds ){
			Shader.EnableKeyword ( "LANVORA_CLOUDS_ON" );
		}
		if ( m_quality_info.use_street_refraction ){
			Shader.EnableKeyword ( "LANVORA_STREET_REFRACTION_ON" );
		}
		// Each object group is shown or hidden to match its quality flag.
		for ( int i = 0; i < rain_splashes_objects.get_length (); i++ ) {
			rain_splashes_objects [ i ].SetActive ( m_quality_info.use_rain_splashes );
		}
		for ( int i = 0; i < rain_falling_objects.get_length (); i++ ) {
			rain_falling_objects [ i ].SetActive ( m_quality_info.use_rain_falling );
		}
		for ( int i = 0; i < reflection_objects.get_length (); i++ ) {
			reflection_objects [ i ].SetActive ( m_quality_info.use_street_reflection );
		}
		for ( int i = 0; i < thunder_lightning_objects.get_length (); i++ ) {
			thunder_lightning_objects [ i ].SetActive ( m_quality_info.use_thunder_lightning );
		}
		if ( m_quality_info.use_street_reflection ){
			Shader.EnableKeyword ( "LANVORA_STREET_REFLECTION_ON" );
		}
		if ( m_quality_info.use_thunder_lightning ){
			Shader.EnableKeyword ( "LANVORA_LIGHTNING_ON" );
		}
		if ( m_quality_info.use_fog ){
			Shader.EnableKeyword ( "LANVORA_FOG_ON" );
		}
		if ( m_quality_info.use_dynamic_shadows ){
			Shader.EnableKeyword ( "LANVORA_SHADOWS_ON" );
		}
		if ( m_quality_info.use_snow ){
			Shader.EnableKeyword ( "LANVORA_SNOW_ON" );
		}
		// The shadow map size is broadcast only when shadows are used; DontRequireReceiver keeps
		// children without SetShadowMapSize from raising an error.
		for ( int i = 0; i < dynamic_shadows_objects.get_length (); i++ ) {
			if ( m_quality_info.use_dynamic_shadows ){
				dynamic_shadows_objects [ i ].BroadcastMessage ( "SetShadowMapSize" , m_quality_info.shadow_map_size , SendMessageOptions.DontRequireReceiver );
			}
			dynamic_shadows_objects [ i ].SetActive ( m_quality_info.use_dynamic_shadows );
		}
		if ( dynamic_clouds != null ){
			for ( int i = 0; i < dynamic_clouds.get_length (); i++ ) {
				dynamic_clouds [ i ].SetActive ( m_quality_info.use_clouds );
			}
		}
		if ( dynamic_fog != null ){
			for ( int i = 0; i < dynamic_fog.get_length (); i++ ) {
				dynamic_fog [ i ].SetActive ( m_quality_info.use_fog );
			}
		}
		for ( int i = 0; i < fog_shaders.get_length (); i++ ) {
			fog_shaders [ i ].maximumLOD = ( !m_quality_info.use_fog ) ? ( 400 ) : ( 500 );
		}
		// The dissolve textures are published only when a freeze shader is assigned.
		if ( freeze_shader ){
			Shader.SetGlobalTexture ( "_DissolveTex" , freeze_texture );
			Shader.SetGlobalTexture ( "_DissolveBumpMap" , freeze_bump );
		}
		// && binds tighter than ||, so before the main menu is initialized the component's doodle
		// field decides, and afterwards the global doodle skin flag decides.
		if ( doodle && !gui_main_menu.s_initialized || globals.s_doodle_skin && gui_main_menu.s_initialized ){
			Shader.EnableKeyword ( "LANVORA_DOODLE_ON" );
		}
		// The hatch textures are set only when all three are assigned.
		if ( hatch_0_texture && hatch_1_texture && hatch_fader_texture ){
			Shader.SetGlobalTexture ( "_Hatch0Global" , hatch_0_texture );
			Shader.SetGlobalTexture ( "_Hatch1Global" , hatch_1_texture );
			Shader.SetGlobalTexture ( "_HatchFaderGlobal" , hatch_fader_texture );
		}
		// At most one lightmap keyword is enabled; any other lightmap type enables none.
		if ( lightmap_type == eLightmapType.LT_STANDART_UNITY ){
			Shader.EnableKeyword ( "LANVORA_UNITY_LM_ON" );
		}
		else if ( lightmap_type == eLightmapType.LT_COMBINED_UNITY ){
			Shader.EnableKeyword ( "LANVORA_UNITY_LM_COMBINED" );
		}
		else if ( lightmap_type == eLightmapType.LT_DUAL_DEBUG_UNITY ){
			Shader.EnableKeyword ( "LANVORA_UNITY_LM_DUAL" );
		}
		// Logs the quality settings that the LOD choice below depends on.
		Debug.Log ( RuntimeServices.op_Addition ( "QualitySettings.maximumLODLevel " , QualitySettings.maximumLODLevel.ToString (  ) ) );
		Debug.Log ( RuntimeServices.op_Addition ( "QualitySettings.masterTextureLimit " , QualitySettings.masterTextureLimit.ToString (  ) ) );
		int shader_lod = 1000;
		// A masterTextureLimit of 0 means full-resolution textures. That setting turns on full
		// wind and starts the shader LOD at 1000; any other texture limit starts it at 500.
		if ( QualitySettings.masterTextureLimit == 0 ){
			Shader.EnableKeyword ( "LANVORA_FULL_WIND" );
			WindZonesManager.s_full_wind_enabled = true;
		}
		else{
			WindZonesManager.s_full_wind_enabled = false;
			shader_lod = 500;
		}
		// A non-zero shader_lod_n from the quality info replaces that starting value.
		if ( m_quality_info.shader_lod_n != 0 ){
			shader_lod = m_quality_info.shader_lod_n;
		}
		// After the cap at 470, the clouds keyword depends only on the LOD and overrides the
		// use_clouds choice made earlier. For example, a texture limit of 0 with shader_lod_n 0
		// gives 1000, which is capped to 470, so clouds are on. A shader_lod_n of 300 gives 300,
		// so clouds are off.
		shader_lod = System.Math.Min ( 470 , shader_lod );
		if ( shader_lod >= 470 ){
			Shader.EnableKeyword ( "LANVORA_CLOUDS_ON" );
		}
		else{
			Shader.DisableKeyword ( "LANVORA_CLOUDS_ON" );
		}
		Shader.globalMaximumLOD = shader_lod;
		// scene_lod selects which LOD object groups stay active.
		ActivateObjectsLODs ( m_quality_info.scene_lod );
	}

	public virtual void UpdateByQuality ( QualityInfo _quality_info  ){
		// Stored before the update so that both UpdateShaderKeywords and later Update calls read
		// the new settings.
		m_quality_info = _quality_info;
		UpdateShaderKeywords (  );
	}

	public virtual void Update (){
		if ( m_quality_info == null ){
			return;
		}
		// The cloud, snow and sun globals are sent only while clouds are used and a cloud camera
		// is set.
		if ( m_quality_info.use_clouds && camera_cloud ){
			// Mathf.Repeat wraps the offset into [0,1); with u_shift 0.5 the offset completes one
			// cycle every 2 seconds.
			m_uv.x = Mathf.Repeat ( m_uv.x + Time.deltaTime * u_shift , 1 );
			m_uv.y = Mathf.Repeat ( m_uv.y + Time.deltaTime * v_shift , 1 );
			// World points are taken into the cloud camera's view space, scaled by
			// clouds_uv_tiling times 0.001, then shifted by the scroll offset. At tiling 1, 1000
			// view-space units span one texture repeat.
			Matrix4x4 val = Matrix4x4.TRS ( new Vector3 ( m_uv.x , m_uv.y , 0 ) , Quaternion.identity , clouds_uv_tiling * new Vector3 ( 0.001f , 0.001f , 0.001f ) ) * camera_cloud.worldToCameraMatrix;
			Shader.SetGlobalMatrix ( "_CloudProjectionMatrix" , val );
			// Snow uses a fixed 200 by 200 orthographic projection, combined with a 90 degree X
			// rotation, snow_uv_angle degrees about Z and a uniform scale of snow_uv_tiling.
			Matrix4x4 val2 = Matrix4x4.Ortho ( -100 , 100 , 100 , -100 , 1 , 100 ) * Matrix4x4.TRS ( Vector3.zero , Quaternion.Euler ( 0 , 0 , snow_uv_angle ) * Quaternion.Euler ( 90 , 0 , 0 ) , snow_uv_tiling * Vector3.one );
			Shader.SetGlobalMatrix ( "_SnowProjectionMatrix" , val2 );
			Shader.SetGlobalTexture ( "_SnowTexGlobal" , snow_texture );
			Shader.SetGlobalColor ( "_CloudShadowColorGlogal" , clouds_shadow_color );
			Shader.SetGlobalColor ( "_SunColorGlobal" , sun_color );
			Shader.SetGlobalTexture ( "_CloudTex" , clouds_texture );
		}
		// The fog globals are set only while fog is used and a fog texture is assigned.
		if ( m_quality_info.use_fog && fog_texture ){
			Shader.SetGlobalTexture ( "_FogTexGlobal" , fog_texture );
			Shader.SetGlobalFloat ( "_FogHeightGlobal" , fog_height );
			Shader.SetGlobalColor ( "_FogColorGlobal" , fog_color );
			Shader.SetGlobalVector ( "_FoxUVOffsetGlobal" , fog_shadow_offset );
		}
		// Prefers the camera_movement transform, falls back to Camera.main, and skips the camera
		// vectors when neither exists.
		Transform val3 = ( !camera_movement.s_camera_transform ) ? ( ( !Camera.main ) ? ( null ) : ( Camera.main.transform ) ) : ( camera_movement.s_camera_transform );
		if ( val3 ){
			Shader.SetGlobalVector ( "_LanvoraCameraRight" , val3.right );
			Shader.SetGlobalVector ( "_LanvoraCameraUp" , val3.up );
		}
	}

	public static void OnGuiQualitySettings (){
		// Runs only when globals.s_debug is set and an instance exists; the quality GUI may change
		// settings, so the keywords are reapplied after each call.
		if ( !globals.s_debug || !s_instance ){
			return;
		}
		s_instance.GetQualityInfo (  ).OnGuiQualitySettings (  );
		s_instance.UpdateShaderKeywords (  );
	}

	public static object VehiclesLightsEnabled ( ){
		// Returns null when no instance exists, and otherwise the boxed vehicles_lights_enabled
		// value, so callers must handle both.
		return ( !s_instance ) ? ( ( object ) s_instance ) : ( s_instance.vehicles_lights_enabled );
	}

	/// <summary>
	/// Level 0 activates both groups. Level 1 hides lod_0_objects and shows lod_0_1_objects. Level
	/// 2 or higher hides both, and a negative level acts like level 1. Null entries are skipped.
	/// </summary>
	public virtual void ActivateObjectsLODs ( int _lod  ){
		if ( lod_0_objects != null ){
			int i;
			if ( _lod == 0 ){
				i = 0;
				while ( i < lod_0_objects.get_length () ) {
					if ( lod_0_objects [ i ] ){
						lod_0_objects [ i ].SetActive ( true );
					}
					i++;
				}
			}
			else{
				i = 0;
				while ( i < lod_0_objects.get_length () ) {
					if ( lod_0_objects [ i ] ){
						lod_0_objects [ i ].SetActive ( false );
					}
					i++;
				}
			}
		}
		if ( lod_0_1_objects != null ){
			int i;
			if ( _lod < 2 ){
				i = 0;
				while ( i < lod_0_1_objects.get_length () ) {
					if ( lod_0_1_objects [ i ] ){
						lod_0_1_objects [ i ].SetActive ( true );
					}
					i++;
				}
				return;
			}
			i = 0;
			while ( i < lod_0_1_objects.get_length () ) {
				if ( lod_0_1_objects [ i ] ){
					lod_0_1_objects [ i ].SetActive ( false );
				}
				i++;
			}
		}
	}

	public virtual void Main (){
	}
}
