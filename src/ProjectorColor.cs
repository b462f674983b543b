/*
 * When OnDestroyMy is called, fades the attached Projector's material color to dest_color over
 * lerp_time seconds, and can deactivate the object afterwards.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ProjectorColor : MonoBehaviour
{
    public Color dest_color = Color.black;
    public float lerp_time = 1f;
    public bool auto_deactivate;

    public virtual void OnDestroyMy()
    {
        StartCoroutine_Auto(ProjectorLerpColor());
    }

    public virtual IEnumerator ProjectorLerpColor()
    {
        Projector projector = (Projector) GetComponent(typeof (Projector));
        // Without a Projector there is no fade and no deactivation.
        if (!projector) yield break;

        float w_lerp_timer = lerp_time;
        Color start_color = projector.material.color;

        // Works on a copy so that other projectors sharing the material keep their color.
        projector.material = new Material(projector.material);
        
        while (w_lerp_timer > 0)
        {            
            // t = w_lerp_timer / lerp_time falls from 1 to 0: with lerp_time 1, after 0.25 seconds
            // the color is three quarters start color and one quarter dest_color.
            projector.material.color = Color.Lerp(dest_color, start_color, w_lerp_timer / lerp_time);            
            w_lerp_timer -= Time.deltaTime;
            yield return null;
        }
        
        if (auto_deactivate)
        {
            gameObject.active = false;
        }
    }
}
