/*
 * Holds one serializable shop entry: its display text, weapon slot and upgrade levels, textures,
 * price, and lock state with unlock conditions.
 */
using UnityEngine;
using System;

[Serializable]
public class ShopData
{
	public string button_name;
	public string item_name;
	public string description;

	public int weapon_slot = 0; //武器スロット
	public int weapon_update = 0;
	public int max_update = 0;

	public Texture item_texture;

	public Texture item_icon;

	public int price;
	
	public bool locked;
	public bool locked_new;
	public string locked_button_name;
	public string locked_description;

	//ロック解除の条件
	public eEnemyType locked_condition_enemy = eEnemyType.NONE;
	/// <summary>
	/// Paired with locked_condition_enemy; both start at NONE and zero.
	/// </summary>
	public int locked_condition_cnt = 0;
	public float unlock_progress;
}
