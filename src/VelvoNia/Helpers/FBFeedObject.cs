using System;
using System.Collections.Generic;

namespace VelvoNia.Helpers
{
	/// <summary>
	/// Field set for a feed post; empty strings are the defaults for unset fields.
	/// </summary>
	public class FBFeedObject
	{
        public bool IncludeFeedProperties;
        public string FeedToId = String.Empty;
        public string FeedLink = String.Empty;
		public string FeedLinkName = String.Empty;
		public string FeedLinkCaption = String.Empty;
		public string FeedLinkDescription = String.Empty;
		public string FeedPicture = String.Empty;
        public string FeedMediaSource = String.Empty;
        public string FeedActionName = String.Empty;
        public string FeedActionLink = String.Empty;
        public string FeedReference = String.Empty;                
        private Dictionary<string, string[]> feedProperties = new Dictionary<string, string[]>();

        public Dictionary<string, string[]> FeedProperties
        {
            get
            {
                // While IncludeFeedProperties is false the getter returns null, even after a
                // dictionary has been assigned.
                if (IncludeFeedProperties)
                {
                    return feedProperties;
                }

                return null;
            }

            set
            {
                this.feedProperties = value;
            }
        }
	}
}
