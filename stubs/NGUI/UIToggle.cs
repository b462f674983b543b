// Stand-in for NGUI's UIToggle: a click flips its value; a changed value runs its onChange
// delegates. Toggles of one group (group != 0) are radio buttons: turning one on turns the others
// of the group off, and the one that is on stays on when clicked or set false through value.
// OnToggleSetTrue/OnToggleSetFalse (sent as messages or called) set the value either way.
using System.Collections.Generic;
using UnityEngine;

public partial class UIToggle : MonoBehaviour
{
	private static readonly List<UIToggle> s_list = new List<UIToggle>();

	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	private bool m_value;

	public bool value
	{
		get { return m_value; }
		set { if (group == 0 || value) Set(value); }
	}

	public void OnToggleSetTrue() { Set(true); }
	public void OnToggleSetFalse() { Set(false); }

	protected virtual void OnEnable() { s_list.Add(this); }
	protected virtual void OnDisable() { s_list.Remove(this); }

	protected virtual void OnClick()
	{
		if (enabled)
			value = !value;
	}

	private void Set(bool state)
	{
		if (m_value == state)
			return;
		if (state && group != 0)
		{
			s_list.RemoveAll(t => !t);
			foreach (UIToggle other in s_list.ToArray())
				if (other != this && other.group == group)
					other.Set(false);
		}
		m_value = state;
		EventDelegate.Execute(onChange);
	}
}
