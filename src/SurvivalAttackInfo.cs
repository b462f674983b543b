/*
 * Holds one survival attack entry, either an attack_spline template or a Trigger, together with
 * use counters and chaining settings; its name comes from the template's GameObject when one is
 * set, and otherwise from the trigger's.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class SurvivalAttackInfo
{
    public SurvivalAttackInfo()
    {
        chain_attack_start_ix = -1;
    }

    public virtual string GetGameObjectName()
    {
        return !attack_template ? ((UnityEngine.Object)((Component)trigger).gameObject).name : ((UnityEngine.Object)((Component)attack_template).gameObject).name;
    }
    
    public attack_spline attack_template;

    public Trigger trigger;

    public int used_cnt;

    public bool use_next_attack;

    public float next_attack_delay;

    public int chain_attack_start_ix;

    public int was_used;
}
