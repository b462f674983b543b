/*
 * Keeps one persistent resources holder across scene loads: the first instance survives loads and
 * later copies destroy themselves. On iPhone screens at least 960 pixels high, materials get
 * same-named textures from Resources. The holder is then deactivated.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class PreloadSharedResources : UnityEngine.MonoBehaviour
{
    public UnityEngine.GUISkin gui_skin;

    public UnityEngine.Texture[] textures;
    public UnityEngine.Material[] materials_load;

    [NonSerialized]
    private static UnityEngine.GameObject s_undestroyable_instance;


    public virtual void Awake()
    {
        // A second holder brought in by a later scene is destroyed, so the first one keeps its
        // references.
        if (s_undestroyable_instance && s_undestroyable_instance != gameObject)
        {
            UnityEngine.Object.Destroy(gameObject);
        }
        else
        {
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
            s_undestroyable_instance = gameObject;

            if (PlatformUtils.IsIPhone() && PlatformUtils.GetScreenHeight() >= 960)
            {
                for (int i = 0; i < Extensions.get_length(materials_load); i++)
                {
                    // Loads a texture from Resources with the same name as the current one; when
                    // none exists, the material keeps its texture.
                    UnityEngine.Texture t = (UnityEngine.Texture2D) UnityEngine.Resources.Load(materials_load[i].mainTexture.name, typeof (UnityEngine.Texture2D));
                    if (t)
                    {
                        materials_load[i].mainTexture = t;
                    }
                }
                // Frees the textures that the swap left unreferenced.
                UnityEngine.Resources.UnloadUnusedAssets();
            }
            
            s_undestroyable_instance.SetActiveRecursively(false);
        }
    }

}
