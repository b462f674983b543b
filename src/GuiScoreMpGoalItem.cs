/*
 * Displays one achievement as a goal row and acts on it. SetAchievement stores the achievement and
 * fills the text and icon. OnClick loads the achievement's mission, first switching to a plane
 * that has its required weapon. OnComplete marks the achievement done and refreshes the
 * surrounding GUI.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

[System.Serializable]
public class GuiScoreMpGoalItem : MonoBehaviour
{
	public UILabel info_label;
	public UITexture icon_ui_texture;

	private Achievement m_achievement;

	public virtual void SetAchievement(Achievement _achievement)
	{
		m_achievement = _achievement;
		if (m_achievement)
		{
			if (info_label)
			{
				// Goals tied to a mission show "text_1-mission name-part" on the first line.
				if (m_achievement.mission_id == MissionId.NONE)
					info_label.text = m_achievement.text_1 + "\n" + m_achievement.text_2;
				else
					info_label.text = m_achievement.text_1 + "-" + Missions.GetMissionInfo(m_achievement.mission_id).mission_name + "-" + m_achievement.mission_part + "\n" + m_achievement.text_2;
			}

			if (icon_ui_texture)
			{
				icon_ui_texture.gameObject.SetActive(m_achievement.icon != null);
				icon_ui_texture.mainTexture = m_achievement.icon;
			}
		}
		else if (info_label)
			info_label.text = " ";
	}

	public virtual void OnComplete()
	{
		if (m_achievement)
		{
			m_achievement.done = true;
			m_achievement.CompleteAchievement(false);
			// SendMessage reaches only components on the root object, and DontRequireReceiver
			// avoids an error when none of them has UpdateGui. The parent GuiGoals is therefore
			// refreshed separately.
			this.transform.root.gameObject.SendMessage("UpdateGui", null, SendMessageOptions.DontRequireReceiver);
			var goals = (GuiGoals)this.gameObject.GetComponentInParent(typeof(GuiGoals));
			if (goals)
				goals.UpdateGui();
		}
	}

	public virtual void OnClick()
	{
		if (m_achievement)
		{
			bool ok = true;
			if (m_achievement.weapon_type != eSpecialWeaponType.SW_NONE)
			{
				ok = false;
				if (player_controller.s_instance.GetActivePlaneModel().FindWeapon(m_achievement.weapon_type))
					ok = true;
				else
				{
					// The loop selects the first plane in the list that has the weapon. If no
					// plane has it, a message box is shown and no mission loads.
					for (var i = 0; i < player_controller.s_instance.plane_models_list.Length; i++)
					{
						if (player_controller.s_instance.plane_models_list[i].FindWeapon(m_achievement.weapon_type))
						{
							player_controller.s_plane_model_ix = i;
							ok = true;
							break;
						}
					}
				}
			}

			if (ok)
				Missions.LoadMission(m_achievement.mission_id, m_achievement.mission_part, m_achievement.mission_difficulty, m_achievement.game_mode);
			else
				GuiMessageBox.ShowModal("You don't have any airplane with " + m_achievement.weapon_type.ToString() + " weapon");
		}
	}
}
