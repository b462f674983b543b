/*
 * Declares an empty splash-screen MonoBehaviour whose only method is an empty Main.
 */
using UnityEngine;

[System.Serializable]
public class gui_splash_screen : MonoBehaviour 
{
	public virtual void  Main (){}	
}
