/*
 * Shows a notice page whose OK button only sets a flag, and the next Update hides the page.
 */
using UnityEngine;
using System.Collections.Generic;
using VelvoNia.Helpers;

namespace VelvoNia.UIParts
{
	public class NickNameChangeOnlyOnceGUI : MonoBehaviour
	{
		public UIButton OKButton;

		bool closeThisWindow;

		void OnEnable()
		{
			Logger.LogInfo("NickNameChangeOnlyOnceGUI OnEnable");
			closeThisWindow = false;
			// The handler list is rebuilt on each enable, so the OK button carries exactly one
			// handler however often the page is shown.
			if (OKButton.onClick != null)
			{
				OKButton.onClick.Clear();
			}
			OKButton.onClick = new List<EventDelegate>();
			OKButton.onClick.Add(new EventDelegate(OKButtonClick));
		}

		void OKButtonClick()
		{
			Logger.LogInfo("closeThisWindow " + closeThisWindow.ToString());
			closeThisWindow = true;
			Logger.LogInfo("closeThisWindow " + closeThisWindow.ToString());
		}

		void Update()
		{
			if (closeThisWindow)
			{
				Logger.LogInfo("closeThisWindow");
				closeThisWindow = false;
				NGUITools.SetActive(gameObject, false);
			}
		}
	}
}
