/*
 * Holds one platform's graphics settings: feature toggles, LOD values, shadow map size and a list
 * of objects to switch off. QualityManager picks an entry, copies it, adjusts it and compares it.
 * OnGuiQualitySettings draws the toggles as a single column of rows, placed with a shared static
 * cursor.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class QualityInfo
{
    public QualityPlatform platform_type = QualityPlatform.iPhone4;

    /// <summary>
    /// scene_lod and shader_lod_n are copied and compared along with the toggles; nothing here
    /// reads them otherwise.
    /// </summary>
    public int scene_lod;
    public int shader_lod_n;

    public bool use_specular = true;
    public bool use_clouds = true;
    public bool use_street_refraction;
    public bool use_street_reflection = true;
    public bool use_thunder_lightning;
    public bool use_rain_splashes;
    public bool use_rain_falling;
    public bool use_fog;
    public bool use_snow;
    public bool use_dynamic_shadows;
    public int shadow_map_size = 1024;

    /// <summary>
    /// ApplyQuality switches these objects off, children included; nothing here turns them back on.
    /// </summary>
    public GameObject[] disable_objects;

    /// <summary>
    /// s_gui_y_pos is a static y cursor in GUI units, shared by all instances; each drawn row
    /// advances it by s_gui_row_height.
    /// </summary>
    [NonSerialized]
    public static int s_gui_y_pos;
    [NonSerialized]
    public static int s_gui_row_height = 45;

    public virtual void ApplyQuality()
    {
        for (int i = 0; i < Extensions.get_length(disable_objects); i++)
        {
            disable_objects[i].SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Copies every setting except platform_type and disable_objects, so the target keeps its own
    /// platform and objects to disable.
    /// </summary>
    public virtual void CopyFrom(QualityInfo _quality_info)
    {
        use_specular = _quality_info.use_specular;
        use_clouds = _quality_info.use_clouds;
        use_street_refraction = _quality_info.use_street_refraction;
        use_street_reflection = _quality_info.use_street_reflection;
        use_thunder_lightning = _quality_info.use_thunder_lightning;
        use_rain_splashes = _quality_info.use_rain_splashes;
        use_rain_falling = _quality_info.use_rain_falling;
        use_fog = _quality_info.use_fog;
        use_snow = _quality_info.use_snow;
        use_dynamic_shadows = _quality_info.use_dynamic_shadows;
        shadow_map_size = _quality_info.shadow_map_size;
        scene_lod = _quality_info.scene_lod;
        shader_lod_n = _quality_info.shader_lod_n;
    }

    /// <summary>
    /// Compares exactly the fields that CopyFrom copies, so after a.CopyFrom(b), a.IsEqual(b) is
    /// true.
    /// </summary>
    public virtual bool IsEqual(QualityInfo _quality_info)
    {
        return
            (use_specular == _quality_info.use_specular && use_clouds == _quality_info.use_clouds && use_street_refraction == _quality_info.use_street_refraction && use_street_reflection == _quality_info.use_street_reflection && use_thunder_lightning == _quality_info.use_thunder_lightning && use_rain_splashes == _quality_info.use_rain_splashes && use_rain_falling == _quality_info.use_rain_falling && use_fog == _quality_info.use_fog && use_snow == _quality_info.use_snow && shadow_map_size == _quality_info.shadow_map_size && use_dynamic_shadows == _quality_info.use_dynamic_shadows && scene_lod == _quality_info.scene_lod && shader_lod_n == _quality_info.shader_lod_n);
    }

    public virtual void UpdateByVisualVariantInfo(VisualVariantInfo _variant_info)
    {
        // Only snow comes from the variant; all other settings stay as they are.
        use_snow = _variant_info.snow;
    }

    public virtual bool OnGuiQualityProperty(bool _property, string _property_name)
    {
        // The checkbox fills the first 50 units of the row and the label the next 250. The method
        // returns the toggle's new state so the caller can store it.
        GUIMy.Rectangle(PlatformUtils.GuiRect(0, s_gui_y_pos, 50, s_gui_row_height));
        bool ret = GUI.Toggle(PlatformUtils.GuiRect(0, s_gui_y_pos, 50, s_gui_row_height), _property, " ");
        GUI.Label(PlatformUtils.GuiRect(50, s_gui_y_pos, 250, s_gui_row_height), _property_name);
        s_gui_y_pos += s_gui_row_height;
        return ret;
    }

    /// <summary>
    /// Must run inside OnGUI, as GUI.Toggle and GUI.Label require. Rows start at 0, so with a row
    /// height of 45 Specular sits at 0, Clouds at 45 and Shadows at 405. shadow_map_size and the
    /// LOD values get no row.
    /// </summary>
    public virtual void OnGuiQualitySettings()
    {
        s_gui_y_pos = 0;
        use_specular = OnGuiQualityProperty(use_specular, "Specular");
        use_clouds = OnGuiQualityProperty(use_clouds, "Clouds");
        use_street_reflection = OnGuiQualityProperty(use_street_reflection, "Reflection");
        use_street_refraction = OnGuiQualityProperty(use_street_refraction, "Refraction");
        use_thunder_lightning = OnGuiQualityProperty(use_thunder_lightning, "Thunder Lightning");
        use_rain_splashes = OnGuiQualityProperty(use_rain_splashes, "Rain splashes");
        use_rain_falling = OnGuiQualityProperty(use_rain_falling, "Rain falling");
        use_fog = OnGuiQualityProperty(use_fog, "Fog");
        use_snow = OnGuiQualityProperty(use_snow, "Snow");
        use_dynamic_shadows = OnGuiQualityProperty(use_dynamic_shadows, "Shadows");
    }
}
