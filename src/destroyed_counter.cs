/*
 * Counts down destroyed paths from an inspector-set total and sends OnDestroyMy to its own
 * GameObject once the count reaches zero.
 */
using UnityEngine;
using System;

[System.Serializable]
public class destroyed_counter : MonoBehaviour
{
    public int destroyed_count = 0;
    public bool show_health = false;

    private int m_destroyed_cnt = 0;

    public virtual void Awake ()
    {
        m_destroyed_cnt = destroyed_count;
    }

    public virtual void OnPathDestroy()
    {
        m_destroyed_cnt--;
        
        // Because the test is <=, every call after reaching zero sends the message again.
        if(m_destroyed_cnt <= 0)
            gameObject.SendMessage("OnDestroyMy");
    }

    public virtual void ShowGuiHealth ()
    {
    }
}
