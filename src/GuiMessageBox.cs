/*
 * Routes static calls to the one instance that last called Init, to show a message with an
 * optional OK callback or a dim overlay with the message box hidden; before Init, or after
 * ClearStaticData, every static call does nothing.
 */
using System;
using UnityEngine;

public class GuiMessageBox : MonoBehaviour
{
	public UILabel message_label;
	public GameObject message_box;
	private Action OnClickOKDelegate;
	private static GuiMessageBox _instance = null;
	public void Init()
	{
		_instance = this;
	}
	
	public static void ClearStaticData()
	{
		_instance = null;
	}
	
	public static void ShowModal(string _message_text)
	{
		ShowModal(_message_text, null);
	}
	
	public static void ShowModal(string _message_text, Action _OnClickOKDelegate)
	{
		if (!_instance)
			return;
		_instance.message_box.SetActive(true);
		_instance.message_label.text = _message_text;
		// Each call replaces any earlier callback, and the one-argument overload clears it to
		// null.
		_instance.OnClickOKDelegate = _OnClickOKDelegate;
		_instance.gameObject.SetActive(true);
	}
	
	public static void ShowModalDimed()
	{
		if (!_instance)
			return;
		_instance.message_box.SetActive(false);
		_instance.gameObject.SetActive(true);
	}
	
	public static void HideModalDimed()
	{
		if (!_instance)
			return;
		_instance.gameObject.SetActive(false);
	}
	
	public void OnClickOK()
	{
		// The box hides before the callback runs, so a modal that the callback opens stays shown.
		this.gameObject.SetActive(false);
		if (OnClickOKDelegate!=null)
			OnClickOKDelegate();
	}
}
