/*
 * Registers itself as the static instance and starts hidden. Once active, its GUI pass resets time
 * scale and loads the main menu.
 */
using System;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class gui_victory : MonoBehaviour
{
	public GUISkin mySkin;

	[NonSerialized]
	public static gui_victory s_instance;

	public virtual void Awake()
	{
		s_instance = this;
		gameObject.SetActive(false);
	}

	public virtual void OnGUI()
	{
		GUI.skin = mySkin;
		Time.timeScale = 1f;
		Missions.LoadMainMenu();
	}

	public virtual void Main()
	{
	}
}
