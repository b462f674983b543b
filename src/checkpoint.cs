using UnityEngine;

/// <summary>
/// A trigger the camera passes (camera_movement pulls it a little early). It saves the level to
/// restart from after a game over (globals.LoadCheckpointAndLevel) and what the level's bonus and
/// survival state is at this point.
/// </summary>
[System.Serializable]
public class checkpoint : MonoBehaviour
{
	public virtual void OnTriggerEnterMy() {
		PlayerPrefs.SetInt("level_ix" + globals.GetGMSufix(), Application.loadedLevel);
		if (globals.IsSurvival() && GameplaySurvival.s_instance)
			GameplaySurvival.s_instance.OnSaveCheckPoint();
		else if (BonusManager.s_instance)
			BonusManager.s_instance.OnSaveCheckPoint();
	}
}
