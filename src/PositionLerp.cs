/*
 * Moves animated_object from where it is to this object's position over anim_length seconds, one
 * Lerp step per Update, then deactivates this GameObject. InvertMovement instead sends it back to
 * where it stood at Start.
 */
using System;
using UnityEngine;

[Serializable]
public class PositionLerp : MonoBehaviour
{
    public Transform animated_object;
    public float anim_length = 1f;

    private Vector3 start_pos = Vector3.zero;
    private Vector3 default_start_pos = Vector3.zero;
    private Vector3 end_pos = Vector3.zero;
    private float anim_time;

    public virtual void Start()
    {
        if (animated_object)
        {
            default_start_pos = animated_object.position;
            StartMovement();
        }
        anim_time = 0;
    }

    public virtual void Update()
    {
        if (anim_time < anim_length)
        {
            // The fraction is anim_time / anim_length: with a length of 1, the object sits halfway
            // after 0.5 seconds.
            animated_object.position = Vector3.Lerp(start_pos, end_pos, anim_time / anim_length);
            anim_time += Time.deltaTime;
        }
        else
        {
            // Deactivation stops Update. If the object is activated again, anim_time keeps its end
            // value unless StartMovement or InvertMovement resets it.
            gameObject.active = false;
        }
    }

    public virtual void StartMovement()
    {
        anim_time = 0;
        start_pos = animated_object.position;
        end_pos = transform.position;
    }

    public virtual void InvertMovement()
    {
        anim_time = 0;
        end_pos = default_start_pos;
        start_pos = animated_object.position;
    }
}
