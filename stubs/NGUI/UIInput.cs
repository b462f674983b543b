// Stand-in for NGUI's UIInput: a text field holding its value (text is the older name of value);
// UpdateLabel shows the value on its label.
using UnityEngine;

public partial class UIInput : MonoBehaviour
{
	public UILabel label;
	public string value = "";

	public string text
	{
		get { return value; }
	}

	public void UpdateLabel()
	{
		if (label)
			label.text = value;
	}
}
