/*
 * A leaderboard entry: a player's social info plus a rank position, copied field by field from an
 * existing SocialPlayerInfo.
 */
namespace VelvoNia.Objects
{
	public class LeaderBoardPlayerInfo : SocialPlayerInfo
	{
		public int Position { get; set; }
		
		public LeaderBoardPlayerInfo ()
		{
		}
		
		public LeaderBoardPlayerInfo(SocialPlayerInfo playerInfo)
		{
			this.ID = playerInfo.ID;
			this.Name = playerInfo.Name;
			this.FullName = playerInfo.FullName;
			this.Address = playerInfo.Address;
			this.Post = playerInfo.Post;
			this.Phone = playerInfo.Phone;
			// Score is copied into a new SocialScore instead of being shared. A null Score stays
			// null.
			if(playerInfo.Score != null)
			   this.Score = new SocialScore(playerInfo.Score);
		}
		
		public LeaderBoardPlayerInfo(SocialPlayerInfo playerInfo, int position): this(playerInfo)
		{
			this.Position = position;
		}
	}
}
