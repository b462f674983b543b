// Stand-in for NGUI's UIButton: a click (UICamera.Click) runs its onClick delegates while it is
// enabled; a disabled button takes no clicks.
using System.Collections.Generic;
using UnityEngine;

public partial class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	private bool m_is_enabled = true;

	public bool isEnabled
	{
		get { return enabled && m_is_enabled; }
		set { m_is_enabled = value; }
	}

	protected virtual void OnClick()
	{
		if (isEnabled)
			EventDelegate.Execute(onClick);
	}
}
