/*
 * In survival mode, shows the player's TwEvTime score from the social service and shows "0" in
 * every other mode; nothing changes until the label, the service and its player exist.
 */
using UnityEngine;
using VelvoNia;
using System;
using Object = UnityEngine.Object;

[System.Serializable]
public class GuiScore : MonoBehaviour
{
	public eGameMode score_type = eGameMode.GM_ARCADE;
	public UILabel score_label;

	public virtual void UpdateGui()
	{
		if (score_label && SocialEx.Instance && SocialEx.Instance.Player != null)
		{
			if (score_type == eGameMode.GM_SURVIVE)
				score_label.text = SocialEx.Instance.Player.GetScore(VelvoNia.Helpers.ScoreTypes.TwEvTime).ToString();
			else
				score_label.text = "0";
		}
	}
}
