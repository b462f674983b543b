using UnityEngine;

namespace VelvoNia.Helpers
{
	/// <summary>
	/// Backend table names; some carry a date suffix, so pointing to new data means changing the
	/// constant.
	/// </summary>
	public class DBTableName
	{
		public const string Event = "Event_14_09_03";
		public const string EventShopPrices = "EventShopPrices";
		public const string Order = "Order";
		public const string Airplanes = "Airplanes";
		public const string Missions = "Missions";
		public const string PlayerInventory = "PlayerInventory";
		public const string Shop = "Shop_14_08_27";
		public const string GameScore = "GameScore";
		public const string PlayerInfo = "PlayerInfo";
        public const string ABTestVariations = "ABTestVariations";
        public const string ABTestPlayers = "ABTestPlayers";
		public const string Version = "Version";
	}
}
