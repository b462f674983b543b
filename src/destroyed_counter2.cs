/*
 * Counts down destroyed objects and, at zero, sends RunEvents or OnForcedDestroy to its own
 * GameObject. It can then restart with a second count whose expiry messages secondary_object
 * instead. Awake copies the starting count, and the m_secondary flag selects the phase.
 */
using UnityEngine;
using System;

[System.Serializable]
public class destroyed_counter2 : MonoBehaviour
{
    public int destroyed_count = 0;
    public bool run_events = false;
    public int secondary_count = 0;
    public GameObject secondary_object;

    private int m_destroyed_cnt = 0;
    private bool m_secondary = false;

    public virtual void Awake ()
    {
        m_destroyed_cnt = destroyed_count;
    }

    public virtual void OnObjectDestroyed()
    {
        m_destroyed_cnt--;
        
        if(m_destroyed_cnt <= 0)
        {
            if(!m_secondary)
            {
                if(run_events)
                    gameObject.SendMessage("RunEvents");
                else
                    gameObject.SendMessage("OnForcedDestroy");

                // The second phase starts only if a secondary object is set and secondary_count is
                // nonzero; otherwise later calls keep messaging this object.
                if(secondary_object && secondary_count != 0)
                {
                    m_secondary = true;
                    m_destroyed_cnt = secondary_count;
                }
            }
            else
            {
                if(run_events)
                    secondary_object.SendMessage("RunEvents");
                else
                    secondary_object.SendMessage("OnForcedDestroy");
            }
        }
    }
}
