/*
 * Runs the full-game unlock prompt. ShowDialog pauses the world and opens the first confirmation,
 * and OnBackClick swaps it for the second. The purchase path and the code-redemption path both
 * report to OnBuyFinishedCB. Only a successful result, or OnPurchaseDone, starts ReturnToGame;
 * OnExitToMenu ends the game with the demo-end reason.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class GuiActivateFullGame : MonoBehaviour {
	public GameObject  first_confirm_dialog;
	public GameObject  second_confirm_dialog;
	public GameObject  post_activation_info;
	
	public GuiActivateFullGame() {}

	public virtual void ShowDialog() {
		globals.WorldPause(true,true);
		first_confirm_dialog.SetActive(true);
		second_confirm_dialog.SetActive(false);
	}

	
	public virtual void OnBackClick() {
		second_confirm_dialog.SetActive(true);
		first_confirm_dialog.SetActive(false);
	}

	
	public virtual void OnActivateFullGame() {
		BillingSystem.BuyItem(BillingItemType.BIT_ACTIVATE_FULL_GAME, OnBuyFinishedCB);
	}

	
	public virtual void OnRedeemCodeFullGame() {
		BillingSystem.ActivationCodeItem(BillingItemType.BIT_ACTIVATE_FULL_GAME,OnBuyFinishedCB);
	}

	
	public virtual void OnBuyFinishedCB( bool _success ) {
		if( _success )
			StartCoroutine(ReturnToGame());
	}

	
	public virtual void OnExitToMenu() {
		globals.GameFinished(GameFinishedReason.GFR_DEMO_END);
	}

	
	public virtual void OnPurchaseDone() {
		StartCoroutine(ReturnToGame());
	}
	
	/// <summary>
	/// Hides both dialogs and unpauses before the optional info panel appears, so play resumes
	/// while that panel shows for 7.1 seconds.
	/// </summary>
	public virtual IEnumerator ReturnToGame() {
		first_confirm_dialog.SetActive(false);
		second_confirm_dialog.SetActive(false);
		globals.WorldPause(false, true);
		if (post_activation_info) {
			post_activation_info.SetActive(true);
			yield return new WaitForSeconds(7.1f);
			post_activation_info.SetActive(false);
		}
	}
	
	public virtual void Main() {}
}
