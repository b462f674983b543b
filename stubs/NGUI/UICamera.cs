// Stand-in for NGUI's UICamera, the part of NGUI that delivers touches and clicks to widgets.
// There is no screen to ray-cast here, so the click entry takes the widget's GameObject itself:
//
//     UICamera.Click(GameObject go)
//
// is what the Player ("click <name>") and the tests call to click a widget. As NGUI does, nothing
// is delivered to an object that is not active in the hierarchy or whose UIButton is disabled;
// otherwise "OnClick" is sent to every script of the object (SendMessage), so the game's own
// OnClick handlers run, UIButton runs its onClick delegates and UIToggle flips its value and runs
// its onChange delegates. Returns whether the click was delivered.
using UnityEngine;

public partial class UICamera : MonoBehaviour
{
	public static bool Click(GameObject go)
	{
		if (!go || !go.activeInHierarchy)
			return false;
		UIButton button = go.GetComponent<UIButton>();
		if (button && !button.isEnabled)
			return false;
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		return true;
	}
}
