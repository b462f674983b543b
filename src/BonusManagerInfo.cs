/*
 * Holds per-spawn bonus counts, with defaults, and turns them into a JSON string and back.
 * Serialize puts each field into a DBObject under its own name and encodes it. Deserialize decodes
 * the string to a dictionary and reads the same nine keys back as ints. The key names on both
 * sides must stay identical for a round trip to work.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VelvoNia.Objects;
using VelvoNia.Helpers;

[Serializable]
public class BonusManagerInfo {
	// BONUS
	public int coins_cnt                         = 1000;
	/// <summary>
	/// The defaults apply only to instances built directly, because Deserialize overwrites every
	/// field.
	/// </summary>
	public int ground_coins_cnt					 = 1000;
	public int health_cnt						 = 10;
	public int life_cnt							 = 1;
	public int weapon_cnt                        = 6;

	// skill wheels
	public int sw_rockets_cnt                    = 3;
	public int sw_timewarp_cnt					 = 3;
	public int sw_lighting_cnt					 = 3;
	public int sw_shield_cnt					 = 3;

    /// <summary>
    /// Each key is spelled exactly like its field, and Deserialize reads the same spellings.
    /// </summary>
    public virtual string Serialize() {
        DBObject spawn_bonus = new DBObject();
	    spawn_bonus["coins_cnt"]                   = coins_cnt;
	    spawn_bonus["ground_coins_cnt"]            = ground_coins_cnt;
	    spawn_bonus["health_cnt"]                  = health_cnt;
	    spawn_bonus["life_cnt"]                    = life_cnt;
	    spawn_bonus["weapon_cnt"]                  = weapon_cnt;
        spawn_bonus["sw_rockets_cnt"]              = sw_rockets_cnt;
	    spawn_bonus["sw_timewarp_cnt"]             = sw_timewarp_cnt;
	    spawn_bonus["sw_lighting_cnt"]             = sw_lighting_cnt;
	    spawn_bonus["sw_shield_cnt"]               = sw_shield_cnt;

        return LanvoraJSON.jsonEncode(spawn_bonus);
    }

    public static BonusManagerInfo Deserialize(string spawn_bonus_string) {
        // The as cast yields null if the decoded value is not a Dictionary<string, object>, and
        // the first read below then throws a NullReferenceException.
        Dictionary<string, object> spawn_bonus = LanvoraJSON.jsonDecode(spawn_bonus_string) as Dictionary<string, object>;

        BonusManagerInfo bonus_info = new BonusManagerInfo();

	    // A missing key throws a KeyNotFoundException. Convert.ToInt32 accepts whatever numeric
	    // type the decoder produced and rounds fractions to the nearest even number, so 2.5
	    // becomes 2.
	    bonus_info.coins_cnt          = Convert.ToInt32(spawn_bonus["coins_cnt"]);
	    bonus_info.ground_coins_cnt   = Convert.ToInt32(spawn_bonus["ground_coins_cnt"]);
	    bonus_info.health_cnt         = Convert.ToInt32(spawn_bonus["health_cnt"]);
	    bonus_info.life_cnt           = Convert.ToInt32(spawn_bonus["life_cnt"]);
	    bonus_info.weapon_cnt         = Convert.ToInt32(spawn_bonus["weapon_cnt"]);
        bonus_info.sw_rockets_cnt     = Convert.ToInt32(spawn_bonus["sw_rockets_cnt"]);
	    bonus_info.sw_timewarp_cnt    = Convert.ToInt32(spawn_bonus["sw_timewarp_cnt"]);
	    bonus_info.sw_lighting_cnt    = Convert.ToInt32(spawn_bonus["sw_lighting_cnt"]);
	    bonus_info.sw_shield_cnt      = Convert.ToInt32(spawn_bonus["sw_shield_cnt"]);

        return bonus_info;
    }
}
