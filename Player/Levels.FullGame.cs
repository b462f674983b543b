using UnityEngine;

// The offer of the full game near a mission's end: an EventTutorial that opens the HUD's activation
// dialog (buy, redeem a code, or leave). It acts in the tutorial, and elsewhere only while the full
// game is not owned.
public static partial class Levels
{
	static void FullGameOffer(GameObject level)
	{
		Trigger offer = LevelTrigger(level, "Trigger_FullGame", LevelLength - 100f);
		offer.gameObject.AddComponent<EventTutorial>().tutorial_action = TutorialActionType.TA_ACTIVATE_FULL_GAME;
	}
}
