/*
 * Holds an event row's widgets; FillEventInfo keeps the event's ID and writes its name to the name
 * label, leaving every other widget as it was.
 */
using UnityEngine;
using VelvoNia.Helpers;
using VelvoNia.Objects;

namespace VelvoNia.UIParts
{
	public class EventItemGUI : MonoBehaviour
	{
		public UILabel NameLabel;
		public UILabel DescriptionLabel;
		public UISlider TimeSlider;
		public UILabel TimeLabel;
		public UIButton ParticipateButton;
		public UIButton RunAgainButton;
		public UIButton LeaderboardButton;
		public UIButton RewardButton;

		string event_id = string.Empty;

		public void FillEventInfo(EventDBO eventDBO)
		{
			event_id = eventDBO.ID;
			NameLabel.text = eventDBO.Name;
		}
	}
}
