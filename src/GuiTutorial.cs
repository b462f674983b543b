/*
 * Runs a one-time shop tutorial as a step counter. A saved flag says whether to show it, and
 * StartTutorial clears that flag, grants 500 coins and enters the first step. Each advance then
 * shows or hides the buttons and pop-ups for the new step. Popup and cannon clicks advance only in
 * the steps that expect them, and the last step hides the whole object.
 */
using UnityEngine;

[System.Serializable]
public class GuiTutorial : MonoBehaviour
{
	public GameObject pop_up_1;
	public GameObject pop_up_2;
	public UIWidget plane_upgrade_button;
	public GameObject canon_button;
	public UIWidget weapon_upgrade_button;
	
	private GuiTutorialState m_state = GuiTutorialState.GTS_START;
	
	public static bool s_show_tutorial = false;
	
	public virtual void StartTutorial()
	{
	  // All five references must be assigned; otherwise nothing happens and the saved flag stays
	  // set.
	  if (pop_up_1 && pop_up_2 && plane_upgrade_button && canon_button && weapon_upgrade_button)
	  {
		  s_show_tutorial = false;
		  // With the key deleted, a later LoadState reads the default 0, so the flag stays false.
		  PlayerPrefs.DeleteKey("menu_show_tutorial");
		  PlayerInventory.AddCoins(500);
		  gameObject.SetActive(true);
		  pop_up_1.SetActive(false);
		  pop_up_2.SetActive(false);
		  OnAdvanceTutorial();
	  }
	}
	
	static public void LoadState()
	{
	  s_show_tutorial = PlayerPrefs.GetInt("menu_show_tutorial", 0) == 1;
	}
	
	static public void SaveShowNextTime()
	{
	  PlayerPrefs.SetInt("menu_show_tutorial", 1);
	}
	
	public virtual void OnAdvanceTutorial()
	{
	  // Once GTS_END has deactivated the object, further advances are ignored.
	  if (!gameObject.active)
	    return;
	    
	  // Steps follow the enum's declared order; the first call moves off GTS_START, and states
	  // without a case change nothing on screen.
	  m_state = (GuiTutorialState) ((int) m_state + 1);
	  
	  switch (m_state)
		{
		  case GuiTutorialState.GTS_CLICK_PLANE_UPGRADE:
		    plane_upgrade_button.gameObject.SetActive(true);
		    break;
		  case GuiTutorialState.GTS_SHOP_POPUP_1:
		    plane_upgrade_button.gameObject.SetActive(false);
		    pop_up_1.SetActive(true);
		    pop_up_2.SetActive(false);
		    break;
		  case GuiTutorialState.GTS_SHOP_POPUP_2:
		    pop_up_1.SetActive(false);
		    pop_up_2.SetActive(true);
		    break;
		  case GuiTutorialState.GTS_SHOP_CLICK_CANON:
		    pop_up_2.SetActive(false);
		    canon_button.SetActive(true);
		    break;
		  case GuiTutorialState.GTS_SHOP_CLICK_WEAPON_UPGRADE:
		    weapon_upgrade_button.gameObject.SetActive(true);
		    break;
		  case GuiTutorialState.GTS_END:
		    canon_button.SetActive(false);
		    weapon_upgrade_button.gameObject.SetActive(false);
		    gameObject.SetActive(false);
		    break;
		}
		
	}
	
	public virtual void OnClickPopup()
	{
	  if (m_state == GuiTutorialState.GTS_SHOP_POPUP_1 || m_state == GuiTutorialState.GTS_SHOP_POPUP_2)
	    OnAdvanceTutorial();
	}
	
	public virtual void OnClickCanonButton()
	{
	  if (m_state == GuiTutorialState.GTS_SHOP_CLICK_CANON)
	    OnAdvanceTutorial();
	}
}
