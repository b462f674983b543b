using UnityEngine;
using System.Collections;

/// <summary>
/// The tail gunner's seat: while active, its own guns (its children) fire backwards from the
/// player's plane and the plane's main guns are off. It waits inactive until an EventTailGunner
/// or the tail gunner weapon starts it.
/// </summary>
[System.Serializable]
public class TailGunnerController : MonoBehaviour
{
	public EventScreenFade screen_fade;
	[System.NonSerialized]
	public static TailGunnerController s_instance;
	// globals.s_gameplay_type while the tail gunner is on.
	public const int GAMEPLAY_TYPE = 2;

	public static void ClearStaticData()
	{
		s_instance = null;
	}

	public virtual void Awake()
	{
		s_instance = this;
		gameObject.SetActive(false);
	}

	public virtual void UpdateGameType()
	{
		globals.s_gameplay_type = gameObject.activeSelf ? GAMEPLAY_TYPE : 0;
	}

	/// <summary>
	/// With _screen_fade the switch happens while the screen is dark.
	/// </summary>
	public virtual IEnumerator TailGunnerActivate(bool _activate, bool _screen_fade)
	{
		if (_screen_fade && screen_fade)
		{
			screen_fade.gameObject.SendMessage("OnRunEvent");
			yield return new WaitForSeconds(screen_fade.fade_out_len);
		}
		PlayerPlaneModel plane_model = player_controller.s_instance.GetActivePlaneModel();
		if (_activate)
			plane_model.DeactivateMainWeapon();
		else
			plane_model.ActivateMainWeapon();
		gameObject.SetActive(_activate);
		UpdateGameType();
	}

	public virtual void LateUpdate()
	{
		transform.position = player_controller.s_player_pos;
	}
}
