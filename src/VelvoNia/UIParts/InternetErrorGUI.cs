/*
 * Internet error page whose buttons only set flags, which Update acts on the next frame: Back
 * closes it, Try Again closes it when connected or else starts a new connection check, and Update
 * also closes it on any frame the connection is up.
 */
using UnityEngine;
using System.Collections.Generic;
using VelvoNia.Helpers;

namespace VelvoNia.UIParts
{
	public class InternetErrorGUI : MonoBehaviour
	{
		public UIButton TryAgainButton;
		public UIButton BackButton;

		GameObject parentPage;

		void Start()
		{
		}

		bool closeWindow;
		bool reload;

		void OnEnable()
		{
			closeWindow = false;
			reload = false;

			// New lists replace any earlier handlers, so enabling the page again does not add a
			// second one.
			TryAgainButton.onClick = new List<EventDelegate>();
			TryAgainButton.onClick.Add(new EventDelegate(TryAgainButtonClick));
			BackButton.onClick = new List<EventDelegate>();
			BackButton.onClick.Add(new EventDelegate(BackButtonClick));
		}

		void OnDisable()
		{
			Logger.LogInfo("OnDisable");
		}

		void TryAgainButtonClick()
		{
			Logger.LogInfo("TryAgainButtonClick");
			if (ConnectionChecker.Instance.Connected)
			{
				closeWindow = true;
			}
			else
			{
				reload = true;
			}
		}

		void BackButtonClick()
		{
			Logger.LogInfo("BackButtonClick");
			closeWindow = true;
		}

		void Update()
		{
			if (closeWindow)
			{
				reload = false;
				closeWindow = false;
				NGUITools.SetActive(gameObject, false);
			}
			if (reload)
			{
				reload = false;
				ConnectionChecker.Instance.CheckConnection();
			}

			if (ConnectionChecker.Instance.Connected)
			{
				closeWindow = true;
			}
		}
	}
}
