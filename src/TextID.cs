// The texts the levels show (EventShowText, triggered_events, the tutorial's steps); each value's
// name is its localization key.
public enum TextID
{
	TEXT_NONE,
	TEXT_TUTORIAL_MOVE,
	TEXT_TUTORIAL_SHOOT,
	TEXT_TUTORIAL_WEAPONS,
	TEXT_ENEMIES_AHEAD,
	TEXT_BONUS
}
