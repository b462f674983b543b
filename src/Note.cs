/*
 * Component that only stores multiline note text, edited in the Inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class Note : MonoBehaviour
{
    [Multiline]
    public string note_text;
}
