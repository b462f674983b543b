/*
 * Fills a label, a progress slider and a progress label from one player statistic chosen by
 * info_type. The values come from PlayerInventory, globals, Stats or the active plane model.
 * UpdateGui does all the work. Update repeats it every frame only when auto_update is set;
 * otherwise something else must call UpdateGui. Each UI widget is optional and is skipped when
 * unassigned.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

[System.Serializable]
public class GuiPlayerInfo : MonoBehaviour
{
	public GuiPlayerInfoType info_type = GuiPlayerInfoType.GPI_COINS;
	public UILabel info_label;
	public UISlider info_progress_slider;
	public UILabel info_progress_label;
	public bool auto_update;

	public virtual void UpdateGui()
	{
		// Any type without its own case keeps these defaults: the text "0" and an empty slider.
		var txt = "0";
		var progress = 0f;
		switch (info_type)
		{
		case GuiPlayerInfoType.GPI_COINS:
			txt = PlayerInventory.GetCoins().ToString();
			break;
		case GuiPlayerInfoType.GPI_GEMS:
			txt = PlayerInventory.GetGems().ToString();
			// Scaled so that 10000 gems fill the bar, so 2500 gems gives 0.25; no clamp is applied
			// here.
			progress = PlayerInventory.GetGems() * 0.0001f;
			break;
		case GuiPlayerInfoType.GPI_EVENT_POINTS:
			txt = PlayerInventory.GetEventPoints().ToString();
			break;
		case GuiPlayerInfoType.GPI_XP:
			txt = Mathf.FloorToInt(PlayerInventory.GetXP()).ToString();
			// Whole XP is the shown number and the fraction fills the bar, so 3.4 XP shows "3"
			// with 0.4, which the progress label prints as "40%".
			progress = PlayerInventory.GetXP() % 1;
			break;
		case GuiPlayerInfoType.GPI_SCORE_MP:
			txt = Mathf.FloorToInt(PlayerInventory.GetScoreMP()).ToString("f1");
			progress = PlayerInventory.GetScoreMP() % 1;
			break;
		case GuiPlayerInfoType.GPI_ENERGY_FUEL:
			// A minutes:seconds countdown appears only while a wait is pending; 125.7 seconds
			// gives 2 and 5, printed "2:05". Otherwise the text is a blank space.
			if (PlayerInventory.s_energy_wait_seconds > 0)
				txt = Mathf.FloorToInt(PlayerInventory.s_energy_wait_seconds / 60).ToString() + ":" + (Mathf.FloorToInt(PlayerInventory.s_energy_wait_seconds) % 60).ToString("d2");
			else
				txt = " ";
			// A zero maximum gives an empty bar rather than a division by zero.
			progress = PlayerInventory.GetMaxEnergy() == 0 ? 0 : Mathf.Clamp01((float)PlayerInventory.GetEnergy() / (float)PlayerInventory.GetMaxEnergy());
			break;
		case GuiPlayerInfoType.GPI_SCORE_ARCADE:
			txt = globals.s_score_arcade_sum.ToString();
			break;
		case GuiPlayerInfoType.GPI_SCORE_SURVIVAL:
			txt = globals.s_score_survival_max.ToString();
			break;
		case GuiPlayerInfoType.GPI_SURVIVAL_SCORE_AND_MAX_SCORE:
			txt = globals.s_score_survival_last.ToString() + "/" + globals.s_score_survival_max.ToString();
			break;
		case GuiPlayerInfoType.GPI_PLANE_NAME:
			if (player_controller.s_instance != null)
				txt = Localization.Get(player_controller.s_instance.GetActivePlaneModel().plane_type.ToString());
			break;
		case GuiPlayerInfoType.GPI_SURVIVAL_DISTANCE_AND_MAX_DISTANCE:
			txt = globals.s_last_distance_survival.ToString() + "/" + globals.s_max_distance_survival.ToString();
			break;
		case GuiPlayerInfoType.GPI_STARS:
			txt = Stats.GetGlobalStats().stats_killed[(int)ThreatType.THR_STAR_1].ToString();
			break;
		case GuiPlayerInfoType.GPI_PLANE_HEALTH:
			txt = player_controller.s_instance.GetActivePlaneModel().health_gui.ToString();
			// Plane stats are measured against a scale of 1000 and clamped, so 250 health fills a
			// quarter of the bar.
			progress = Mathf.Clamp01(player_controller.s_instance.GetActivePlaneModel().health_gui / 1000f);
			break;
		case GuiPlayerInfoType.GPI_PLANE_ARMOR:
			txt = player_controller.s_instance.GetActivePlaneModel().armor_gui.ToString();
			progress = Mathf.Clamp01(player_controller.s_instance.GetActivePlaneModel().armor_gui / 1000f);
			break;
		case GuiPlayerInfoType.GPI_PLANE_ATTACK_POWER:
			txt = player_controller.s_instance.GetActivePlaneModel().attack_power_gui.ToString();
			progress = Mathf.Clamp01(player_controller.s_instance.GetActivePlaneModel().attack_power_gui / 1000f);
			break;
		}

		if (info_label)
			info_label.text = txt.ToString();
		if (info_progress_slider)
			info_progress_slider.value = progress;
		if (info_progress_label)
		{
			// For fuel, the label shows current and maximum energy instead of a percentage.
			if (info_type == GuiPlayerInfoType.GPI_ENERGY_FUEL)
				info_progress_label.text = PlayerInventory.GetEnergy().ToString("f0") + "/" + PlayerInventory.GetMaxEnergy().ToString("f0");
			else
				info_progress_label.text = (progress * 100).ToString("f0") + "%";
		}
	}

	public virtual void Update()
	{
		if (auto_update)
			UpdateGui();
	}
}
