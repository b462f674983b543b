/*
 * Drives the in-game HUD through the singleton s_instance, which Awake sets and ClearStaticData
 * clears; the static helpers do nothing while it is null. UpdateGui pulls score, coins, lives,
 * multiplier, event progress and health from global state, then refreshes the child weapon slots
 * found in Awake. Those slots call back into WeaponActivated or ShowBuyWeaponAmmoDialog. The ammo,
 * gem, revive and pause panels are opened and closed here, with world pausing around the modal
 * ones. Tutorial text is hidden by a reverse tween whose finish callback deactivates it.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using System;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class GuiHud : MonoBehaviour {
	public UILabel  score_label;
	public UILabel  coins_label;
	public UILabel  lifes_label;
	public UILabel  debug_label;
	public UILabel  score_mp_label;
	public UILabel  achievement_label;
	public UILabel  tutorial_label;
	public UISlider  health_progress;
	public GuiRevive  gui_revive;
	public GuiPauseMenu  gui_pause_menu;
	public GuiActivateFullGame  gui_activate_full_game;
	public UILabel  event_progress;
	public GameObject  super_weapon_ammo;
	public UISprite  super_weapon_ammo_sprite;
	public GameObject  buy_coins_dialog;
	public GameObject  buy_gems_dialog;
	public GuiBillingDialog  gui_billing_dialog;
	public GameObject  tap_to_start_label;
	public GameObject  tap_to_start_fade;
	[NonSerialized]
	public static GuiHud  s_instance;
	/// <summary>
	/// Every GuiHudWeaponSlot under this object, collected once in Awake, so SetGuiWeapon and
	/// UpdateGuiInternal only see slots present at that moment.
	/// </summary>
	private GuiHudWeaponSlot[] m_gui_hud_weapons;
	private UITweener  m_tutorial_tween;
	/// <summary>
	/// Set while the tutorial tween plays in reverse, so only the hiding play deactivates the panel
	/// when it finishes, not the showing play.
	/// </summary>
	private bool  m_wait_hide_tutorial_finish;
	/// <summary>
	/// Weapon whose ammo purchase is pending in the ammo dialog; it is cleared on purchase or
	/// cancel.
	/// </summary>
	private PlayerSpecialWeapon  m_buy_ammo_weapon;
	
	public GuiHud() {}
	
	
	public virtual void Awake() {
		s_instance = this;
		m_gui_hud_weapons = gameObject.GetComponentsInChildren<GuiHudWeaponSlot>();
		if (debug_label)
			debug_label.gameObject.SetActive(globals.s_debug);
		
		if (tutorial_label)
			m_tutorial_tween = (UITweener) tutorial_label.transform.parent.GetComponent(typeof(UITweener));
		
		if ( gui_billing_dialog )
			gui_billing_dialog.Init();
		
		// s_instance is assigned above, so the static tap-to-start helpers act here instead of
		// returning early; the prompt shows only when no loading main menu instance exists.
		if( gui_loading_main_menu.s_instance != null )
			HideTapToStart();
		else
			ShowTapToStart();
	}
	
	/// <summary>
	/// Broadcasts ResetAnchors to all children now and again one frame later; children without that
	/// method are ignored.
	/// </summary>
	public virtual IEnumerator Start() {
		gameObject.BroadcastMessage("ResetAnchors", null, SendMessageOptions.DontRequireReceiver);
		yield return null;
		gameObject.BroadcastMessage("ResetAnchors", null, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// On pause, opens the pause menu only if play is not already paused and the menu is not
	/// showing, so it is not toggled twice; on resume it calls PauseMusicAndSounds.
	/// </summary>
	public virtual void OnApplicationPause( bool _pause ) {
		if( _pause ) {
			if( !player_controller.s_paused && gui_pause_menu!=null && !gui_pause_menu.gameObject.active )
				WorldPause();
		}
		else
			player_controller.PauseMusicAndSounds();
	}

	
	public static void ClearStaticData() { 
		s_instance = null;
	}
	
	public static void UpdateGui() {
		if (s_instance) s_instance.UpdateGuiInternal();
	}
	
	public virtual void WeaponActivated(PlayerSpecialWeapon  _special_weapon) {
		if (_special_weapon)
			_special_weapon.ActivateWeapon();
		
		UpdateGui();
	}
	
	public virtual void SetGuiWeapon( int _slot_ix, PlayerSpecialWeapon  _special_weapon ) {
		if( m_gui_hud_weapons != null ){
			for( int i = 0; i < m_gui_hud_weapons.Length; i++ ) {
				// Stops at the first slot with a matching slot_ix; an index with no matching slot
				// changes nothing.
				if( m_gui_hud_weapons[i].slot_ix == _slot_ix ) {
					m_gui_hud_weapons[i].SetSpecialWeapon(_special_weapon);
					break;
				}
			}
		}
	}
	
	private void UpdateGuiInternal() {
		
		if (score_label)
			score_label.text = globals.s_player_score.ToString();
		
		if (coins_label)
			coins_label.text = PlayerInventory.GetCoins().ToString();
		
		if (lifes_label)
			lifes_label.text = player_controller.s_instance.lifes_cnt.ToString();
		
		if (score_mp_label) {
			score_mp_label.transform.parent.gameObject.SetActive(true);
			// Multiplier is shown with one decimal, e.g. 1.5 gives "x1.5".
			score_mp_label.text = "x" + PlayerInventory.GetScoreMP().ToString("f1");
		}
		
		if (event_progress) {
			event_progress.transform.parent.gameObject.SetActive(Achievements.s_event_playing != null);
			if (Achievements.s_event_playing)
				event_progress.text = Achievements.s_event_playing.GetCurrentAchievementProgress().ToString();
		}
		
		if (health_progress) {
			// Health is scaled by 0.01, so 75 fills the slider to 0.75; the bar becomes invisible
			// once health is at or below 0.001.
			health_progress.value = player_controller.s_instance.health * 0.01f;
			health_progress.alpha = player_controller.s_instance.health > 0.001f ? 1f : 0f;
		}
		
		// Relies on Awake having collected the slots.
		for( int i = 0; i < m_gui_hud_weapons.Length; i++ ) {
			m_gui_hud_weapons[i].UpdateGui();
		}
	}
	
	public static void SetDebugText( string _debug_text ) {
		if (s_instance && s_instance.debug_label)
			s_instance.debug_label.text = _debug_text;
	}
	
	public virtual IEnumerator ShowAchievement( Achievement  _achievement ) {
		if (!achievement_label)
			yield break;
		
		achievement_label.transform.parent.gameObject.SetActive(true);
		achievement_label.text = Localization.Get(_achievement.GetIdentifier());
		yield return new WaitForSeconds(4F);
		// After the 4-second wait, the panel is hidden only while a HUD instance is still
		// registered.
		if (s_instance)
			achievement_label.transform.parent.gameObject.SetActive(false);
	}
	
	public virtual IEnumerator ShowInfoText( string _info_text ) {
		if (!achievement_label)
			yield break;
		
		achievement_label.transform.parent.gameObject.SetActive(true);
		achievement_label.text = _info_text;
		yield return new WaitForSeconds(4F);
		if (s_instance)
			achievement_label.transform.parent.gameObject.SetActive(false);
	}
	
	public virtual void ShowTutorialText( string _info_text ) {
		if (!tutorial_label || !m_tutorial_tween)
			return;
		
		m_tutorial_tween.gameObject.SetActive(true);
		m_tutorial_tween.PlayForward();
		tutorial_label.text = _info_text;
		// Showing clears the hide flag, so a finished forward play does not deactivate the panel,
		// even if a hide was under way.
		m_wait_hide_tutorial_finish = false;
	}

	
	public virtual void HideTutorialText() {
		if (s_instance && m_tutorial_tween) {
			m_tutorial_tween.PlayReverse();
			m_wait_hide_tutorial_finish = true;
		}
	}
	
	public virtual void OnTutorialTweenFinished() {
		if (m_tutorial_tween && m_wait_hide_tutorial_finish) {
			m_wait_hide_tutorial_finish = false;
			m_tutorial_tween.gameObject.SetActive(false);
		}
	}

	public virtual void ShowBuyWeaponAmmoDialog(PlayerSpecialWeapon  _special_weapon) {
		if (super_weapon_ammo) {
			m_buy_ammo_weapon = _special_weapon;
			
			super_weapon_ammo.SetActive(true);
			// Copies the weapon's atlas and sprite name so the dialog shows that weapon's icon;
			// the world stays paused until the purchase is confirmed or canceled.
			if (super_weapon_ammo_sprite && m_buy_ammo_weapon.GetUISprite()) {
				super_weapon_ammo_sprite.atlas = m_buy_ammo_weapon.GetUISprite().atlas;
				super_weapon_ammo_sprite.spriteName = m_buy_ammo_weapon.GetUISprite().spriteName;
			}
			globals.WorldPause(true, true);
		}
	}
	
	public virtual void OnBuyWeaponAmmoConfirmed() {
		if (!super_weapon_ammo)
			return;
		
		// Ammo costs 5 gems per round: with 12 gems this leaves 7, adds one round, closes the
		// dialog and unpauses. With too few gems and the full game owned, the gem shop opens over
		// the still-open, still-paused ammo dialog; otherwise nothing happens.
		if (PlayerInventory.GetGems() >= 5) {
			Analytics.OnBuyItemForGems(m_buy_ammo_weapon.weapon_type.ToString(),1,"Ammo",5);
			PlayerInventory.AddGems(-5);
			m_buy_ammo_weapon.AddAmmo(1);
			m_buy_ammo_weapon = null;
			
			super_weapon_ammo.SetActive(false);
			UpdateGui();
			globals.WorldPause(false, true);
		} else if( Reward.HasFullGame() ) {
			ShowBuyGemsDialog();
		}
	}
	
	public virtual void OnBuyWeaponAmmoCanceled() {
		m_buy_ammo_weapon = null;
		if (super_weapon_ammo != null)
			super_weapon_ammo.SetActive(false);
		globals.WorldPause(false, true);
	}

	/// <summary>
	/// Returning from the gem shop also resumes the revive countdown when the revive panel is
	/// active.
	/// </summary>
	public virtual void OnBuyCoinsBack() {
		HideBuyGemsDialog();
		if (gui_revive != null && gui_revive.gameObject.active)
			gui_revive.OnBuyCoinsBack();
	}
	
	public static void ShowBuyGemsDialog() {
		if (s_instance && ((UnityEngine.Object) s_instance.buy_gems_dialog != (UnityEngine.Object) null)) {
			s_instance.buy_gems_dialog.SetActive(true);
			s_instance.buy_gems_dialog.SendMessage("UpdateGui", null, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static void HideBuyGemsDialog() {
		if (s_instance && ((UnityEngine.Object) s_instance.buy_gems_dialog != (UnityEngine.Object) null))
			s_instance.buy_gems_dialog.SetActive(false);
	}

	public static void ShowRevive() {
		if (s_instance && ((UnityEngine.Object) s_instance.gui_revive != (UnityEngine.Object) null))
			s_instance.gui_revive.ShowRevive();
	}
	
	public static void HideRevive() {
		if (s_instance && ((UnityEngine.Object) s_instance.gui_revive != (UnityEngine.Object) null))
			s_instance.gui_revive.HideRevive();
	}
	
	/// <summary>
	/// Pauses through the pause menu's own click handler rather than pausing the world directly.
	/// </summary>
	public static void WorldPause() {
		if (s_instance && ((UnityEngine.Object) s_instance.gui_pause_menu != (UnityEngine.Object) null))
			s_instance.gui_pause_menu.OnPauseClick();
	}
	
	public static void ShowActivateFullGame() {
		if (s_instance && ((UnityEngine.Object) s_instance.gui_activate_full_game != (UnityEngine.Object) null))
			s_instance.gui_activate_full_game.ShowDialog();
	}
	
	public static void HideTapToStart() {
		if( s_instance==null )
			return;

		if (s_instance.tap_to_start_label != null)
			s_instance.tap_to_start_label.gameObject.SetActive(false);
		
		if (s_instance.tap_to_start_fade != null)
			s_instance.tap_to_start_fade.gameObject.SetActive(false);
	}
	
	public static void ShowTapToStart() {
		if( s_instance==null )
			return;

		if (s_instance.tap_to_start_label != null)
			s_instance.tap_to_start_label.gameObject.SetActive(true);
		
		if (s_instance.tap_to_start_fade != null)
			s_instance.tap_to_start_fade.gameObject.SetActive(true);
	}
	public virtual void Main() {}
}
