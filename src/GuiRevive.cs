/*
 * Runs the revive countdown. ShowRevive picks either the one-time free revive or the current gem
 * price, then restarts the timer. Update drains the timer and ends the game at zero. OnReviveClick
 * revives, charges gems, or opens the gem shop while the countdown is paused, and OnBuyCoinsBack
 * and OnPurchaseDone restart it with the full time.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class GuiRevive : MonoBehaviour {
	public UISlider  countdown_progress;
	public UILabel  revive_label;
	public float revive_time;
	private float m_timer;
	private bool m_paused;
	private bool m_free_revive;
	private float m_revive_time;
	
	public GuiRevive() {
		revive_time = 5f;
		m_timer = revive_time;
		m_revive_time = revive_time;
	}

	public virtual void ShowRevive() {
		m_paused = false;
		gameObject.SetActive(true);
		GuiHud.HideBuyGemsDialog();
		m_revive_time = revive_time;
		
		// The free revive is offered until the prefs key exists, with a 15-second window instead
		// of revive_time.
		if (!ObscuredPrefs.HasKey("OneTimeFreeReviveUsed1")) {
			m_free_revive = true;
			m_revive_time = 15f;
		}
		
		if (m_free_revive)
			revive_label.text = Localization.Get("ONE_TIME_FREE_REVIVE");
		else if (PlayerInventory.s_revive_price.ToInt() == 1)
			revive_label.text = Localization.Get("Revive_for_1_gem");
		else
			revive_label.text = string.Format(Localization.Get("Revive_for_X_gems"), PlayerInventory.s_revive_price.ToInt());
		
		m_timer = m_revive_time;
	}

	
	public virtual void HideRevive() {
		gameObject.SetActive(false);
		GuiHud.HideBuyGemsDialog();
	}
	
	public virtual void Update() {
		if (m_paused)
			return;
		
		if ((float) m_timer > 0f) {
			m_timer = m_timer - RealTime.deltaTime;
			// Progress is the remaining fraction, e.g. 2.5 of 5 seconds gives 0.5.
			countdown_progress.value = m_timer / m_revive_time;
		} else {
			if (gui_main_menu.s_initialized)
				globals.GameFinished(GameFinishedReason.GFR_GAME_OVER);
			else {
				revive_label.text = "[Editor] Game Over";
				m_paused = true;
			}
		}
	}

	
	public virtual void OnReviveClick() {
		if (m_free_revive) {
			m_paused = true;
			m_timer = m_revive_time;
			
			m_free_revive = false;
			ObscuredPrefs.SetInt("OneTimeFreeReviveUsed1", 1);
			HideRevive();
			player_controller.s_instance.OnRevive();
		} else if (PlayerInventory.GetGems() >= PlayerInventory.s_revive_price.ToInt()) {
			m_paused = true;
			m_timer = m_revive_time;
			Analytics.OnBuyItemForGems("Revive",1,"RT_Revive",PlayerInventory.s_revive_price);
			PlayerInventory.AddGems(-PlayerInventory.s_revive_price.ToInt());
			// The price grows by the increment, then by the multiplier, floored: price 2,
			// increment 1 and multiplier 1.5 give floor(3 * 1.5) = 4.
			PlayerInventory.s_revive_price = PlayerInventory.s_revive_price.ToInt() + PlayerInventory.s_revive_price_increment;
			PlayerInventory.s_revive_price = Mathf.FloorToInt(PlayerInventory.s_revive_price.ToInt() * PlayerInventory.s_revive_price_mp);
			HideRevive();
			player_controller.s_instance.OnRevive();
		} else if (Reward.HasFullGame()) {
			m_paused = true;
			m_timer = m_revive_time;
			
			GuiHud.ShowBuyGemsDialog();
		}
	}

	
	public virtual void OnBuyCoinsBack() {
		m_paused = false;
		m_timer = m_revive_time;
	}

	
	public virtual void OnReviveCancel() {
		if (!m_paused)
			m_timer = Mathf.Max(0.1f, m_timer-1);
	}

	public static void OnPurchaseDone() {
		if (GuiHud.s_instance != null) {
			GuiHud.s_instance.gui_revive.OnBuyCoinsBack();
			GuiHud.UpdateGui();
		}
	}
	
	public virtual void Main() {}
}
