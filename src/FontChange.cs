/*
 * On Awake, sets the attached GUIText's font to the font of the skin's "text_small" style.
 */
using UnityEngine;

[System.Serializable]
public class FontChange : MonoBehaviour
{
	public GUISkin mySkin;
	
	public virtual void Awake()
	{        
        guiText.font = mySkin.GetStyle("text_small").font;
	}
	
	public virtual void Main()
	{
	}
}
