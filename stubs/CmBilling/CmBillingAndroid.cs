// Stand-in for CmBillingAndroid, the China Mobile carrier billing SDK. DoBilling takes the request
// and answers nothing: with no phone and no user here, nothing is ever paid.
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

	public void InitializeApp() { }

	public void DoBilling(bool useSms, bool isRepeated, string billingIndex, string cpParam, string gameObjectName, string callbackMethod) { }

	public void ShowMoreGames() { }

	public bool IsMusicEnabled() { return true; }

	public void ExitWithUI() { }
}
