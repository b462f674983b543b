/*
 * Performs the same move as a per-frame lerp, but each StartMovement or InvertMovement call runs
 * its own LerpPosition coroutine, and nothing is deactivated when the move ends. Start needs
 * animated_object set, and it must run before InvertMovement because it records the return
 * position.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PositionLerpCr : MonoBehaviour
{
    public Transform animated_object;
    public float anim_length = 1f;

    private Vector3 start_pos = Vector3.zero;
    private Vector3 default_start_pos = Vector3.zero;
    private Vector3 end_pos = Vector3.zero;
    private float anim_time;

    public virtual void Start()
    {
        // Captures the return target that InvertMovement uses.
        default_start_pos = animated_object.position;
        anim_time = 0;
    }

    public virtual void StartMovement()
    {
        anim_time = 0;
        start_pos = animated_object.position;
        end_pos = transform.position;
        StartCoroutine_Auto(LerpPosition());
    }

    public virtual void InvertMovement()
    {
        anim_time = 0;
        end_pos = default_start_pos;
        start_pos = animated_object.position;
        StartCoroutine_Auto(LerpPosition());
    }

    public virtual IEnumerator LerpPosition()
    {
        // The loop ends once anim_time reaches anim_length; with anim_length 1 it runs for about
        // one second of frames.
        while (anim_time < anim_length)
        {            
            animated_object.position = Vector3.Lerp(start_pos, end_pos, anim_time / anim_length);
            anim_time += Time.deltaTime;
            yield return null;
        }
    }
}
