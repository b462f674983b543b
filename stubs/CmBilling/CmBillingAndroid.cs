// Stand-in for CmBillingAndroid, the China Mobile carrier billing SDK. DoBilling keeps the request
// and answers nothing on its own: with no phone and no user here, nothing is ever paid. Only a
// test's own call Respond(code) answers the pending request, as the SDK does, by sending
// "<billing index>|<code>" to the named object's named method (codes: "1" paid, "3" cancelled,
// "0" or "2" failed).
using UnityEngine;

public partial class CmBillingAndroid
{
	private static CmBillingAndroid s_instance;

	public static CmBillingAndroid Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new CmBillingAndroid();
			return s_instance;
		}
	}

	public string pendingBillingIndex;
	private string m_callback_object;
	private string m_callback_method;

	public void InitializeApp() { }

	public void DoBilling(bool useSms, bool isRepeated, string billingIndex, string cpParam, string gameObjectName, string callbackMethod)
	{
		pendingBillingIndex = billingIndex;
		m_callback_object = gameObjectName;
		m_callback_method = callbackMethod;
	}

	public void ShowMoreGames() { }

	public bool IsMusicEnabled() { return true; }

	public void ExitWithUI() { }

	// The answer to the pending request; called by a test only.
	public void Respond(string code)
	{
		if (m_callback_object == null)
			return;
		string result = pendingBillingIndex + "|" + code;
		GameObject go = GameObject.Find(m_callback_object);
		pendingBillingIndex = m_callback_object = null;
		if (go)
			go.SendMessage(m_callback_method, result, SendMessageOptions.DontRequireReceiver);
	}
}
