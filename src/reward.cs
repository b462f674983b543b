/*
 * Describes one reward (type, amount, condition) and grants it through the player inventory or the
 * menu pages. It keeps a static table of owned persistent rewards, mirrored in ObscuredPrefs.
 * ClaimReward dispatches on the type; plane and full-game types go through BuyPersistantReward,
 * which marks the table slot and stores a marker value under the type's name. LoadState rebuilds
 * the table from those prefs, and HasReward reads it. Rewards also convert to and from JSON rows,
 * and can be built from a compact comma- and dash-separated string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VelvoNia.Objects;
using VelvoNia.Helpers;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class Reward
{
	public RewardType reward_type = RewardType.RT_NONE;
	public int reward = 0;
	public int condition = 0;
	[NonSerialized]
	public static ObscuredInt[] s_persistent_rewards = new ObscuredInt [ 23 ];

	public virtual void ClaimReward (){
		// Types with no case here, including RT_NONE, grant nothing.
		switch ( reward_type ){
			case RewardType.RT_COINS:
			PlayerInventory.AddCoins ( reward );
			break;
			case RewardType.RT_GEMS:
			PlayerInventory.AddGems ( reward );
			break;
			case RewardType.RT_XP:
			// Only this case and the ammo cases call a save method here.
			PlayerInventory.AddXPDirectly ( reward );
			PlayerInventory.SaveXP (  );
			break;
			case RewardType.RT_ENERGY:
			PlayerInventory.AddEnergy ( reward );
			break;
			case RewardType.RT_ENERGY_MAX:
			PlayerInventory.AddMaxEnergy ( reward );
			break;
			case RewardType.RT_PLANE_REAL_MODEL_1:
			case RewardType.RT_PLANE_REAL_MODEL_2:
			case RewardType.RT_PLANE_REAL_MODEL_3:
			// Real-model plane rewards grant nothing here; they open the contact page, which saves
			// the order for the plane won.
			GuiMenuPage contact_page = GuiMainMenu.FindMenuPage ( eGuiMenuPageType.GMP_SHOP_EVENT_PLAYER_CONTACT );
			// The plane name is passed only when the page and its address component both exist;
			// the page is activated either way.
			if ( contact_page && contact_page.GetComponent<VelvoNia.UIParts.PlayerAddressPageGUI> (  ) ){
				contact_page.GetComponent<VelvoNia.UIParts.PlayerAddressPageGUI> (  ).SetPlaneTypeAsReward ( reward_type.ToString (  ) );
			}
			GuiMainMenu.ActivateMenuPage ( eGuiMenuPageType.GMP_SHOP_EVENT_PLAYER_CONTACT );
			break;
			case RewardType.RT_PLANE_CORSAIR:
			case RewardType.RT_PLANE_YAK:
			case RewardType.RT_PLANE_SPITFIRE:
			case RewardType.RT_PLANE_B17:
			case RewardType.RT_PLANE_MUSTANG:
			case RewardType.RT_PLANE_P38:
			case RewardType.RT_PLANE_P40_TIGER_SHARK:
			BuyPersistantReward (  );
			break;
			case RewardType.RT_FULL_GAME:
			BuyPersistantReward (  );
			// Besides the persisted flag, this sets a menu flag for the current session.
			GuiMainMenu.s_full_game_was_unlocked = true;
			break;
			// The ammo cases go through the inventory instance and save its state after each
			// addition.
			case RewardType.RT_AMMO_SUPER_CANNON:
			PlayerInventory.s_instance.AddAmmo ( eSpecialWeaponType.SW_SUPER_CANNON , reward );
			PlayerInventory.s_instance.SaveState (  );
			break;
			case RewardType.RT_AMMO_TAIL_GUNNER:
			PlayerInventory.s_instance.AddAmmo ( eSpecialWeaponType.SW_TAIL_GUNNER , reward );
			PlayerInventory.s_instance.SaveState (  );
			break;
			case RewardType.RT_AMMO_SHIELD:
			PlayerInventory.s_instance.AddAmmo ( eSpecialWeaponType.SW_SHIELD , reward );
			PlayerInventory.s_instance.SaveState (  );
			break;
			case RewardType.RT_AMMO_TIMEWARP:
			PlayerInventory.s_instance.AddAmmo ( eSpecialWeaponType.SW_TIMEWARP , reward );
			PlayerInventory.s_instance.SaveState (  );
			break;
		}
		// Any type other than RT_NONE refreshes the main menu and shop when they exist, and always
		// refreshes the HUD.
		if ( reward_type != RewardType.RT_NONE ){
			if ( GuiMainMenu.s_instance ){
				GuiMainMenu.s_instance.UpdateGui (  );
			}
			if ( GuiShop.s_instance ){
				GuiShop.s_instance.UpdateGui (  );
			}
			GuiHud.UpdateGui (  );
		}
	}

	public virtual void BuyPersistantReward (){
		// The slot is indexed by the enum's int value. The stored 273 is the exact value LoadState
		// compares against to count the reward as owned.
		s_persistent_rewards [ ( int ) reward_type ] = 1;
		ObscuredPrefs.SetInt ( reward_type.ToString (  ) , 273 );
		ObscuredPrefs.Save (  );
	}

	/// <summary>
	/// Writes slot 11 and the RT_FULL_GAME pref directly, without needing a Reward instance.
	/// </summary>
	public static void FullGameUnlock (){
		s_persistent_rewards [ 11 ] = 1;
		ObscuredPrefs.SetInt ( RewardType.RT_FULL_GAME.ToString (  ) , 273 );
		ObscuredPrefs.Save (  );
	}

	public static List<Reward> DeserializeRewards ( string rewardsList  ){
		// Each element is expected to be a JSON object with Reward_Type, Reward and Condition
		// keys, matching what SerializeRewards writes.
		List<object> list = ( LanvoraJSON.jsonDecode ( rewardsList ) as List<object> );
		List<Reward> rewards = new List<Reward> (  );
		for ( int i = 0; i < list.Count; i++ ){
			try{
				Dictionary<string, object> entry = ( list [ i ] as Dictionary<string, object> );
				Reward reward = new Reward (  );
				reward.reward_type = LanvoraJSON.parseEnum < RewardType > ( entry [ "Reward_Type" ].ToString (  ) );
				reward.reward = RuntimeServices.UnboxInt32 ( entry [ "Reward" ] );
				reward.condition = RuntimeServices.UnboxInt32 ( entry [ "Condition" ] );
				rewards.Add ( reward );
			} catch ( Exception ex ){
				VelvoNia.Helpers.Logger.LogException ( ex );
			}
		}
		return rewards;
	}

	/// <summary>
	/// The type is written by name so that DeserializeRewards can parse it back into the enum.
	/// </summary>
	public static string SerializeRewards ( Reward [] rewardsList  ){
		List<DBObject> rows = new List<DBObject> (  );
		for ( int i = 0; i < rewardsList.get_length (); i++ ) {
			DBObject row = new DBObject (  );
			row [ "Reward_Type" ] = rewardsList [ i ].reward_type.ToString (  );
			row [ "Reward" ] = rewardsList [ i ].reward;
			row [ "Condition" ] = rewardsList [ i ].condition;
			rows.Add ( row );
		}
		return LanvoraJSON.jsonEncode ( rows.ToArray (  ) );
	}

	public static Reward [] CreateRewardsFromString ( string _data  ){
		if ( string.IsNullOrEmpty ( _data ) ){
			return null;
		}
		// Entries are comma-separated, each as condition-amount-TYPE, where TYPE is the enum name
		// without its RT_ prefix. For example, "3-100-COINS,5-2-GEMS" yields two rewards.
		string [] entries = _data.Split ( "," [ 0 ] );
		if ( entries != null && entries.get_length () > 0 ){
			List<Reward> list = new List<Reward> (  );
			for ( int i = 0; i < entries.get_length (); i++ ) {
				Reward reward = CreateFromString ( entries [ i ] );
				if ( reward != null ){
					list.Add ( reward );
				}
			}
			// Returns null rather than an empty entries when no entry parses.
			if ( list.Count != 0 ){
				return list.ToArray (  );
			}
		}
		return null;
	}

	private static Reward CreateFromString ( string _data  ){
		Reward result = null;
		string [] parts = _data.Split ( "-" [ 0 ] );
		// Exactly three dash-separated parts are required, so "3-100" or an extra dash fails here.
		if ( parts != null && parts.get_length () == 3 ){
			RewardType rewardType = RewardType.RT_NONE;
			int condition = 0;
			// Unparsable numbers stay 0, and the check below then rejects the entry.
			int.TryParse ( parts [ 0 ] , out condition );
			int amount = 0;
			int.TryParse ( parts [ 1 ] , out amount );
			// The name lookup is exact and case-sensitive, so "coins" does not match RT_COINS.
			if ( Enum.IsDefined ( typeof ( RewardType ) , RuntimeServices.op_Addition ( "RT_" , parts [ 2 ] ) ) ){
				rewardType = ( RewardType ) Enum.Parse ( typeof ( RewardType ) , RuntimeServices.op_Addition ( "RT_" , parts [ 2 ] ) );
			}
			// Type, amount and condition must all be set and positive; "0-100-COINS" fails on the
			// condition.
			if ( rewardType != RewardType.RT_NONE && amount > 0 && condition > 0 ){
				result = new Reward (  );
				result.reward_type = rewardType;
				result.reward = amount;
				result.condition = condition;
			}
		}
		if ( result == null ){
			Debug.Log ( RuntimeServices.op_Addition ( "Reward Wrong Format: " , _data ) );
		}
		return result;
	}

	public static void LoadState (){
		for ( int i = 0; i < 23; i++ ) {
			RewardType reward_type = ( RewardType ) i;
			// Only the exact stored value 273 counts as owned; a missing key reads as 0 and clears
			// the slot.
			s_persistent_rewards [ i ] = ( ( ObscuredPrefs.GetInt ( reward_type.ToString (  ) , 0 ) != 273 ) ? ( 0 ) : ( 1 ) );
		}
	}

	public static bool HasReward ( RewardType _reward_type  ){
		// Reads only the in-memory table, so it reflects the prefs only after LoadState or a
		// purchase made in this session.
		return ( int ) s_persistent_rewards [ ( int ) _reward_type ] != 0;
	}

	public static bool HasFullGame (){
		return HasReward ( RewardType.RT_FULL_GAME );
	}

	public static void ClearFullGameUnlockDEBUG (){
		// Undoes FullGameUnlock both in memory and in prefs, so HasFullGame returns false
		// afterwards.
		s_persistent_rewards [ 11 ] = 0;
		ObscuredPrefs.DeleteKey ( RewardType.RT_FULL_GAME.ToString (  ) );
	}
}
