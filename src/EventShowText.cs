/*
 * When enabled and run, shows the chosen info text through the player controller, unless the id is
 * TEXT_NONE.
 */
using System;
using UnityEngine;

[Serializable]
public class EventShowText : MonoBehaviour
{
	public TextID show_info_text_id;

	public EventShowText()
	{
		show_info_text_id = TextID.TEXT_NONE;
	}

	public virtual void OnRunEvent()
	{
		if (!enabled)
			return;
		if (show_info_text_id != TextID.TEXT_NONE)
			player_controller.s_instance.ShowInfoText(show_info_text_id);
	}

	public virtual void Main()
	{
	}
}
