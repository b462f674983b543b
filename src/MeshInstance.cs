/*
 * Data-only component holding a name prefix plus instance and skip GameObject lists, with no
 * behaviour.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class MeshInstance : MonoBehaviour
{
    public string instances_name_prefix;

    public GameObject[] instances_list;

    public GameObject[] skip_list;
}
