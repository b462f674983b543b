/*
 * Awake copies the inspector-set scene_root into static s_scene_root for global reading;
 * ClearStaticData resets it to null.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimationSceneRoot : MonoBehaviour
{
    public Transform scene_root;

    [NonSerialized] public static Transform s_scene_root;

    public static void ClearStaticData()
    {
        s_scene_root = null;
    }

    public virtual void Awake()
    {
        s_scene_root = scene_root;
    }

    public virtual void Main()
    {
    }
}
