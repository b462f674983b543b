using UnityEngine;

/// <summary>
/// The player's ground vehicle in levels driven on the ground. The pause menu (handed it by
/// player_controller) asks it for the game type when play starts.
/// </summary>
[System.Serializable]
public class VehicleController7 : MonoBehaviour
{
	/// <summary>
	/// Gameplay type 1 while the vehicle is in play, 0 (flying) otherwise.
	/// </summary>
	public virtual void UpdateGameType() {
		globals.s_gameplay_type = (enabled && gameObject.activeInHierarchy) ? 1 : 0;
	}
}
