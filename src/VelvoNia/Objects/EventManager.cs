/*
 * Keeps the client's view of timed events in step with a Parse backend: which events are open,
 * which ones the player takes part in, the leaderboard for one chosen event, and the player's
 * score per event. One lazily created component waits in Start until InternetTime and
 * ConnectionChecker are ready. After that, Update polls. While online it fetches the requested
 * leaderboard and the event list one after the other through the shared loading flag; while
 * offline it clears the prepared flags so both are fetched again on reconnect. Scores queued
 * through the two-argument SavePlayerScore sit in fields until the CoUpdate loop writes them.
 * Results reach callers through callbacks or through the prepared flags and their lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Parse;
using VelvoNia.Helpers;
using VelvoNia.Wrappers;

namespace VelvoNia.Objects
{
    /// <summary>
    /// Single scene component; other code reaches it through Instance and reads results from the
    /// lists once the matching prepared flag turns true.
    /// </summary>
    public class EventManager : MonoBehaviour 
    {
        /// <summary>
        /// Event whose leaderboard Update should fetch, set by LoadEventLeaderboard; while it is
        /// empty no leaderboard fetch starts.
        /// </summary>
        string prepared_event_id = string.Empty;
        /// <summary>
        /// Score and event id queued by SavePlayerScore(event_id, score_value); a newer call
        /// overwrites them, so only the last queued score gets written.
        /// </summary>
        int waiting_event_score = -1;
        string waiting_event_id = string.Empty;

        /// <summary>
        /// Used as the query limit for ended events in GetPlayerEvents, so at most two past events
        /// the player joined are listed.
        /// </summary>
        const int playerLastFinishedEventsCount = 2; 
        /// <summary>
        /// Size of the leading block in GetLeaderboard; both of its branches fetch at least this
        /// many top rows.
        /// </summary>
        const int top_score_count = 25;

        bool eventLeaderboardPrepared;
        bool eventsPrepared;
        /// <summary>
        /// Set while a fetch started by Update is running; Update starts neither fetch while it is
        /// true, and it checks the leaderboard first, so when both are due the leaderboard goes
        /// first.
        /// </summary>
        bool loading;
        bool initialized;
        /// <summary>
        /// Set by the queuing SavePlayerScore and cleared by CoUpdate before it starts the write;
        /// scoreSaved becomes true only after a successful write, and a failed write is not queued
        /// again.
        /// </summary>
        bool waitingToSaveScore;
        bool scoreSaved;

        /// <summary>
        /// Both lists are null from the matching Load call until the matching prepared flag turns
        /// true; AssignPlayerToEvent edits entries of eventsToShow in place.
        /// </summary>
        List<LeaderBoardPlayerInfo> leaderboard;
        List<EventDBO> eventsToShow;

        EventManager ()
        {
        }

        static EventManager s_instance = null;
        /// <summary>
        /// Returns the existing component or, on first access or after OnDestroy cleared it,
        /// creates a GameObject named "0_EventManager" and adds this component to it by type name.
        /// </summary>
        public static EventManager Instance
        {
            get
            {
                if(s_instance == null)
                {
                    Logger.LogInfo("EventManager Instance == null ... creating GO");
                    var go = new GameObject("0_" + "EventManager");
                    s_instance = (EventManager)go.AddComponent("EventManager");
                }
                return s_instance;
            }
        }

        void OnDestroy()
        {
            Logger.LogInfo("EventManager OnDestroy");
            // Clearing the reference makes the next Instance access build a fresh object instead
            // of returning the destroyed one.
            s_instance = null;
        }

        /// <summary>
        /// True once Update has stored the list for the event last passed to LoadEventLeaderboard;
        /// reset by that call and while offline.
        /// </summary>
        public bool LeaderboardPrepared
        {
            get
            {
                return eventLeaderboardPrepared;
            }
        }

        /// <summary>
        /// True once Update has stored the GetPlayerEvents result; reset by LoadEvents and while
        /// offline.
        /// </summary>
        public bool EventsPrepared
        {
            get
            {
                return eventsPrepared;
            }
        }

        public List<LeaderBoardPlayerInfo> Leaderboard
        {
            get
            {
                return leaderboard;
            }
        }

        public List<EventDBO> EventsToShow
        {
            get
            {
                return eventsToShow;
            }
        }

        public bool ScoreSaved
        {
            get
            {
                return scoreSaved;
            }
        }

        /// <summary>
        /// Only resets state: the next Update that sees a connection and prepared player data
        /// starts GetLeaderboard for event_id. Callers poll LeaderboardPrepared and then read
        /// Leaderboard.
        /// </summary>
        public void LoadEventLeaderboard(string event_id)
        {
            Logger.LogInfo("LoadEventLeaderboard called");
            prepared_event_id = event_id;
            eventLeaderboardPrepared = false;
            // Clearing loading lets Update start the new fetch on its next run even if an earlier
            // fetch was still marked as running.
            loading = false;
            leaderboard = null;
        }

        /// <summary>
        /// Asks Update to fetch the list again through GetPlayerEvents; callers poll EventsPrepared
        /// and then read EventsToShow.
        /// </summary>
        public void LoadEvents()
        {
            loading = false;
            eventsPrepared = false;
            eventsToShow = null;
        }

        /// <summary>
        /// Unity runs this as a coroutine. It yields a frame at a time until InternetTime and
        /// ConnectionChecker both exist and have finished their first check, since Update and
        /// CoUpdate read ConnectionChecker.Instance.Connected.
        /// </summary>
        IEnumerator Start ()
        {
            while(InternetTime.Instance == null || 
                  !InternetTime.Instance.Initialized || 
                  ConnectionChecker.Instance == null || 
                  !ConnectionChecker.Instance.FirstTimeChecked)
            {
                yield return null;
            }
            // Update returns early until this is set, so nothing is fetched before the wait above
            // ends.
            initialized = true;
            StartCoroutine(CoStart());
        }

        /// <summary>
        /// Runs CoUpdate again each time the previous run has finished, for as long as the
        /// component lives, so two runs never overlap.
        /// </summary>
        IEnumerator CoStart()
        {
            while(true)
            {
                yield return StartCoroutine(CoUpdate());
            }
        }

        /// <summary>
        /// Writes a queued score once online. Both flags are cleared before the wait for player
        /// data, so a score queued during that wait sets waitingToSaveScore again and a later run
        /// picks it up.
        /// </summary>
        IEnumerator CoUpdate()
        {
            if (waitingToSaveScore && ConnectionChecker.Instance.Connected)
            {
                scoreSaved = false;
                waitingToSaveScore = false;
                // The row is saved under SocialEx's player ID, so this waits frame by frame until
                // that player data is loaded.
                while (SocialEx.Instance == null || !SocialEx.Instance.PlayerDataPrepared)
                {
                    yield return null;
                }
                // The queued int widens to long for the database overload. The success lambda
                // reads waiting_event_id and waiting_event_score when it runs, so if another score
                // was queued in the meantime, SavingManager receives the newer values.
                SavePlayerScore(SocialEx.Instance.Player.ID, waiting_event_id, waiting_event_score
                                ,res => { 
                                    // On failure ScoreSaved stays false and nothing is re-queued.
                                    if (!res) return;
                                    SavingManager.OnPlayerEventScoreSaved(SocialEx.Instance.Player.ID, waiting_event_id, waiting_event_score);
                                    scoreSaved = true; 
                                });
            }
        }

        public bool Initialized
        {
            get
            {
                return initialized;
            }
        }

        /// <summary>
        /// Runs each frame after initialization. Online, it first starts the leaderboard fetch if
        /// one was requested and then the event list fetch, each guarded by its prepared flag and
        /// by loading. Offline, it clears the flags so both lists are fetched again once the
        /// connection returns.
        /// </summary>
        void Update ()
        {
            if (!initialized)
            {
                return;
            }

            if (ConnectionChecker.Instance.Connected)
            {
                if(SocialEx.Instance == null)
                {
                    Logger.LogInfo("EventManager.Update() ... SocialEx.Instance == null before SocialEx.Instance.PlayerDataPrepared 1");
                    return;
                }
                // An empty prepared_event_id means LoadEventLeaderboard has not been called yet,
                // so only the event list is fetched automatically.
                if(!eventLeaderboardPrepared && !loading && prepared_event_id != string.Empty && SocialEx.Instance.PlayerDataPrepared)
                {
                    loading = true;
                    string player_id = SocialEx.Instance.Player.ID;
                    // GetLeaderboard is a coroutine and has to run through StartCoroutine; its
                    // callback stores the list, marks it prepared and frees loading.
                    StartCoroutine(GetLeaderboard(player_id, prepared_event_id, leaderboardList =>
                                                  { 
                        leaderboard = leaderboardList;
                        eventLeaderboardPrepared = true;
                        loading = false;
                    })); 
                }

                if(SocialEx.Instance == null)
                {
                    Logger.LogInfo("EventManager.Update() ... SocialEx.Instance == null before SocialEx.Instance.PlayerDataPrepared 2");
                    return;
                }
                // The event list fetch runs once after startup and again after LoadEvents or a
                // reconnect. While a leaderboard fetch holds loading, it waits for a later frame.
                if(!eventsPrepared && !loading && SocialEx.Instance.PlayerDataPrepared)
                {
                    loading = true;
                    string player_id = SocialEx.Instance.Player.ID;
                    GetPlayerEvents(player_id, eventList =>
                    { 
                        eventsToShow = eventList;
                        eventsPrepared = true;
                        loading = false;
                    }); 
                }
            }
            else
            {
                // The stored lists are kept, but the cleared flags make Update reload both once
                // the connection is back.
                eventLeaderboardPrepared = false;
                eventsPrepared = false;
                loading = false;
            }
        }

       #region Events

        /// <summary>
        /// Gets the player events to show in the menu showing events to subscribe to, unsubscribe from and watch leaderboard in.
        /// </summary>
        /// <param name="player_id">Player identifier.</param>
        /// <param name="callback">Callback.</param>
        public void GetPlayerEvents(string player_id, Action<List<EventDBO>> callback)
        {
            // Builds the events menu list with three chained queries: every active event whose
            // date window contains today, the active events the player has a GameScore row for,
            // and up to two ended events the player has a row for, newest validTo first. An active
            // event gets Participate set when it also appears in the player's list; ended events
            // always get Participate true and follow the active ones. Offline, the callback gets
            // an empty list at once.
            Logger.LogInfo("GetPlayerEvents start");
            if (ConnectionChecker.Instance.Connected)
            {
                // Dates are compared as "yyyy.MM.dd" strings, which sort in date order because
                // every part is zero-padded and the year comes first. validTo must be after today
                // and validFrom on or before it, so an event whose validTo equals today counts as
                // ended, not active.
                List<EventDBO> activeEvents = new List<EventDBO>();
                // get active events
                ParseQuery<ParseObject> query = ParseObject.GetQuery("Event_14_09_03")
                    .WhereGreaterThan("validTo", DateTime.Now.ToString("yyyy.MM.dd"))
                    .WhereLessThanOrEqualTo("validFrom", DateTime.Now.ToString("yyyy.MM.dd"));

                query = query.WhereEqualTo("active", true);

                ParseDBAdapter.GetAllDBObjects(query, activeEventsList =>
                {
                    foreach (var activeEvent in activeEventsList)
                    {
                        EventDBO eventDBO = new EventDBO(activeEvent);
                        activeEvents.Add(eventDBO);
                    }

                    List<EventDBO> playerActiveEvents = new List<EventDBO>();
                    // Subquery over the player's GameScore rows; WhereMatchesKeyInQuery keeps only
                    // events whose event_id appears in one of them, which is how participation is
                    // recorded (see AssignPlayerToEvent).
                    query = ParseObject.GetQuery("GameScore")
                        .WhereEqualTo("player_id", player_id);
                    query = ParseObject.GetQuery("Event_14_09_03")
                        .WhereMatchesKeyInQuery("event_id", "event_id", query)
                        .WhereGreaterThan("validTo", DateTime.Now.ToString("yyyy.MM.dd"))
                        .WhereLessThanOrEqualTo("validFrom", DateTime.Now.ToString("yyyy.MM.dd"));

                    query = query.WhereEqualTo("active", true);

                    ParseDBAdapter.GetAllDBObjects(query, playerActiveEventsList =>
                    {
                        foreach (var playerActiveEvent in playerActiveEventsList)
                        {
                            EventDBO eventDBO = new EventDBO(playerActiveEvent);
                            playerActiveEvents.Add(eventDBO);
                        }

                        List<EventDBO> playerNewestNonActiveEvent = new List<EventDBO>();
                        query = ParseObject.GetQuery("GameScore")
                            .WhereEqualTo("player_id", player_id);
                        // Same participation match, but for events with validTo on or before
                        // today; Limit together with OrderByDescending keeps the most recently
                        // ended ones.
                        query = ParseObject.GetQuery("Event_14_09_03")
                            .WhereMatchesKeyInQuery("event_id", "event_id", query)
                            .WhereLessThanOrEqualTo("validTo", DateTime.Now.ToString("yyyy.MM.dd"))
                            .Limit(playerLastFinishedEventsCount).OrderByDescending("validTo");

                        query = query.WhereEqualTo("active", true);

                        ParseDBAdapter.GetAllDBObjects(query, playerNewestNonActiveEventList =>
                        {
                            foreach (var playerNonActiveEvent in playerNewestNonActiveEventList)
                            {
                                EventDBO eventDBO = new EventDBO(playerNonActiveEvent);
                                playerNewestNonActiveEvent.Add(eventDBO);
                            }

                            List<EventDBO> allPlayerEvents = new List<EventDBO>();
                            foreach (var activeEvent in activeEvents)
                            {
                                // Matching is by ID, so an active event the player has no row for
                                // is listed with Participate false.
                                activeEvent.Participate = playerActiveEvents.FirstOrDefault(ev => ev.ID == activeEvent.ID) != null;
                                allPlayerEvents.Add(activeEvent);
                            }
                            foreach (var playerLastEvent in playerNewestNonActiveEvent)
                            {
                                playerLastEvent.Participate = true;
                                allPlayerEvents.Add(playerLastEvent);
                            }
                            callback(allPlayerEvents);
                        });

                    });
                });
                
            }
            else
            {
                callback(new List<EventDBO>());
            }
        }

        /// <summary>
        /// Gets the player position in leaderboard for event.
        /// </summary>
        /// <param name="player_id">Player identifier.</param>
        /// <param name="event_id">Event identifier.</param>
        /// <param name="callback">Callback.</param>
        public void GetPlayerPosition(string player_id, string event_id, Action<int> callback)
        {
            // Rank of the player's stored score in event_id: one more than the number of strictly
            // higher scores, so ties share a rank. With scores 50, 40, 40 and 30, both 40s get 2
            // and the 30 gets 4. A player with no row, or a row without score_value, gets 0.
            ParseQuery<ParseObject> query = ParseObject.GetQuery("GameScore")
                .WhereEqualTo("player_id", player_id)
                .WhereEqualTo("event_id", event_id);

            ParseDBAdapter.GetDBObject(query, result =>
            {
                if(result != null && result.ContainsKey("score_value"))
                {
                    int score = int.Parse(result["score_value"].ToString());
                    ParseQuery<ParseObject> query2 = ParseObject.GetQuery("GameScore")
                        .WhereEqualTo("event_id", event_id)
                        .WhereGreaterThan("score_value", score);

                    ParseDBAdapter.GetDBObjectsCount(query2, count =>
                    {
                        callback(count + 1);
                    });
                }
                else
                {
                    callback(0);
                }
            });
        }

        #endregion

        #region Leaderboards

        /// <summary>
        /// Gets the score position.
        /// </summary>
        /// <param name="score_value">Score value.</param>
        /// <param name="event_id">Event identifier.</param>
        /// <param name="callback">Callback.</param>
        public void GetScorePosition(int score_value, string event_id, Action<int> callback)
        {
            // Same ranking as GetPlayerPosition, but for any given score, stored or not. With
            // stored scores 50 and 40, a score_value of 45 yields 2 and a score_value of 40 also
            // yields 2, since only strictly higher scores count.
            ParseQuery<ParseObject> query = ParseObject.GetQuery("GameScore")
                        .WhereEqualTo("event_id", event_id)
                        .WhereGreaterThan("score_value", score_value);

            ParseDBAdapter.GetDBObjectsCount(query, count =>
            {
                callback(count + 1);
            });
        }

        /// <summary>
        /// Gets the leaderboard.
        /// </summary>
        /// <returns>The leaderboard.</returns>
        /// <param name="player_id">Player identifier.</param>
        /// <param name="event_id">Event identifier.</param>
        /// <param name="callback">Callback.</param>
        public IEnumerator GetLeaderboard(string player_id, string event_id, Action<List<LeaderBoardPlayerInfo>> callback)
        {
            // Coroutine that builds a leaderboard of the top 25 rows plus a window of three rows
            // before and six after the player. It resolves each row to a player name and hands the
            // list, sorted by position, to callback. Each step starts callback-based queries and
            // then yields frame by frame on canContinue or a countdown until they answer. Unlike
            // GetPlayerPosition, positions here are sequential, so tied scores get distinct
            // positions.
            int top_count = top_score_count;
            int before_player_count = 3; 
            int after_player_count = 6;

            Logger.LogInfo("GetLeaderboard start");

            //first get how many players have higher score
            bool canContinue = false;
            // Number of scores strictly above the player's. It stays 0 when the player has no row,
            // which sends the code into the first branch below with just the top block.
            int higherScoresCount = 0;
            ParseQuery<ParseObject> query = ParseObject.GetQuery("GameScore")
                .WhereEqualTo("player_id", player_id)
                .WhereEqualTo("event_id", event_id);
            ParseDBAdapter.GetDBObject(query, result =>
            {
                if(result != null && result.ContainsKey("score_value"))
                {
                    int score = int.Parse(result["score_value"].ToString());
                    ParseQuery<ParseObject> query2 = ParseObject.GetQuery("GameScore")
                        .WhereEqualTo("event_id", event_id)
                        .WhereGreaterThan("score_value", score);

                    ParseDBAdapter.GetDBObjectsCount(query2, count =>
                    {
                        higherScoresCount = count;
                                                        
                        canContinue = true;
                    });
                }
                else
                {
                    canContinue = true;
                }
            });
            while (!canContinue)
            {
                yield return null;
            }

            // Reset so the later wait blocks until the chosen branch has finished.
            canContinue = false;

            List<DBObject> topScores = new List<DBObject>();
            List<DBObject> aroundPlayerScores = new List<DBObject>();

            //if player is in the top score through 3 players behind
            if (higherScoresCount <= top_count + before_player_count)
            {
                // The player is close enough to the top for a single query to cover both blocks.
                // limit is the larger of 25 and higherScoresCount + 7, which reaches six rows past
                // the player: with 20 higher scores limit is 27, with 10 it stays 25, and at the
                // bound of 28 it is 35.
                int limit = 0;
                if (higherScoresCount + after_player_count + 1 < top_count)
                {
                    limit = top_count;
                }
                else
                {
                    limit = higherScoresCount + after_player_count + 1;
                }
                query = ParseObject.GetQuery("GameScore")
                    .WhereEqualTo("event_id", event_id)
                    .Limit(limit)
                    .OrderByDescending("score_value");

                ParseDBAdapter.GetAllDBObjects(query, result =>
                {
                    if(result != null && result.Count > 0)
                    {
                        // The filters split the rows into strictly higher scores, other players
                        // with an equal score, and lower scores, each sorted by score. The
                        // player's own row goes between the first two groups, so it leads every
                        // score equal to it.
                        DBObject playerSore = result.FirstOrDefault((score) => 
                                                                   { 
                            return (score.ContainsKey("player_id") && score["player_id"].ToString() == player_id); 
                        });
                        if(playerSore != null)
                        {
                            int score_value = int.Parse(playerSore["score_value"].ToString());

                            var sorted1 = result.Where(score => int.Parse(score["score_value"].ToString()) > score_value)
                                .OrderByDescending(score => int.Parse(score["score_value"].ToString()));
                            var sorted2 = result.Where(score => { 
                                return (score["player_id"].ToString() != player_id && 
                                        int.Parse(score["score_value"].ToString()) == score_value);
                            }).OrderByDescending(score => int.Parse(score["score_value"].ToString()));
                            var sorted3 = result.Where(score => int.Parse(score["score_value"].ToString()) < score_value)
                                .OrderByDescending(score => int.Parse(score["score_value"].ToString()));

                            topScores = sorted1.ToList();
                            topScores.Add(playerSore);
                            topScores.AddRange(sorted2.ToList());
                            topScores.AddRange(sorted3.ToList());
                        }
                        else
                        {
                            // Without the player's row among the results, for example when the
                            // player has no score, the rows are simply ordered by score.
                            topScores = result.OrderByDescending(score => int.Parse(score["score_value"].ToString())).ToList();
                        }
                    }
                    else
                    {
                        topScores = result;
                    }
                    // Positions are 1-based list indexes written into each row under "position";
                    // after the reordering above, the player gets the first position among equal
                    // scores.
                    int index = 0;
                    foreach (var score in topScores)
                    {
                        score["position"] = (index += 1);
                        Logger.LogInfo(index.ToString());
                    }
                    canContinue = true;
                });
            }
            else
            {
                // Counts down as each of the two queries below calls back, and the coroutine waits
                // until both have. The queries fill separate lists, so it does not matter which
                // answers first.
                int currentQueries = 2;

                // get top score
                query = ParseObject.GetQuery("GameScore")
                    .WhereEqualTo("event_id", event_id)
                    .Limit(top_count)
                    .OrderByDescending("score_value");

                ParseDBAdapter.GetAllDBObjects(query, result =>
                {
                    if(result != null && result.Count > 0)
                    {
                        DBObject playerSore = result.FirstOrDefault((score) => 
                                                                   { 
                            return (score["player_id"].ToString() == player_id); 
                        });
                        
                        if(playerSore != null)
                        {
                            int score_value = int.Parse(playerSore["score_value"].ToString());
                            var sorted1 = result.Where(score => int.Parse(score["score_value"].ToString()) > score_value)
                                .OrderByDescending(score => int.Parse(score["score_value"].ToString()));
                            var sorted2 = result.Where(score => { 
                                return (score["player_id"].ToString() != player_id && 
                                        int.Parse(score["score_value"].ToString()) == score_value);
                            }).OrderByDescending(score => int.Parse(score["score_value"].ToString()));
                            var sorted3 = result.Where(score => int.Parse(score["score_value"].ToString()) < score_value)
                                .OrderByDescending(score => int.Parse(score["score_value"].ToString()));

                            topScores = sorted1.ToList();
                            topScores.Add(playerSore);
                            topScores.AddRange(sorted2.ToList());
                            topScores.AddRange(sorted3.ToList());
                        }
                        else
                        {
                            topScores = result.OrderByDescending(score => int.Parse(score["score_value"].ToString())).ToList();
                        }
                    }
                    else
                    {
                        topScores = result;
                    }
                    int index = 0;
                    foreach (var score in topScores)
                    {
                        score["position"] = (index += 1);
                    }
                    currentQueries --;
                });

                // Window start, three rows above the player's rank. With 40 higher scores, skip is
                // 37 and the ten rows fetched take positions 38 to 47. This branch needs more than
                // 28 higher scores, so skip is at least 26 and the window starts after the top
                // block.
                int skip = higherScoresCount - before_player_count;

                // get player score
                query = ParseObject.GetQuery("GameScore")
                    .WhereEqualTo("event_id", event_id)
                    .Limit(before_player_count + after_player_count + 1)
                    .Skip(skip)
                    .OrderByDescending("score_value");

                ParseDBAdapter.GetAllDBObjects(query, result =>
                {
                    if(result != null && result.Count > 0)
                    {
                        // Same reordering as in the top block, so the player leads the scores
                        // equal to theirs within the window.
                        DBObject playerSore = result.FirstOrDefault((score) => 
                                                                   { 
                            return (score["player_id"].ToString() == player_id); 
                        });

                        if(playerSore != null)
                        {
                            int score_value = int.Parse(playerSore["score_value"].ToString());
                            var sorted1 = result.Where(score => int.Parse(score["score_value"].ToString()) > score_value)
                                .OrderByDescending(score => int.Parse(score["score_value"].ToString()));
                            var sorted2 = result.Where(score => { 
                                return (score["player_id"].ToString() != player_id && 
                                        int.Parse(score["score_value"].ToString()) == score_value);
                            }).OrderByDescending(score => int.Parse(score["score_value"].ToString()));
                            var sorted3 = result.Where(score => int.Parse(score["score_value"].ToString()) < score_value)
                                .OrderByDescending(score => int.Parse(score["score_value"].ToString()));

                            aroundPlayerScores = sorted1.ToList();
                            aroundPlayerScores.Add(playerSore);
                            aroundPlayerScores.AddRange(sorted2.ToList());
                            aroundPlayerScores.AddRange(sorted3.ToList());
                        }
                        else
                        {
                            aroundPlayerScores = result.OrderByDescending(score => int.Parse(score["score_value"].ToString())).ToList();
                        }
                    }
                    else
                    {
                        aroundPlayerScores = result;
                    }
                    // Positions continue from skip so they match the player's overall rank instead
                    // of restarting at 1.
                    int index = skip;
                    foreach (var score in aroundPlayerScores)
                    {
                        score["position"] = (index += 1);
                    }
                    currentQueries --;
                });
                while (currentQueries > 0)
                {
                    yield return null;
                }
                canContinue = true;
            }

            while (!canContinue)
            {
                yield return null;
            }

            canContinue = false;

            // The window rows follow the top block; in the first branch aroundPlayerScores is
            // still empty.
            topScores.AddRange(aroundPlayerScores);

            List<LeaderBoardPlayerInfo> leaderBOARD = new List<LeaderBoardPlayerInfo>();
            int counter=  0;
            if (topScores.Count > 0)
            {
                // Maps each player_id to its row's score (as Int64) and position so each async
                // player lookup can find its numbers. If one player id appears more than once,
                // every lookup of that id uses the later row's values.
                Dictionary<string, DBObject> tempDict = new Dictionary<string, DBObject>();
                foreach (DBObject scoreDBO in topScores)
                {
                    // counter goes up once for each row before its lookup starts and down in each
                    // callback; the coroutine resumes when it gets back to zero.
                    counter ++;
                    DBObject temp = new DBObject();
                    temp["score_value"] = Convert.ToInt64(scoreDBO["score_value"]);
                    temp["position"] = scoreDBO["position"];
                    tempDict[scoreDBO["player_id"].ToString()] = temp;

                    // Each result is matched back through tempDict by dbPlayer.ID, so this relies
                    // on the returned ID equaling the requested player_id. A row whose player info
                    // comes back null is dropped but still counts down.
                    ParseDBAdapter.GetPlayerInfo(scoreDBO["player_id"].ToString(), (dbPlayer) =>
                    {
                        if (dbPlayer != null)
                        {
                            var score = new LeaderBoardPlayerInfo();
                            score.ID = dbPlayer.ID;
                            score.Name = dbPlayer.Name;
                            score.Score = new SocialScore(ScoreTypes.Events, (long)tempDict[dbPlayer.ID]["score_value"]);
                            score.Position = (int)tempDict[dbPlayer.ID]["position"];
                            if(score == null)
                            {
                                Logger.LogInfo("player_id .............................................................................. " + dbPlayer.ID);
                            }
                            else
                            {
                                leaderBOARD.Add(score);
                            }
                        }
                        if(--counter == 0)
                        {
                            canContinue = true;
                        }
                    });
                }
            }
            else
            {
                canContinue = true;
            }
            while (!canContinue)
            {
                yield return null;
            }
            // Lookups can finish in any order, so entries with a negative position are removed and
            // the rest sorted by position. If that throws, the unsorted list is passed; an empty
            // list is passed as it is.
            if(leaderBOARD != null)
                if(leaderBOARD.Count > 0)
        {
            try {
                leaderBOARD.RemoveAll(player => player == null || player.Position < 0);
                callback(leaderBOARD.OrderBy(playerInfo => playerInfo.Position).ToList());
            }
            catch (Exception ex) {
                Logger.LogException(ex);
                callback(leaderBOARD);
            }
        }
        else
        {
            callback(leaderBOARD);
        }
        }

        #endregion

        #region SaveEventData

        /// <summary>
        /// Outcome codes for the save calls: noInternet when offline before any request, dbError
        /// when a save or insert reports failure, wrongInput when the nickname belongs to another
        /// player, and ok otherwise.
        /// </summary>
        public enum SaveEventDataResponse
        {
            noInternet,
            dbError,
            wrongInput,
            ok
        }

        /// <summary>
        /// Records a plane order. It copies the player's contact details into locals, then updates
        /// or creates the stored PlayerInfo with them. Only after that save succeeds does it insert
        /// an Order row with a fresh order_id, marked unsent and not an event reward. Offline, it
        /// answers noInternet without any request.
        /// </summary>
        public void SaveOrder(string plane_type, SocialPlayerInfo player, Action<SaveEventDataResponse> callback)
        {
            string player_id = player.ID;
            string playerName = player.Name;
            string playerFullName = player.FullName;
            string phone = player.Phone;
            string address = player.Address;
            string post = player.Post;

            if(!ConnectionChecker.Instance.Connected)
            {
                callback(SaveEventDataResponse.noInternet);  
                return;
            }

            ParseDBAdapter.GetPlayerInfo(player_id, pInfo =>
            {
                // A player with no stored info gets a new record, so the save below creates it.
                if(pInfo == null)
                {
                    pInfo = new SocialPlayerInfo();
                }

                pInfo.ID = player_id;
                pInfo.Name = playerName;
                pInfo.FullName = playerFullName;
                pInfo.Post = post;
                pInfo.Address = address;
                pInfo.Phone = phone;
                ParseDBAdapter.SavePlayerInfo(pInfo, result =>
                                              {
                    if (!result)
                    {
                        callback(SaveEventDataResponse.dbError);
                    }
                    else
                    {
                        // The order row stores its own copy of the contact fields alongside the
                        // plane type.
                        DBObject dbObject = new DBObject();
                        dbObject["order_id"] = GuidMaker.GetUniqueID();
                        dbObject["player_id"] = player_id;
                        dbObject["player_full_name"] = playerFullName;
                        dbObject["address"] = address;
                        dbObject["post"] = post;
                        dbObject["phone"] = phone;
                        dbObject["order_plane_type"] = plane_type;
                        dbObject["is_event_reward"] = false;
                        dbObject["sent"] = false;
                        dbObject["sent_date"] = null;

                        ParseDBAdapter.InsertDBObject("Order", dbObject, res =>
                                                      {
                            if (!res)
                                callback(SaveEventDataResponse.dbError);
                            else
                                callback(SaveEventDataResponse.ok);
                        });
                    }
                });
            });
        }
        #endregion

        /// <summary>
        /// Assigns the player to event.
        /// </summary>
        /// <param name="event_id">Event identifier.</param>
        /// <param name="player_id">Player identifier.</param>
        public void AssignPlayerToEvent(string event_id, string player_id)
        {
            // Marks the player as taking part in event_id by creating a GameScore row with score 0
            // when none exists; GetPlayerEvents treats any such row as participation. An existing
            // row is left untouched, so repeated calls add nothing.
            ParseQuery<ParseObject> query = ParseObject.GetQuery("GameScore")
                .WhereEqualTo("player_id", player_id)
                .WhereEqualTo("event_id", event_id);
              
            ParseDBAdapter.GetDBObject(query, result => 
                                       {
                // if already exists do nothing
                if(result != null)
                {}
                else
                {
                    DBObject dbObject = new DBObject();
                    dbObject["event_id"] = event_id;
                    dbObject["player_id"] = player_id;
                    // SavePlayerScore and GetPlayerScore look rows up by score_type equal to
                    // ScoreTypes.Events.ToString(). This literal has to match that string, or a
                    // later save will not find this row and will insert another.
                    dbObject["score_type"] = "Events";
                    dbObject["score_value"] = 0;
                    // The insert result is ignored, and the cached entry below is marked at once
                    // without waiting for the row to be written.
                    ParseDBAdapter.InsertDBObject("GameScore", dbObject, res => 
                                                  {
                    
                    });
                    if(EventsToShow == null)
                    {
                        Logger.LogInfo("if (EventsToShow = null)");
                    }
                    else if(EventsToShow.Count == 0)
                    {
                        Logger.LogInfo("if (EventsToShow.Count == 0)");
                    }
                    // Updates the cached event list in place, so the menu shows the player as
                    // participating without a reload.
                    EventDBO eventDBO = EventsToShow == null ? null : EventsToShow.FirstOrDefault((e) => 
                        { 
                            if(e == null)
                            {
                                Logger.LogInfo("if (e == null)");
                            }
                            else if(string.IsNullOrEmpty(e.ID))
                            {
                                Logger.LogInfo("string.IsNullOrEmpty(e.ID)");
                            }
                            return e.ID == event_id; 
                        });
                    if(eventDBO != null)
                        eventDBO.Participate = true;
                }
            });
        }

        /// <summary>
        /// Claims player_name for player_id. If a PlayerInfo row already has that name, the answer
        /// is wrongInput when the row belongs to another id, and ok without any write when it
        /// belongs to this id or has no player_id. Otherwise the player's info is loaded or
        /// created, its Name is set and it is saved, giving ok or dbError.
        /// </summary>
        public void SavePlayerNickName(string player_name, string player_id, Action<SaveEventDataResponse> callback)
        {
            ParseQuery<ParseObject> query = ParseObject.GetQuery("PlayerInfo")
                .WhereEqualTo("player_name", player_name);
            
            ParseDBAdapter.GetDBObject(query, dbObject =>
                                       {
                if (dbObject != null)
                {
                    if (dbObject["player_id"] != null
                        && dbObject["player_id"].ToString() != player_id)
                    {
                        callback(SaveEventDataResponse.wrongInput);
                    }
                    else
                    {
                        callback(SaveEventDataResponse.ok);
                    }
                }
                else
                {
                    ParseDBAdapter.GetPlayerInfo(player_id, playerInfo =>
                                                    {
                        if (playerInfo == null)
                        {
                            playerInfo = new SocialPlayerInfo();
                            playerInfo.ID = player_id;
                            playerInfo.Name = player_name;
                        }
                        else
                        {
                            playerInfo.Name = player_name;
                        }

                        ParseDBAdapter.SavePlayerInfo(playerInfo, res =>
                                                      {
                            if (!res)
                                callback(SaveEventDataResponse.dbError);
                            else
                                callback(SaveEventDataResponse.ok);
                        });
                    });
                }
            });
        }

        /// <summary>
        /// Checks the phone number.
        /// </summary>
        /// <returns><c>true</c>, if phone number was checked, <c>false</c> otherwise.</returns>
        /// <param name="phone">Phone.</param>
        public bool CheckPhoneNumber(string phone)
        {
            // Accepts exactly 11 characters, each a single digit: "12345678901" passes,
            // "+1234567890" has 11 characters but fails on "+", and a 10-digit number fails on
            // length.
            if(phone.Length != 11)
            {
                return false;
            }
            int digit_value = 0;
            foreach (var digit in phone.ToCharArray())
            {
                if(!int.TryParse(digit.ToString(), out digit_value))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Gets the unique player nick name.
        /// </summary>
        /// <param name="player_name">Player name.</param>
        /// <param name="callback">Callback.</param>
        public void GetUniquePlayerNickName(string player_name, Action<string> callback)
        {
            // Appends one more than the total number of PlayerInfo rows to player_name: with 41
            // rows, "Pilot" becomes "Pilot42".
            Logger.LogInfo("GetUniquePlayerNickName called");
            ParseQuery<ParseObject> query = ParseObject.GetQuery("PlayerInfo");

            ParseDBAdapter.GetDBObjectsCount(query, count =>
                                             {
                string playerNickName = player_name + (count + 1).ToString();
                callback(playerNickName);
            });
        }

        /// <summary>
        /// Queues the player score to be saved when connected.
        /// </summary>
        /// <param name="event_id">Event identifier.</param>
        /// <param name="score_value">Score value.</param>
        public void SavePlayerScore(string event_id, int score_value)
        {
            // Only queues the score; CoUpdate writes it once online with player data ready, and
            // ScoreSaved reports success. A second call before that write replaces the queued
            // values.
            waiting_event_id = event_id;
            waiting_event_score = score_value;
            waitingToSaveScore = true;
        }

        /// <summary>
        /// Saves the player score.
        /// </summary>
        /// <param name="player_id">Player identifier.</param>
        /// <param name="event_id">Event identifier.</param>
        /// <param name="score_value">Score value.</param>
        /// <param name="callback">Callback.</param>
        public void SavePlayerScore(string player_id, string event_id, long score_value, Action<bool> callback)
        {
            // Stores score_value as the player's score for event_id. It looks up the existing
            // Events row, highest score first. If there is none it inserts one; otherwise it
            // updates that row by objectId with the new value, whether that value is higher or
            // lower. callback may be null and otherwise receives the write result.
            Logger.LogInfo("Saving player score to DB");

            try
            {
                ParseQuery<ParseObject> query = ParseObject.GetQuery("GameScore")
                    .WhereEqualTo("player_id", player_id)
                    .WhereEqualTo("score_type", ScoreTypes.Events.ToString())
                    .WhereEqualTo("event_id", event_id)
                    .OrderByDescending("score_value");

                Logger.LogInfo("where={\"player_id\":\"" + player_id + "\",\"score_type\":\"" + ScoreTypes.Events.ToString() + "\",\"event_id\":\"" + event_id + "\"}");

                ParseDBAdapter.GetDBObject(query, dbObject =>
                                           {
                    if (dbObject == null)
                    {
                        Logger.LogInfo("if (dbObject == null)");
                        dbObject = new DBObject();
                        // An empty player_id leaves the field out of the new row.
                        if(!string.IsNullOrEmpty(player_id))
                        {dbObject["player_id"] = player_id;}
                        dbObject["score_type"] = ScoreTypes.Events.ToString();
                        dbObject["score_value"] = score_value;
                        dbObject["event_id"] = event_id;

                        ParseDBAdapter.InsertDBObject("GameScore", dbObject, res =>
                                                      {
                            if (callback != null)
                            {
                                callback(res);
                            }
                        });
                    }
                    else
                    {
                        // The update sends only objectId and the fields to change; player_id is
                        // included only when the stored one differs.
                        DBObject dbObject2 = new DBObject();
                        dbObject2["objectId"] = dbObject["objectId"];
                        if(dbObject["player_id"].ToString() != player_id)
                        {
                            dbObject2["player_id"] = player_id;
                        }

                        dbObject2["score_type"] = ScoreTypes.Events.ToString();
                        dbObject2["score_value"] = score_value;
                        dbObject["event_id"] = event_id;

                        ParseDBAdapter.UpdateDBObject("GameScore", dbObject2, res =>
                                                      {
                            if (callback != null)
                            {
                                callback(res);
                            }
                        });
                    }
                });
            }
            catch (Exception e)
            {
                // Anything thrown inside the try above is logged and reported as false.
                Logger.LogException(e);
                if (callback != null)
                {
                    callback(false);
                }
            }
        }

        /// <summary>
        /// Gets the player score.
        /// </summary>
        /// <param name="player_id">Player identifier.</param>
        /// <param name="event_id">Event identifier.</param>
        /// <param name="callback">Callback.</param>
        public void GetPlayerScore(string player_id, string event_id, Action<long> callback)
        {
            // Reads the player's stored score for event_id. It passes -1 when no row exists, when
            // score_type or score_value is missing or null, or when anything throws; otherwise it
            // passes the value converted to Int64. A row created by AssignPlayerToEvent yields 0,
            // not -1. callback is invoked without a null check.
            Logger.LogInfo("GetPlayerScore player_id = " + player_id);
            try
            {
                ParseQuery<ParseObject> query = ParseObject.GetQuery("GameScore")
                    .WhereEqualTo("player_id", player_id)
                    .WhereEqualTo("score_type", ScoreTypes.Events.ToString())
                    .WhereEqualTo("event_id", event_id)
                    .OrderByDescending("score_value");

                ParseDBAdapter.GetDBObject(query, dbObject =>
                                           {
                    if (dbObject == null)
                    {
                        Logger.LogInfo("if (dbObject == null)");
                        callback(-1);
                        return;
                    }

                    try
                    {
                        if(!dbObject.ContainsKey("score_type")
                            || !dbObject.ContainsKey("score_value")
                            || string.IsNullOrEmpty("score_type")
                            || dbObject["score_value"] == null)
                        {
                            callback(-1);
                            return;
                        }

                        object scoreType = dbObject["score_type"];
                        object scoreValue = dbObject["score_value"];

                        Logger.LogInfo("score_type ... " + scoreType + "   score_value ... " + scoreValue + "   event_id ... " + event_id);
                        callback(Convert.ToInt64(scoreValue));
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex);
                        callback(-1);
                    }
                });
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                callback(-1);
            }
        }
    }
}
