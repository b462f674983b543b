// Parsed by name from the game data's "Currency_Type" (BillingSystem).
public enum CurrencyType
{
	CT_NONE,
	CT_COINS,
	CT_GEMS,
	CT_EVENT_POINTS,
	CT_ENERGY,
	CT_RMB
}
