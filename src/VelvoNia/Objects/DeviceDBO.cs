using VelvoNia.Helpers;

namespace VelvoNia.Objects
{
	public class DeviceDBO
	{
		public DeviceDBO(){}

		public string Player_id {get;set;}
		public string Device_token {get;set;}

		public DeviceDBO(DBObject dbObject)
		{
			Device_token = dbObject["device_token"].ToString();
			// The player ID is read from the column named by SocialTypes.Parse; a missing key
			// throws instead of leaving the property empty.
			Player_id = dbObject[SocialTypes.Parse.ToString()].ToString();
		}
	}
}
