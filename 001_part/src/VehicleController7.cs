using UnityEngine;

/// <summary>
/// The player's ground vehicle in levels driven on the ground. It makes itself known to the pause
/// menu, which asks it for the game type when play starts.
/// </summary>
[System.Serializable]
public class VehicleController7 : MonoBehaviour
{
	public virtual void Start() {
		gui_pause_menu pause_menu = FindObjectOfType(typeof(gui_pause_menu)) as gui_pause_menu;
		if (pause_menu)
			pause_menu.SetVehicleController(this);
	}

	/// <summary>
	/// Gameplay type 1 while the vehicle is in play, 0 (flying) otherwise.
	/// </summary>
	public virtual void UpdateGameType() {
		globals.s_gameplay_type = (enabled && gameObject.activeInHierarchy) ? 1 : 0;
	}
}
