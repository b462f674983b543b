/*
 * Bridges scenes: LoadEmptySceneThenLevel stores the target and loads this empty scene, which
 * clears static data, shows the activity indicator, then loads the stored target.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class GuiEmptyScene : MonoBehaviour
{
	static public string s_load_level_name = "AA2_Menu2_V01";
	static private string s_empty_scene_name = "AirAttack_2_x_Empty_Scene";

	public virtual void Awake()
	{
	  frame_cnt = 0;
	  globals.ClearAllStaticData(false);
	}

	public virtual void Start()
	{
	  Handheld.StartActivityIndicator();
	}
	
	public virtual void Update()
	{
		// Fires on the sixth Update, once the counter has gone from 0 to 5.
		if (frame_cnt == 5)
		  Application.LoadLevel(s_load_level_name);
		
		++frame_cnt;
	}
	
	static public void LoadEmptySceneThenLevel(string _level_name)
	{
	  s_load_level_name = _level_name;
	  Application.LoadLevel(s_empty_scene_name);
	}
	
	private int frame_cnt = 0;
}
