/*
 * Component that stores a single GameObject reference in a public field.
 */
using UnityEngine;

[System.Serializable]
public class ObjectReference : MonoBehaviour
{
	public GameObject object_reference;
}
