/*
 * Holds a player's profile text fields and a per-type score table, filled from a database record,
 * copied from another instance, or updated score by score. SocialPlayerInfo creates its
 * SocialScore only on the first score update and treats a missing table or missing entry as a
 * score of 0. SocialScore is a dictionary keyed by score type whose setter can keep the higher of
 * the old and new values.
 */
using System.Collections.Generic;

using VelvoNia.Helpers;

namespace VelvoNia.Objects
{

    public class SocialPlayerInfo
    {
        public SocialPlayerInfo()
        {
        }
        /// <summary>
        /// The strings are shared references, but Score gets its own dictionary, so later score
        /// updates on the copy leave the original untouched.
        /// </summary>
        public SocialPlayerInfo(SocialPlayerInfo original)
        {
            ID = original.ID;
            Name = original.Name;
            FullName = original.FullName;
            Address = original.Address;
            Post = original.Post;
            Phone = original.Phone;
            if(original.Score!=null)
                Score = new SocialScore(original.Score);
        }
        /// <summary>
        /// A column that is absent or null leaves its property null; scores are not read here, so
        /// Score stays null until UpdateScore.
        /// </summary>
        public SocialPlayerInfo(DBObject dbObject)
        {
            object obj;
            if (dbObject.TryGetValue("player_id", out obj) && obj != null)
            {
                ID = obj.ToString();
            }
            if (dbObject.TryGetValue("player_name", out obj) && obj != null)
            {
                Name = obj.ToString();
            }
            if (dbObject.TryGetValue("player_full_name", out obj) && obj != null)
            {
                FullName = obj.ToString();
            }
            if (dbObject.TryGetValue("address", out obj) && obj != null)
            {
                Address = obj.ToString();
            }
            if (dbObject.TryGetValue("post", out obj) && obj != null)
            {
                Post = obj.ToString();
            }
            if (dbObject.TryGetValue("phone", out obj) && obj != null)
            {
                Phone = obj.ToString();
            }
        }

        public string ID { get; set; }
        public string Name { get; set; }
        public SocialScore Score { get;  set; }
        public string FullName { get; set; }
        public string Address { get; set; }
        public string Post { get; set; }
        public string Phone { get; set; }


        /// <summary>
        /// An absent table gives 0, the same result as an absent entry inside SocialScore.
        /// </summary>
        public long GetScore(ScoreTypes scoreType)
        {
            if (Score == null)
                return 0;
            return Score.GetScore(scoreType);
        }
        public long GetScore(object scoreType)
        {
            return GetScore((ScoreTypes)(int)scoreType);
        }
        /// <summary>
        /// This path always overwrites: unlike SetScore, it never compares against the existing
        /// value.
        /// </summary>
        public void UpdateScore(ScoreTypes scoreType, long value)
        {
            if (Score == null)
            {
                Score = new SocialScore(scoreType, value);
                return;
            }
            Score[scoreType] = value;
        }
        public void UpdateScore(object scoreType, long value)
        {
            UpdateScore((ScoreTypes)(int)scoreType, value);
        }
    }
    
    public class SocialScore : Dictionary<ScoreTypes, long>
    {
        public SocialScore()
        {
        }
        public SocialScore(SocialScore original)
        {
            foreach(var key in original.Keys)
            {
                this[key] = original[key];
            }
        }
        public SocialScore(ScoreTypes scoreType,long value)
        {
            SetScoreInternal(scoreType, value);
        }

        public string playerNickName { get; set; }

        /// <summary>
        /// With overwriteHigherScore false, a stored 50 stays 50 for a new value of 40 and becomes
        /// 70 for 70; a missing entry counts as 0, so a negative value is not stored.
        /// </summary>
        void SetScoreInternal(ScoreTypes scoreType, long value, bool overwriteHigherScore = true)
        {
            if (overwriteHigherScore || GetScore(scoreType) < value)
            {
                this[scoreType] = value;
            }
        }

        public void SetScore(object scoreType, long value, bool overwriteHigherScore = true)
        {
            SetScoreInternal((ScoreTypes)(int)scoreType, value, overwriteHigherScore);
        }
        long GetScoreInternal(ScoreTypes scoreType)
        {
            return ContainsKey(scoreType) ? this[scoreType] : 0;
        }
        public long GetScore(object scoreType)
        {
            return GetScoreInternal((ScoreTypes)(int)scoreType);
        }
    }
}
