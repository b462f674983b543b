/*
 * Picks the graphics settings entry for the platform, applies it and hands an adjusted copy to the
 * scene's RenderSettingsMy. With ExecuteInEditMode, Awake also runs in the editor. The copy has
 * reflection, refraction and dynamic shadows turned off, takes its snow setting from the current
 * difficulty and is stored in m_last_quality. Static helpers choose a Unity quality level by name
 * and guard one-time initialisation.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
[ExecuteInEditMode]
public class QualityManager : MonoBehaviour
{
    public QualityPlatform editor_platform = QualityPlatform.PC_Mac;
    public eDifficulty difficulty_preview = eDifficulty.EASY;

    public VisualVariantInfo dif_medium = new VisualVariantInfo();
    public VisualVariantInfo dif_hard = new VisualVariantInfo();
    /// <summary>
    /// Holds one entry per platform, found by platform_type; when two entries share a platform, the
    /// first one wins.
    /// </summary>
    public QualityInfo[] quality_list; 

    private QualityInfo m_last_quality = new QualityInfo();
    private bool m_editor_first_time_set = true;
    private eDifficulty m_last_difficulty_preview = eDifficulty.EASY;

    [NonSerialized]
    private static bool s_quality_initialized;

    public virtual void Awake()
    {
        ApplyQuality();
    }

    public virtual void ApplyQuality()
    {   
        // With an empty or missing list, nothing is applied.
        if (Extensions.get_length(quality_list) != 0)
        {
            QualityPlatform platform = QualityPlatform.PC_Mac;

            // Fallback chain: a platform without an entry steps down iPad3, iPad2, iPhone4S,
            // iPhone4, iPad5Air. If that last one is also missing, the PC_Mac entry is used.
            if (platform == QualityPlatform.iPad3 && GetPlatformQualityInfo(platform) == null)
                platform = QualityPlatform.iPad2;
            if (platform == QualityPlatform.iPad2 && GetPlatformQualityInfo(platform) == null)
                platform = QualityPlatform.iPhone4S;
            if (platform == QualityPlatform.iPhone4S && GetPlatformQualityInfo(platform) == null)
                platform = QualityPlatform.iPhone4;
            if (platform == QualityPlatform.iPhone4 && GetPlatformQualityInfo(platform) == null)
                platform = QualityPlatform.iPad5Air;

            QualityInfo qi = GetPlatformQualityInfo(platform);
            if (qi == null) qi = GetPlatformQualityInfo(QualityPlatform.PC_Mac);

            if (qi != null)
            {
                qi.ApplyQuality();

                RenderSettingsMy renderer_settings_my =
                    (RenderSettingsMy) FindObjectOfType(typeof (RenderSettingsMy));
                // Without a RenderSettingsMy in the scene, only the objects in disable_objects are
                // switched off.
                if (renderer_settings_my)
                {
                    bool dif_preview_differs = false;

                    // The difficulty comes from globals.s_difficulty, not from difficulty_preview.
                    m_last_difficulty_preview = (eDifficulty)globals.s_difficulty;

                    dif_preview_differs = true;

                    if (dif_preview_differs)
                    {
                        QualityInfo dif_preview_quality = new QualityInfo();
                        // Copies into a new object so the entry in quality_list keeps its own
                        // values.
                        dif_preview_quality.CopyFrom(qi);

                        dif_preview_quality.use_street_reflection = false;
                        dif_preview_quality.use_street_refraction = false;
                        dif_preview_quality.use_dynamic_shadows = false;

                        // EASY, or any other value, keeps the platform's snow setting.
                        if (m_last_difficulty_preview == eDifficulty.MEDIUM)
                        {
                            dif_preview_quality.UpdateByVisualVariantInfo(dif_medium);
                        }
                        else if (m_last_difficulty_preview == eDifficulty.HARD)
                        {
                            dif_preview_quality.UpdateByVisualVariantInfo(dif_hard);
                        }

                        m_last_quality.CopyFrom(dif_preview_quality);
                        renderer_settings_my.UpdateByQuality(dif_preview_quality);                
                    }
                }
            }
        }
    }

    /// <summary>
    /// Linear search by platform_type; returns null when no entry matches.
    /// </summary>
    public virtual QualityInfo GetPlatformQualityInfo(QualityPlatform _platform_type)
    {
        int i = 0;
        for (; i < Extensions.get_length(quality_list); i++)
        {
            if (quality_list[i].platform_type == _platform_type)
            {
                return quality_list[i];
            }            
        }
        return null;
    }

    public static bool SetQualityLevel(string _quality_name)
    {
        string[] names = QualitySettings.names;
        for (int i = 0; i < Extensions.get_length(names); i++)
        {
            // Matches names case-insensitively, so "high" selects a level named "High". The true
            // argument lets Unity apply expensive changes, such as anti-aliasing, at once.
            if (string.Compare(names[i], _quality_name, true) == 0)
            {
                Debug.Log("SetQualityLevel: " + _quality_name);
                QualitySettings.SetQualityLevel(i, true);
                return true;
            }
        }
        Debug.Log("SetQualityLevel NOT FOUND: " + _quality_name);
        // Returns false when no name matches, and the current level is kept.
        return false;
    }

    public static void InitQuality()
    {
        // Only the first call goes on past this point; later calls return at once.
        if (s_quality_initialized) return;
        s_quality_initialized = true;
    
        int hight = Mathf.Max(PlatformUtils.GetScreenHeight(), PlatformUtils.GetScreenWidth());
    }
}
