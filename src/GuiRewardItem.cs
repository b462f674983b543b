/*
 * Keeps the reward given to SetReward and, in UpdateGui, writes its amount into the amount label
 * when one is assigned.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class GuiRewardItem : MonoBehaviour
{
	public RewardType reward_type = RewardType.RT_NONE;
	public int reward_ix = -1;
	public UILabel reward_amount_label;
	public UILabel reward_name_label;
	public UISprite reward_sprite;
	
	private Reward m_reward;
	
	public virtual void SetReward(Reward _reward)
	{
	  this.m_reward = _reward;
	}
	
	public virtual void UpdateGui()
	{
	  // Until SetReward is called, UpdateGui leaves the label untouched.
	  if (this.m_reward == null)
	    return;
	  
	  if (this.reward_amount_label)
	    this.reward_amount_label.text = this.m_reward.reward.ToString();
	}
}
