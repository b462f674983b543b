// The names are the game data keys of the billing items. GuiShopDailyRewards takes the day from
// the distance to BIT_DAILY_REWARD_1, and PlayerInventory counts seven days.
public enum BillingItemType
{
	BIT_NONE,
	BIT_DAILY_REWARD_1,
	BIT_DAILY_REWARD_2,
	BIT_DAILY_REWARD_3,
	BIT_DAILY_REWARD_4,
	BIT_DAILY_REWARD_5,
	BIT_DAILY_REWARD_6,
	BIT_DAILY_REWARD_7,
	BIT_PACKAGE_2,
	BIT_ACTIVATE_FULL_GAME,
	BIT_PACKAGE_1,
	BIT_PACKAGE_3
}
