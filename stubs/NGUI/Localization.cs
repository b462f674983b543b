// Stand-ins for NGUI's Localization and UILocalize. No language text is loaded here (the game ships
// none with its scripts), so Localization.Get returns the key it is given; UILocalize puts that
// text on the UILabel of its object.
using UnityEngine;

public static partial class Localization
{
	public static string Get(string key) { return key; }
}

public partial class UILocalize : MonoBehaviour
{
	public string key;

	protected virtual void Start() { OnLocalize(); }

	public void OnLocalize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label && !string.IsNullOrEmpty(key))
			label.text = Localization.Get(key);
	}
}
