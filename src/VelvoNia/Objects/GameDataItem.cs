/*
 * Keeps a shared, static list of key/value game data items, filled either from a JSON copy stored
 * in ObscuredPrefs or from four Parse tables. CheckVersionAndUpdateCR drives the load. It waits
 * for the server version and for the first connection check, then loads the device copy. When
 * connected, it fetches from the server if forced, if the device version is older or if nothing
 * was stored, and then saves that result back to the device together with the server version.
 * GetItem and DeserializeKey read from Items, so until loading fills it they find nothing and the
 * typed readers return their defaults.
 */
using System.Collections;
using System.Collections.Generic;
using VelvoNia.Helpers;
using VelvoNia.Wrappers;
using UnityEngine;
using System.Linq;
using System;

namespace VelvoNia.Objects
{
	/// <summary>
	/// One named entry of game data. Values holds its fields, and the typed readers use only its
	/// "value" entry.
	/// </summary>
	public class GameDataItem
	{
		public string Key { get; set; }
		public int Order;
		public Dictionary<string, object> Values = new Dictionary<string, object> ();
	}

	public class GameDataWrapper
	{
		/// <summary>
		/// Set when the load coroutine reaches its end, whether or not server data was fetched.
		/// </summary>
		public static bool LoadingFinished = false;
		
		/// <summary>
		/// Null before loading and during a server fetch, so GetItem returns null at those times.
		/// </summary>
		public static List<GameDataItem> Items;
		
		/// <summary>
		/// ObscuredPrefs key under which the whole item set is stored as one JSON string.
		/// </summary>
		static string GameDataVersion = "AA2.GameData_2014_09_03";
		
		/// <summary>
		/// Linear search. With duplicate keys the first match wins, and an unknown key gives null.
		/// </summary>
		public static GameDataItem GetItem (string item_key)
		{
			if (Items != null) { 
				var item = Items.FirstOrDefault (it => it.Key == item_key);
				return item;
			}
			return null;
		}
		
		/// <summary>
		/// Any number is read (the JSON decoder gives Int64 or Double). A missing "value" entry or
		/// a value that is no number throws, and the default is returned instead.
		/// </summary>
		public static float DeserializeKey (string _key, float _default_value)
		{
			float result = _default_value;
			GameDataItem item = GetItem (_key);
			try {
				if (item != null)
					result = Convert.ToSingle (item.Values ["value"]);
				return result;
			} catch (Exception) {
				return _default_value;
			}
		}
		
		/// <summary>
		/// Same rule as the float overload: any number is read, and anything else falls back to
		/// the default.
		/// </summary>
		public static int DeserializeKey (string _key, int _default_value)
		{
			int result = _default_value;
			GameDataItem item = GetItem (_key);
			try {
				if (item != null)
					result = Convert.ToInt32 (item.Values ["value"]);
				return result;
			} catch (Exception) {
				return _default_value;
			}
		}
		
		#region Loading and saving data.
		
		/// <summary>
		/// Builds an item whose only field is "value", the entry DeserializeKey reads. Order is
		/// left at 0.
		/// </summary>
		public static GameDataItem CreateGameDataItem (string key, object value)
		{
			GameDataItem item = new GameDataItem ();
			item.Key = key;
			item.Values = new Dictionary<string, object> ();
			item.Values ["value"] = value;
			return item;
		}
		
		/// <summary>
		/// Coroutine that the caller must run frame by frame. The callback receives true on every
		/// path that reaches the end, including a failed server fetch, in which case Items is left
		/// null.
		/// </summary>
		public static IEnumerator CheckVersionAndUpdateCR (bool _force_reload_from_server, Action<bool> callback)
		{
			var canContinue = false;
			var deviceVersion = GetVersionFromDevice ();
			var serverVersion = "";
			GetVersionFromDB (version => {
				serverVersion = version;
				canContinue = true;
			});
			// GetVersionFromDB answers through a callback, so the coroutine polls this flag once
			// per frame until the callback fires.
			while (!canContinue) {
				yield return null;
			}
			// Waits until a ConnectionChecker exists and has finished its first check, so that
			// Connected below holds a real result.
			while (ConnectionChecker.Instance == null || !ConnectionChecker.Instance.FirstTimeChecked)
				yield return null;

			// Fills Items from the device first, so the stored data is used when no fetch happens.
			// A false result means nothing was stored.
			var dataLoaded = LoadItemsFromDevice ();

			// Example: device "1.2.0" and server "1.3.0" make CompareVersions return true, which
			// triggers a fetch. Equal versions trigger a fetch only when forced or when nothing
			// was stored.
			if (ConnectionChecker.Instance.Connected && (_force_reload_from_server || CompareVersions (deviceVersion, serverVersion) || !dataLoaded)) {
				// Cleared so that readers find nothing while the fetch is running.
				Items = null;
				canContinue = false;
				var errorOccured = false;
				var itemsList = new List<GameDataItem> ();
				try {
					LoadItemsFromDB (list => {
						itemsList = list;
						errorOccured = list == null;
						canContinue = true;
					});
				} catch (Exception e) {
					Logger.LogException (e);
					errorOccured = true;
				}
				// Leaves the loop once the callback has fired or the call has thrown. A null list
				// from the callback marks a failure.
				while (!canContinue && !errorOccured) {
					yield return null;
				}
				if (!errorOccured) {
					SaveItemsOnDevice (itemsList);
					Items = itemsList;
					// The version is stored only after a successful fetch. After a failure the
					// device version stays older, so the next run fetches again.
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString ("AA2.Version", serverVersion);
				}
			}
			LoadingFinished = true;
			callback (true);
		}
		
		public static string GetVersionFromDevice ()
		{
			var version = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString ("AA2.Version");
			Logger.LogInfo ("local version: " + version);
			// An empty stored version becomes "0.0.0", which compares lower than any server
			// version that has a positive part.
			if (string.IsNullOrEmpty (version))
				version = "0.0.0";
			return version;
		}
		
		public static void GetVersionFromDB (Action<string> callback)
		{
			// Picks the newest row by validFrom. When there is no row, or the row has no version
			// field, the version defaults to "1.0.0".
			var query = Parse.ParseObject.GetQuery ("Version").OrderByDescending ("validFrom").Limit (1);
			ParseDBAdapter.GetDBObject (query, dbObject => {
				if (dbObject == null) {
					callback ("1.0.0");
					return;
				}
				if (dbObject.ContainsKey ("version")) {
					callback (dbObject ["version"].ToString ());
				} else {
					callback ("1.0.0");
				}
			});
		}
		
		/// <summary>
		/// Returns true when the server version is newer, comparing each dot-separated part as a
		/// number, for as many parts as the local version has. Example: "1.2.0" against "1.10.0"
		/// ties at 1, then 2 &lt; 10 returns true, where a string comparison would not. Equal
		/// versions give false.
		/// </summary>
		public static bool CompareVersions (string local, string server)
		{
			var localVersion = local.Split ('.');
			var serverVersion = server.Split ('.');
			for (var i = 0; i < localVersion.Length; i++) {
				if (int.Parse (localVersion [i]) < int.Parse (serverVersion [i])) {
					return true;
				}
				if (int.Parse (localVersion [i]) > int.Parse (serverVersion [i])) {
					return false;
				}
			}
			return false;
		}
		
		public static void SaveItemsOnDevice (List<GameDataItem> _items)
		{
			// A null list clears the stored copy, so the next LoadItemsFromDevice returns false.
			if (_items == null) {
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString (GameDataVersion, string.Empty);
				return;
			}
			// Items become one JSON object keyed by Key. A later item with the same key replaces
			// the earlier one, and Order is not stored.
			var itemsValuesToJsonList = new Dictionary<string, object> ();
			foreach (var item in _items) {
				itemsValuesToJsonList [item.Key] = item.Values;
			}
			var json = LanvoraJSON.jsonEncode (itemsValuesToJsonList);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString (GameDataVersion, json);
		}
		
		public static bool LoadItemsFromDevice ()
		{
			var json = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString (GameDataVersion);
			if (string.IsNullOrEmpty (json)) {
				Items = new List<GameDataItem> ();
				return false;
			}
			// Each top-level entry becomes one item. Order is not restored and stays 0.
			var dict = (Dictionary<string, object>)LanvoraJSON.jsonDecode (json.ToString ());
			var resultList = new List<GameDataItem> ();
			foreach (var key in dict.Keys) {
				var item = new GameDataItem ();
				item.Key = key.ToString ();
				item.Values = (Dictionary<string, object>)dict [key];
				Logger.LogInfo ("Loading from device " + item.Key);
				resultList.Add (item);
			}
			Items = resultList;
			return true;
		}
		
	    
		/// <summary>
		/// Inserts a row when none has this Key, otherwise updates Order and Value in place. Value
		/// is stored as a JSON string, the form LoadItemsFromDB decodes. Both writes ignore their
		/// results.
		/// </summary>
		public static void SaveItem (string tableName, GameDataItem item)
		{
			var query = Parse.ParseObject.GetQuery (tableName).WhereEqualTo ("Key", item.Key);
			ParseDBAdapter.GetDBObject (query, result => {
				var jsonValues = LanvoraJSON.jsonEncode (item.Values);
				if (result == null) {
					DBObject newDbObject = new DBObject ();
					newDbObject.Add ("Key", item.Key);
					newDbObject.Add ("Order", item.Order);
					newDbObject.Add ("Value", jsonValues);
					ParseDBAdapter.InsertDBObject (tableName, newDbObject, res => {
					});
				} else {
					result ["Order"] = item.Order;
					result ["Value"] = jsonValues;
					ParseDBAdapter.UpdateDBObject (tableName, result, res => {
					});
				}
			});
		}
		
		public static void LoadItemsFromDB (Action<List<GameDataItem>> callback)
		{
			// Rows from all four tables go into this one list, so keys from different tables share
			// one namespace in Items.
			var result = new List<GameDataItem>();
			// Counts the four table queries below. The callback fires once, after the last one
			// responds, whatever order they arrive in; with null when a row could not be read.
			var count = 4;
			// Shared by all four handlers. A single failure turns the whole result into null, even
			// though the other tables were read.
			var failed = false;
			var query = Parse.ParseObject.GetQuery ("Missions");
			ParseDBAdapter.GetAllDBObjects (query, dbObjects => {
				var missions = new List<GameDataItem> ();
				// A row that lacks Key or Value, or whose Value is not a JSON object, throws. Rows
				// read before it are still added.
				try {
					foreach (var dbObject in dbObjects) {
						var item = new GameDataItem ();
						item.Key = dbObject ["Key"].ToString ();
						item.Values = (Dictionary<string, object>)LanvoraJSON.jsonDecode (dbObject ["Value"].ToString ());
						missions.Add (item);
					}
				} catch (Exception e) {
					Logger.LogException (e);
					failed = true;
				}
				result.AddRange(missions);
				
				// Each handler counts down even after a failure, so the callback still fires once
				// the fourth response arrives.
				count--;
				if(count == 0)
					callback(failed ? null : result);
			});
			
			// The same row handling as above applies to each remaining table.
			query = Parse.ParseObject.GetQuery ("Shop_14_08_27");
			ParseDBAdapter.GetAllDBObjects (query, dbObjects => {
				var resList = new List<GameDataItem> ();
				try {
					foreach (var dbObject in dbObjects) {
						var item = new GameDataItem ();
						item.Key = dbObject ["Key"].ToString ();
						item.Values = (Dictionary<string, object>)LanvoraJSON.jsonDecode (dbObject ["Value"].ToString ());
						resList.Add (item);
					}
				} catch (Exception e) {
					Logger.LogException (e);
					failed = true;
				}
				result.AddRange(resList);
				
				count--;
				if(count == 0)
					callback(failed ? null : result);
			});
			
			query = Parse.ParseObject.GetQuery ("Airplanes");
			ParseDBAdapter.GetAllDBObjects (query, dbObjects => {
				var resList = new List<GameDataItem> ();
				try {
					foreach (var dbObject in dbObjects) {
						var item = new GameDataItem ();
						item.Key = dbObject ["Key"].ToString ();
						item.Values = (Dictionary<string, object>)LanvoraJSON.jsonDecode (dbObject ["Value"].ToString ());
						resList.Add (item);
					}
				} catch (Exception e) {
					Logger.LogException (e);
					failed = true;
				}
				result.AddRange(resList);
				
				count--;
				if(count == 0)
					callback(failed ? null : result);
			});
			
			query = Parse.ParseObject.GetQuery ("PlayerInventory");
			ParseDBAdapter.GetAllDBObjects (query, dbObjects => {
				var resList = new List<GameDataItem> ();
				try {
					foreach (var dbObject in dbObjects) {
						var item = new GameDataItem ();
						item.Key = dbObject ["Key"].ToString ();
						item.Values = (Dictionary<string, object>)LanvoraJSON.jsonDecode (dbObject ["Value"].ToString ());
						resList.Add (item);
					}
				} catch (Exception e) {
					Logger.LogException (e);
					failed = true;
				}
				result.AddRange(resList);
				
				count--;
				if(count == 0)
					callback(failed ? null : result);
			});
			
			
		}
		#endregion
	}
}
