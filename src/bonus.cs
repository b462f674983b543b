using UnityEngine;

/// <summary>
/// The pickup rules: where a destroyed attack drops its bonus (through the level's BonusManager,
/// which spends its budgets) and what the player gets for collecting one.
/// </summary>
public class bonus
{
	public const int POINTS_VALUE = 100;

	public static void SpawnBonus(eBonusType _bonus_type, Vector3 _spawn_pos) {
		if (_bonus_type == eBonusType.BONUS_NONE || !BonusManager.s_instance)
			return;
		bool ground_bonus = _bonus_type >= eBonusType.BONUS_GROUND_COIN_200 && _bonus_type <= eBonusType.BONUS_GROUND_COIN_10;
		BonusManager.s_instance.SpawnBonus(_bonus_type, _spawn_pos, ground_bonus, false);
	}

	public static int GetCoinsValue(eBonusType _bonus_type) {
		switch (_bonus_type) {
			case eBonusType.BONUS_COIN_10: return 10;
			case eBonusType.BONUS_COIN_50: return 50;
			case eBonusType.BONUS_COIN_100: return 100;
			case eBonusType.BONUS_COIN_200: return 200;
		}
		return 0;
	}

	/// <summary>
	/// Coins go to the mission's coins (saved with the inventory), health is refilled, a weapon
	/// bonus raises the plane's weapons that take it by a step, a life adds a life (up to the
	/// most a player may have), points add score.
	/// </summary>
	public static void PickUp(eBonusType _bonus_type) {
		player_controller player = player_controller.s_instance;
		int coins = GetCoinsValue(_bonus_type);
		if (coins > 0)
			PlayerInventory.AddCoinsInGame(coins);
		else if (_bonus_type == eBonusType.BONUS_HEALTH)
			player.health = 100;
		else if (_bonus_type == eBonusType.BONUS_WEAPON) {
			player.GetActivePlaneModel().UpgradeWeapon(_bonus_type);
			player.OnWeaponUpgrade();
		}
		else if (_bonus_type == eBonusType.BONUS_LIFE)
			player.lifes_cnt = Mathf.Min(player.lifes_cnt + 1, player_controller.s_max_lifes_cnt);
		else if (_bonus_type == eBonusType.BONUS_POINTS)
			player.OnAddScore(POINTS_VALUE);
	}
}
