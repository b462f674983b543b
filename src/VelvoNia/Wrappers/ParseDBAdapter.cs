using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Parse;
using VelvoNia.Helpers;
using VelvoNia.Objects;

namespace VelvoNia.Wrappers
{
	/// <summary>
	/// The game's requests to the Parse backend, in the game's own types: rows come back as
	/// DBObject (their fields plus "objectId"), PlayerInfo rows as SocialPlayerInfo and a player's
	/// GameScore rows as SocialScore. Every call answers its callback exactly once, also when the
	/// request fails or the server cannot be reached: then with null, false, 0 or an empty list.
	/// </summary>
	public static class ParseDBAdapter
	{
		public static void GetDBObject(ParseQuery<ParseObject> query, Action<DBObject> callback)
		{
			Task<ParseObject> request = query.FirstAsync();
			Answer(request, () => ToDBObject(request.Result), null, callback);
		}

		public static void GetDBObjectsCount(ParseQuery<ParseObject> query, Action<int> callback)
		{
			Task<int> request = query.CountAsync();
			Answer(request, () => request.Result, 0, callback);
		}

		public static void GetAllDBObjects(ParseQuery<ParseObject> query, Action<List<DBObject>> callback)
		{
			Task<IEnumerable<ParseObject>> request = query.FindAsync();
			Answer(request, () => request.Result.Select(ToDBObject).ToList(), new List<DBObject>(), callback);
		}

		/// <summary>
		/// The player's PlayerInfo row, or null when there is none.
		/// </summary>
		public static void GetPlayerInfo(string player_id, Action<SocialPlayerInfo> callback)
		{
			Task<IEnumerable<ParseObject>> request = PlayerInfoQuery(player_id).Limit(1).FindAsync();
			Answer(request, () => request.Result.Select(row => new SocialPlayerInfo(ToDBObject(row))).FirstOrDefault(), null, callback);
		}

		/// <summary>
		/// The best score of each type from the player's GameScore rows, event scores left out;
		/// null when the player has no such row.
		/// </summary>
		public static void GetPlayerScore(string player_id, Action<SocialScore> callback)
		{
			Task<IEnumerable<ParseObject>> request = ParseObject.GetQuery(DBTableName.GameScore).WhereEqualTo("player_id", player_id).FindAsync();
			Answer(request, () =>
			{
				SocialScore score = null;
				foreach (ParseObject row in request.Result)
				{
					ScoreTypes type;
					if (!row.ContainsKey("score_type") || !row.ContainsKey("score_value") || !Enum.TryParse(Convert.ToString(row["score_type"]), out type) || type == ScoreTypes.Events)
						continue;
					if (score == null)
						score = new SocialScore();
					score.SetScore(type, Convert.ToInt64(row["score_value"]), false);
				}
				return score;
			}, null, callback);
		}

		/// <summary>
		/// Writes the profile into the player's PlayerInfo row, made when there is none.
		/// </summary>
		public static void SavePlayerInfo(SocialPlayerInfo playerInfo, Action<bool> callback)
		{
			Upsert(DBTableName.PlayerInfo, PlayerInfoQuery(playerInfo.ID), new DBObject(playerInfo), callback);
		}

		/// <summary>
		/// Writes every score of the table but the event scores (those have their event's row),
		/// one GameScore row per type; answers true when all were written.
		/// </summary>
		public static void SavePlayerScore(string player_id, SocialScore score, Action<bool> callback)
		{
			List<ScoreTypes> types = score == null ? new List<ScoreTypes>() : score.Keys.Where(type => type != ScoreTypes.Events).ToList();
			int left = types.Count;
			bool saved = true;
			if (left == 0)
			{
				callback(true);
				return;
			}
			foreach (ScoreTypes type in types)
			{
				SavePlayerScore(player_id, type, score[type], res =>
				{
					saved &= res;
					if (--left == 0)
						callback(saved);
				});
			}
		}

		/// <summary>
		/// Writes the value into the player's GameScore row of this type, made when there is none.
		/// </summary>
		public static void SavePlayerScore(string player_id, ScoreTypes score_type, long score_value, Action<bool> callback)
		{
			DBObject fields = new DBObject();
			fields["player_id"] = player_id;
			fields["score_type"] = score_type.ToString();
			fields["score_value"] = score_value;
			ParseQuery<ParseObject> query = ParseObject.GetQuery(DBTableName.GameScore)
				.WhereEqualTo("player_id", player_id)
				.WhereEqualTo("score_type", score_type.ToString());
			Upsert(DBTableName.GameScore, query, fields, callback);
		}

		public static void InsertDBObject(string tableName, DBObject dbObject, Action<bool> callback)
		{
			Save(new ParseObject(tableName), dbObject, callback);
		}

		/// <summary>
		/// Writes the fields into the row named by the object's "objectId".
		/// </summary>
		public static void UpdateDBObject(string tableName, DBObject dbObject, Action<bool> callback)
		{
			object objectId;
			if (!dbObject.TryGetValue("objectId", out objectId) || objectId == null)
			{
				callback(false);
				return;
			}
			Save(ParseObject.CreateWithoutData(tableName, objectId.ToString()), dbObject, callback);
		}

		static ParseQuery<ParseObject> PlayerInfoQuery(string player_id)
		{
			return ParseObject.GetQuery(DBTableName.PlayerInfo).WhereEqualTo("player_id", player_id);
		}

		static DBObject ToDBObject(ParseObject row)
		{
			DBObject dbObject = new DBObject();
			foreach (string key in row.Keys)
				dbObject[key] = row[key];
			dbObject["objectId"] = row.ObjectId;
			return dbObject;
		}

		static void Upsert(string tableName, ParseQuery<ParseObject> query, DBObject fields, Action<bool> callback)
		{
			Task<IEnumerable<ParseObject>> request = query.Limit(1).FindAsync();
			Answer(request, () => request.Result.FirstOrDefault() ?? new ParseObject(tableName), null, row =>
			{
				if (row == null)
					callback(false);
				else
					Save(row, fields, callback);
			});
		}

		static void Save(ParseObject row, DBObject fields, Action<bool> callback)
		{
			foreach (KeyValuePair<string, object> field in fields)
			{
				if (field.Key != "objectId")
					row[field.Key] = field.Value;
			}
			Answer(row.SaveAsync(), () => true, false, callback);
		}

		/// <summary>
		/// Hands the request's answer to the callback once the request is done: the result, or
		/// failed when the request or reading its result fails. A finished request answers at once
		/// on the calling thread. A "no such row" failure is an answer, not an error, and is not
		/// logged.
		/// </summary>
		static void Answer<T>(Task request, Func<T> result, T failed, Action<T> callback)
		{
			request.ContinueWith(task =>
			{
				T answer = failed;
				try
				{
					if (!task.IsFaulted)
						answer = result();
					else if (!(task.Exception.InnerException is ParseException) || ((ParseException)task.Exception.InnerException).Code != ParseException.ErrorCode.ObjectNotFound)
						Logger.LogException(task.Exception);
				}
				catch (Exception e)
				{
					Logger.LogException(e);
				}
				try
				{
					callback(answer);
				}
				catch (Exception e)
				{
					Logger.LogException(e);
				}
			}, TaskContinuationOptions.ExecuteSynchronously);
		}
	}
}
