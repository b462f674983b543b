using UnityEngine;
using System.Collections.Generic;

namespace VelvoNia.Objects
{
    /// <summary>
    /// String-keyed record; the copy constructor copies entries one by one, overwriting none since
    /// it starts empty.
    /// </summary>
    public class DBObject : Dictionary<string, object>
    {
        public DBObject(){
        }

        public DBObject(Dictionary<string, object> dbObject){
            foreach(string key in dbObject.Keys)
            {
                this[key] = dbObject[key];
            }
        }
        
        public DBObject(SocialPlayerInfo playerInfo){
            // Keys here must match the backend column names.
            this["player_id"] = playerInfo.ID;
            this["player_name"] = playerInfo.Name;
			this["player_full_name"] = playerInfo.FullName;
			this["address"] = playerInfo.Address;
			this["post"] = playerInfo.Post;
			this["phone"] = playerInfo.Phone;
        }
    }
}
