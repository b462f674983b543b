/*
 * Keeps a journal in ObscuredPrefs of server writes that have not been confirmed, and replays it
 * so that writes which never completed are retried. Each BeforeSave method adds a tagged JSON
 * entry under "UnsavedItems". The static On…Saved callbacks only queue a confirmation in memory. A
 * per-frame coroutine on the lazily created singleton then removes the matching journal entries.
 * About once a minute, after 15 quiet seconds with no new BeforeSave call, every entry is resent
 * through ParseDBAdapter or EventManager. A successful reply goes back through the same
 * confirmation queues.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VelvoNia.Helpers;
using VelvoNia.Wrappers;
using CodeStage.AntiCheat.ObscuredTypes;

namespace VelvoNia.Objects {
    /// <summary>
    /// The journal is one JSON array string holding objects of the form {type, dbObject}. The type
    /// is "PlayerInfo", "Order", "GameScore" or "GameScoreE", and dbObject is itself a JSON-encoded
    /// string. Every method here reads, edits and rewrites the whole array.
    /// </summary>
    public class SavingManager : MonoBehaviour {
        /// <summary>
        /// Minimum number of seconds of Time.time between two replay attempts.
        /// </summary>
        const float checkingPeriod = 60.0f;
        /// <summary>
        /// Starts at 0, so the first replay can happen once Time.time passes 60 seconds.
        /// </summary>
        float lastCheckTime;
        bool reading;

        //-------------------------------
        private SavingManager() { }

        /// <summary>
        /// Static, and set by every BeforeSave call. A replay waits until at least 15 seconds have
        /// passed since the most recent one.
        /// </summary>
        static float lastSaveTime = 0.0f;

        /// <summary>
        /// The four lists below are static confirmation queues, filled by the static On…Saved
        /// callbacks and emptied by CoUpdate. Because they are static, callers can report
        /// completion without holding the instance.
        /// </summary>
        static List<SocialPlayerInfo> playerInfoList = new List<SocialPlayerInfo>();
        static List<LanvoraTuple<string, string>> ordersList = new List<LanvoraTuple<string, string>>();
        static List<LanvoraTuple<string, ScoreTypes, long>> gameScoreList = new List<LanvoraTuple<string, ScoreTypes, long>>();
        static List<LanvoraTuple<string, string, long>> eventScoreList = new List<LanvoraTuple<string, string, long>>();

        static SavingManager s_instance = null;
        /// <summary>
        /// Creates a new GameObject with this component on first access. Only instances made here
        /// are recorded in s_instance.
        /// </summary>
        public static SavingManager Instance {
            get {
                if (s_instance == null) {
                    Logger.LogInfo("SavingManager Instance == null ... creating GO");
                    GameObject go = new GameObject("0_SavingManager");
                    s_instance = (SavingManager)go.AddComponent<SavingManager>();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// Waits one frame before starting the endless update loop.
        /// </summary>
        IEnumerator Start() {
            yield return null;
            StartCoroutine(CoStart());
        }

        IEnumerator CoStart() {
            // Each CoUpdate pass begins by yielding null, so this loop handles the queues and the
            // timer at most once per frame.
            while (true) {
                yield return StartCoroutine(CoUpdate());
            }
        }

        IEnumerator CoUpdate() {
            yield return null;

            if (playerInfoList.Count > 0) {
                // Iterates over a copy, because removing from playerInfoList inside a foreach over
                // it would throw. Each iteration removes one entry with that ID. For example, two
                // queued confirmations for player "a" are both in the copy, so two iterations
                // remove both. The second journal cleanup finds nothing left to remove.
                List<SocialPlayerInfo> list = playerInfoList.ToList();
                foreach (SocialPlayerInfo pl in list) {
                    AfterPlayerInfoSaved(pl);

                    var pl_del = playerInfoList.FirstOrDefault(player => player.ID == pl.ID);
                    if (pl_del != null) {
                        playerInfoList.Remove(pl_del);
                    }
                }
            }

            // Order confirmations are handled only when the profile queue is empty after the drain
            // above. Otherwise they wait for a later frame.
            if (ordersList.Count > 0 && playerInfoList.Count == 0) {
                List<LanvoraTuple<string, string>> list = ordersList.ToList();
                foreach (LanvoraTuple<string, string> pr in list) {
                    AfterOrderSaved(pr.Item1, pr.Item2);

                    // RemoveAll drops every identical (planeType, player_id) pair at once. A later
                    // iteration over a duplicate in the copy just rewrites the journal with
                    // nothing removed.
                    ordersList.RemoveAll(pr2 => pr2.Item1 == pr.Item1 && pr2.Item2 == pr.Item2);
                }
            }

            if (gameScoreList.Count > 0) {
                List<LanvoraTuple<string, ScoreTypes, long>> list = gameScoreList.ToList();
                foreach (LanvoraTuple<string, ScoreTypes, long> trip in list) {
                    AfterPlayerScoreSaved(trip.Item1, trip.Item2, trip.Item3);

                    gameScoreList.RemoveAll(trip2 => trip2.Item1 == trip.Item1 && trip2.Item2 == trip.Item2 && trip2.Item3 == trip.Item3);
                }
            }

            if (eventScoreList.Count > 0) {
                List<LanvoraTuple<string, string, long>> list = eventScoreList.ToList();
                foreach (LanvoraTuple<string, string, long> trip in list) {
                    AfterPlayerEventScoreSaved(trip.Item1, trip.Item2, trip.Item3);

                    eventScoreList.RemoveAll(trip2 => trip2.Item1 == trip.Item1 && trip2.Item2 == trip.Item2 && trip2.Item3 == trip.Item3);
                }
            }


            // lastCheckTime changes only when a replay actually runs. If a save happened recently,
            // the check repeats every frame until 15 seconds have passed. Example: at Time.time
            // 130 with lastCheckTime 60 and lastSaveTime 120, the gap is 10 seconds, so nothing
            // runs. The replay fires on the first frame after 135.
            if (Time.time - lastCheckTime > checkingPeriod) {
                if (Time.time - lastSaveTime > 15.0f) {
                    lastCheckTime = Time.time;
                    SaveAllUnsavedItems();
                    lastCheckTime = Time.time;
                }
            }
        }

        //First player profile
        //If player profile was not saved for some reason, we need to find it in DataBase
        public void BeforeSavePlayerInfo(SocialPlayerInfo playerInfo) {
            // Must be called before the server write. If the write is never confirmed, the entry
            // stays in the journal and SaveAllUnsavedItems sends it again. Calling twice for the
            // same player adds two entries.
            lastSaveTime = Time.time;

            string unsavedItems = ObscuredPrefs.GetString("UnsavedItems");
            List<object> list = LanvoraJSON.jsonDecode(unsavedItems) as List<object>;
            if (list == null) list = new List<object>();
            // Cleanup later finds this entry by the "player_id" key inside the encoded object.
            // Replay rebuilds a SocialPlayerInfo from the same object.
            DBObject dbObj = new DBObject(playerInfo);

            Dictionary<string, object> unsavedDict = new Dictionary<string, object>();
            unsavedDict["type"] = "PlayerInfo";
            unsavedDict["dbObject"] = LanvoraJSON.jsonEncode(dbObj);
            list.Add(unsavedDict);

            ObscuredPrefs.SetString("UnsavedItems", LanvoraJSON.jsonEncode(list));
        }

        /// <summary>
        /// Only queues the player. The journal is edited on the next CoUpdate pass, not here.
        /// </summary>
        public static void OnPlayerInfoSaved(SocialPlayerInfo playerInfoToDelete) {
            playerInfoList.Add(playerInfoToDelete);
        }

        void AfterPlayerInfoSaved(SocialPlayerInfo playerInfoToDelete) {
            string unsavedItems = ObscuredPrefs.GetString("UnsavedItems");
            List<object> list = LanvoraJSON.jsonDecode(unsavedItems) as List<object>;
            // With no decodable journal there is nothing to remove, and the stored string is left
            // as it is.
            if (list == null) return;

            list.RemoveAll((object obj) => {
                Dictionary<string, object> dict = obj as Dictionary<string, object>;
                if (dict != null) {
                    string type = dict["type"].ToString();
                    if (type != "PlayerInfo") return false;

                    string dbObject = dict["dbObject"].ToString();
                    Dictionary<string, object> plDict = LanvoraJSON.jsonDecode(dbObject) as Dictionary<string, object>;
                    // Matches on player ID alone, so every pending profile entry for that player
                    // is removed at once.
                    if (plDict["player_id"].ToString() == playerInfoToDelete.ID) return true;
                    return false;
                }
                return false;
            });
            Logger.LogInfo("UnsavedItems.Count " + list.Count);
            ObscuredPrefs.SetString("UnsavedItems", LanvoraJSON.jsonEncode(list));
        }

        //Then orders
        //If order was not saved for some reason, we need to find it in DataBase
        public void BeforeSaveOrder(string plane_type, SocialPlayerInfo playerInfo) {
            lastSaveTime = Time.time;

            string unsavedItems = ObscuredPrefs.GetString("UnsavedItems");
            List<object> list = LanvoraJSON.jsonDecode(unsavedItems) as List<object>;
            if (list == null) list = new List<object>();
            // An order entry is the player's object plus a "planeType" field. AfterOrderSaved
            // matches on player_id and planeType together, and replay rebuilds the player from the
            // same object.
            DBObject dbObj = new DBObject(playerInfo);
            dbObj["planeType"] = plane_type;

            Dictionary<string, object> unsavedDict = new Dictionary<string, object>();
            unsavedDict["type"] = "Order";
            unsavedDict["dbObject"] = LanvoraJSON.jsonEncode(dbObj);
            list.Add(unsavedDict);

            ObscuredPrefs.SetString("UnsavedItems", LanvoraJSON.jsonEncode(list));
        }

        /// <summary>
        /// Queues the pair for CoUpdate, which handles it only once no profile confirmations are
        /// pending.
        /// </summary>
        public static void OnOrderSaved(string plane_type, string player_id) {
            ordersList.Add(new LanvoraTuple<string, string>(plane_type, player_id));
        }

        void AfterOrderSaved(string plane_type, string player_id) {
            string unsavedItems = ObscuredPrefs.GetString("UnsavedItems");
            List<object> list = LanvoraJSON.jsonDecode(unsavedItems) as List<object>;
            if (list == null) return;

            list.RemoveAll((object obj) => {
                Dictionary<string, object> dict = obj as Dictionary<string, object>;
                if (dict != null) {
                    string type = dict["type"].ToString();
                    if (type != "Order") return false;

                    string dbObject = dict["dbObject"].ToString();
                    Dictionary<string, object> plDict = LanvoraJSON.jsonDecode(dbObject) as Dictionary<string, object>;
                    // Both fields must match. Orders for other plane types by the same player stay
                    // pending.
                    if (plDict["player_id"].ToString() == player_id && plDict["planeType"].ToString() == plane_type) return true;
                    return false;
                }
                return false;
            });
            Logger.LogInfo("UnsavedItems.Count " + list.Count);
            ObscuredPrefs.SetString("UnsavedItems", LanvoraJSON.jsonEncode(list));
        }

        
        public void BeforeSavePlayerScore(string player_id, ScoreTypes score_type, long score_value) {
            lastSaveTime = Time.time;

            string unsavedItems = ObscuredPrefs.GetString("UnsavedItems");
            List<object> list = LanvoraJSON.jsonDecode(unsavedItems) as List<object>;
            if (list == null) list = new List<object>();
            // Score entries store only the three fields. score_type is stored as the enum name, so
            // replay can turn it back with Enum.Parse.
            DBObject dbObj = new DBObject();
            dbObj["player_id"] = player_id;
            dbObj["score_type"] = score_type.ToString();
            dbObj["score_value"] = score_value;

            Dictionary<string, object> unsavedDict = new Dictionary<string, object>();
            unsavedDict["type"] = "GameScore";
            unsavedDict["dbObject"] = LanvoraJSON.jsonEncode(dbObj);
            list.Add(unsavedDict);

            ObscuredPrefs.SetString("UnsavedItems", LanvoraJSON.jsonEncode(list));
        }

        /// <summary>
        /// Queues the triple. CoUpdate later removes the journal entries with exactly these three
        /// values.
        /// </summary>
        public static void OnPlayerScoreSaved(string player_id, ScoreTypes score_type, long score_value) {
            gameScoreList.Add(new LanvoraTuple<string, ScoreTypes, long>(player_id, score_type, score_value));
        }

        void AfterPlayerScoreSaved(string player_id, ScoreTypes score_type, long score_value) {
            string unsavedItems = ObscuredPrefs.GetString("UnsavedItems");
            List<object> list = LanvoraJSON.jsonDecode(unsavedItems) as List<object>;
            if (list == null) return;

            list.RemoveAll((object obj) => {
                Dictionary<string, object> dict = obj as Dictionary<string, object>;
                if (dict != null) {
                    string type = dict["type"].ToString();
                    if (type != "GameScore") return false;

                    string dbObject = dict["dbObject"].ToString();
                    Dictionary<string, object> plDict = LanvoraJSON.jsonDecode(dbObject) as Dictionary<string, object>;
                    // All three fields are compared as strings. A decoded number therefore matches
                    // whenever it prints the same digits as the long. Example: a stored 1500 and a
                    // long 1500 both give "1500". A different value for the same player and type
                    // does not match.
                    if (plDict["player_id"].ToString() == player_id 
                        && plDict["score_type"].ToString() == score_type.ToString()
                        && plDict["score_value"].ToString() == score_value.ToString()) return true;
                    return false;
                }
                return false;
            });
            Logger.LogInfo("UnsavedItems.Count " + list.Count);
            ObscuredPrefs.SetString("UnsavedItems", LanvoraJSON.jsonEncode(list));
        }

        //Then events
        //If event score was not saved for some reason, we need to find it in DataBase
        public void BeforeSavePlayerEventScore(string player_id, string event_id, long score_value) {
            lastSaveTime = Time.time;

            string unsavedItems = ObscuredPrefs.GetString("UnsavedItems");
            List<object> list = LanvoraJSON.jsonDecode(unsavedItems) as List<object>;
            if (list == null) list = new List<object>();
            DBObject dbObj = new DBObject();
            dbObj["player_id"] = player_id;
            dbObj["event_id"] = event_id;
            dbObj["score_value"] = score_value;

            Dictionary<string, object> unsavedDict = new Dictionary<string, object>();
            // Event scores use their own tag so they are never confused with game score entries,
            // which have no event_id.
            unsavedDict["type"] = "GameScoreE";
            unsavedDict["dbObject"] = LanvoraJSON.jsonEncode(dbObj);
            list.Add(unsavedDict);

            ObscuredPrefs.SetString("UnsavedItems", LanvoraJSON.jsonEncode(list));
        }

        /// <summary>
        /// Queues the triple for removal from the journal on the next CoUpdate pass.
        /// </summary>
        public static void OnPlayerEventScoreSaved(string player_id, string event_id, long score_value) {
            eventScoreList.Add(new LanvoraTuple<string, string, long>(player_id, event_id, score_value));
        }

        public void AfterPlayerEventScoreSaved(string player_id, string event_id, long score_value) {
            string unsavedItems = ObscuredPrefs.GetString("UnsavedItems");
            List<object> list = LanvoraJSON.jsonDecode(unsavedItems) as List<object>;
            if (list == null) return;

            list.RemoveAll((object obj) => {
                Dictionary<string, object> dict = obj as Dictionary<string, object>;
                if (dict != null) {
                    string type = dict["type"].ToString();
                    if (type != "GameScoreE") return false;

                    string dbObject = dict["dbObject"].ToString();
                    Dictionary<string, object> plDict = LanvoraJSON.jsonDecode(dbObject) as Dictionary<string, object>;
                    // As with game scores, the player, the event and the score value must all
                    // match in string form before an entry is dropped.
                    if (plDict["player_id"].ToString() == player_id 
                        && plDict["event_id"].ToString() == event_id
                        && plDict["score_value"].ToString() == score_value.ToString()) return true;
                    return false;
                }
                return false;
            });
            Logger.LogInfo("UnsavedItems.Count " + list.Count);
            ObscuredPrefs.SetString("UnsavedItems", LanvoraJSON.jsonEncode(list));
        }

        //Here we read from ObscuredPrefs and save to Server all unsaved items 
        void SaveAllUnsavedItems() {
            // Sends the journal without changing it. Entries leave it only after their
            // confirmation goes through the queues and CoUpdate. An entry whose reply never
            // succeeds is therefore sent again on every later replay.
            string unsavedItems = ObscuredPrefs.GetString("UnsavedItems");
            List<object> list = LanvoraJSON.jsonDecode(unsavedItems) as List<object>;

            if (list != null) {
                //Find out if we have an unsaved user profile
                bool unsavedPlInfo = false;
                // The first pass only detects whether any profile entry is pending. The result
                // decides whether orders are sent in the second pass.
                foreach (var obj in list) {
                    Dictionary<string, object> dict = obj as Dictionary<string, object>;
                    if (dict != null) {
                        string type = dict["type"].ToString();
                        if (type == "PlayerInfo") {
                            unsavedPlInfo = true;
                            break;
                        }
                    }
                }

                // Entries are dispatched in journal order. Each asynchronous success callback
                // queues a confirmation instead of editing the journal while it is being iterated.
                foreach (var obj in list) {
                    Dictionary<string, object> dict = obj as Dictionary<string, object>;
                    if (dict != null) {
                        string type = dict["type"].ToString();
                        string stringDBObject = dict["dbObject"].ToString();
                        DBObject dbObjQuery = new DBObject(LanvoraJSON.jsonDecode(stringDBObject) as Dictionary<string, object>);
                        switch (type) {
                            case "PlayerInfo":
                                SocialPlayerInfo playerInfo = new SocialPlayerInfo(dbObjQuery);
                                // On success the profile goes into playerInfoList. On failure
                                // nothing happens, and the entry stays for the next replay.
                                ParseDBAdapter.SavePlayerInfo(playerInfo, (res) => {
                                    if (res) {
                                        OnPlayerInfoSaved(playerInfo);
                                    }
                                });
                                break;
                            case "Order":
                                // While any profile is still unsaved, no order is sent this round.
                                // Orders are retried on a later replay, after the profile has been
                                // confirmed and removed.
                                if (unsavedPlInfo) {
                                    break;
                                }
                                string planeType = dbObjQuery["planeType"].ToString();
                                SocialPlayerInfo pl = new SocialPlayerInfo(dbObjQuery);
                                EventManager.Instance.SaveOrder(planeType, pl, (res) => {
                                    // wrongInput is treated like ok. An order the server rejects
                                    // as wrong input is removed from the journal rather than sent
                                    // again every cycle.
                                    if (res == EventManager.SaveEventDataResponse.wrongInput || res == EventManager.SaveEventDataResponse.ok) {
                                        OnOrderSaved(planeType, pl.ID);
                                    }
                                });
                                break;
                            case "GameScore":
                                string player_id = dbObjQuery["player_id"].ToString();
                                // Turns the stored enum name and the stored number back into the
                                // typed values that the score save expects.
                                ScoreTypes scoreType = (ScoreTypes)System.Enum.Parse(typeof(ScoreTypes), dbObjQuery["score_type"].ToString());
                                long score_value = System.Convert.ToInt64(dbObjQuery["score_value"].ToString());
                                ParseDBAdapter.SavePlayerScore(player_id, scoreType, score_value, (res) => {
                                    if (res) {
                                        OnPlayerScoreSaved(player_id, scoreType, score_value);
                                    }
                                });
                                break;
                            case "GameScoreE":
                                string player_id_E = dbObjQuery["player_id"].ToString();
                                string event_id_E = dbObjQuery["event_id"].ToString();
                                // score_value goes through its string form, so it converts
                                // whatever numeric type the JSON decoder produced.
                                long score_value_E = System.Convert.ToInt64(dbObjQuery["score_value"].ToString());
                                EventManager.Instance.SavePlayerScore(player_id_E, event_id_E, score_value_E, (res) => {
                                    if (res) {
                                        OnPlayerEventScoreSaved(player_id_E, event_id_E, score_value_E);
                                    }
                                });
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops every pending entry, so nothing is replayed afterwards. Confirmations already
        /// queued in memory stay and are processed against an empty journal.
        /// </summary>
        public static void ClearAll() {
            ObscuredPrefs.DeleteKey("UnsavedItems");
        }
    }
}
