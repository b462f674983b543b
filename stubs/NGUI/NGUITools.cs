// Stand-ins for NGUI's NGUITools.SetActive, RealTime (time unaffected by Time.timeScale) and
// UIPlaySound (the engine stand-in plays no sound, so Play sounds nothing).
using UnityEngine;

public static partial class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (go)
			go.SetActive(state);
	}
}

public static partial class RealTime
{
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

public partial class UIPlaySound : MonoBehaviour
{
	public void Play() { }
}
