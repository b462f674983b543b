/*
 * Every frame, enables the attached UIButton only while the connection checker exists, has
 * finished its first check and reports a connection.
 */
using UnityEngine;
using VelvoNia.Helpers;

namespace VelvoNia.UIParts
{
	public class InternetDepButton : MonoBehaviour
	{
		void Update()
		{
			UIButton button = GetComponent<UIButton>();
			if (button != null)
				button.isEnabled = ConnectionChecker.Instance != null && ConnectionChecker.Instance.FirstTimeChecked && ConnectionChecker.Instance.Connected;
		}
	}
}
