/*
 * Empty MonoBehaviour whose only member, Main, does nothing.
 */
using UnityEngine;

[System.Serializable]
public class gui_plane_selection: MonoBehaviour {
	public virtual void Main () {}
}
