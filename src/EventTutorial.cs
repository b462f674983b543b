using System;
using UnityEngine;

[Serializable]
public class EventTutorial : MonoBehaviour
{
	public TutorialActionType tutorial_action;
	public TextID text_id;
	public GameObject activate_object;
	public GameObject tutorial_root;

	public EventTutorial()
	{
		tutorial_action = TutorialActionType.TA_NONE;
		text_id = TextID.TEXT_NONE;
	}

	public virtual void OnRunEvent()
	{
		if (!enabled)
			return;
		// Outside the tutorial, init only hides tutorial_root. Full-game activation alone
		// continues, and only when RennetixVersion is set and the full game isn't owned.
		if (!globals.s_tutorial)
		{
			if (tutorial_action == TutorialActionType.TA_INIT_TUTORIAL && tutorial_root)
				tutorial_root.SetActive(false);
			if (tutorial_action != TutorialActionType.TA_ACTIVATE_FULL_GAME || !PlatformUtils.RennetixVersion || Reward.HasFullGame())
				return;
		}
		// Inside the tutorial, init has nothing further to do.
		if (tutorial_action == TutorialActionType.TA_INIT_TUTORIAL)
			return;
		if (tutorial_action == TutorialActionType.TA_ACTIVATE_OBJECT)
		{
			if (activate_object)
				activate_object.SetActive(true);
		}
		else
			StartCoroutine_Auto(player_controller.s_instance.StartTutorialAction(tutorial_action, text_id));
	}

	public virtual void Main()
	{
	}
}
