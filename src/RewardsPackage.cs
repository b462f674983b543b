/*
 * Holds a list of Reward entries and claims them all in array order. It also reads the first
 * entry's amount and type, falling back to 0 and RT_NONE when the list is null or empty.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class RewardsPackage
{
	public Reward[] rewards_list;

	public virtual void ClaimRewardsPackage (){
		if ( rewards_list == null ){
			return;
		}
		for ( int i = 0; i < rewards_list.get_length (); i++ ) {
			rewards_list [ i ].ClaimReward (  );
		}
	}

	public virtual int GetFirstRewardAmount (){
		return ( rewards_list == null || rewards_list.get_length () == 0 ) ? ( 0 ) : ( rewards_list [ 0 ].reward );
	}

	public virtual RewardType GetFirstRewardType (){
		return ( rewards_list == null || rewards_list.get_length () == 0 ) ? ( RewardType.RT_NONE ) : ( rewards_list [ 0 ].reward_type );
	}
}
