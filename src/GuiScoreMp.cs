/*
 * Shows the whole part of the score multiplier on the label and its fraction on the slider, so
 * 2.75 gives "x2" and 0.75.
 */
using UnityEngine;
using Object = UnityEngine.Object;

[System.Serializable]
public class GuiScoreMp : MonoBehaviour
{
	public UILabel score_mp_label;
	public UISlider score_mp_progress_slider;

	public virtual void UpdateGui()
	{
		if (score_mp_label)
			score_mp_label.text = "x" + Mathf.FloorToInt(PlayerInventory.GetScoreMP()).ToString();
		if (score_mp_progress_slider)
			score_mp_progress_slider.value = PlayerInventory.GetScoreMP() % 1;
	}
}
