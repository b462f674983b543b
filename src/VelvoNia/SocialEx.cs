/*
 * Keeps one player profile and per-mode score leaderboards in step between obscured device prefs
 * and a Parse backend, all driven by Unity coroutines. Start waits for the other singletons, then
 * runs OnGameOpen: it loads or creates the local player, gives it a name and a generated ID, and
 * reconciles profile and score with the database when online. After that CoUpdate loops forever.
 * Each pass reruns the open sequence when connectivity returns, flushes the saves requested by the
 * waiting-for-save flags, reloads the player from the device when asked, and fetches any
 * leaderboard that LoadLeaderboard flagged. Callers poll PlayerDataPrepared and
 * LeaderboardPrepared before reading Player or Leaderboard.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;

using Parse;

using UnityEngine;

using VelvoNia.Helpers;
using VelvoNia.Objects;
using VelvoNia.Wrappers;
using VelvoNia.UIParts;

namespace VelvoNia
{
    /// <summary>
    /// Scene component that registers itself as the static Instance in Awake, so Instance stays
    /// null until such an object has awoken.
    /// </summary>
    public class SocialEx : MonoBehaviour
    {
        /// <summary>
        /// Number of rows fetched from the top of a leaderboard, and the smallest query limit used
        /// when the player ranks near the top.
        /// </summary>
        private const int top_score_count = 25;
        #region SocialEntity
        /// <summary>
        /// Assigned by Awake and reset by ClearStaticData; there is no lazy creation.
        /// </summary>
        private static SocialEx s_instance = null;
        /// <summary>
        /// Replaced as a whole by OnGameOpen, by its synchronize callbacks and by LoadPlayerCR;
        /// LoadPlayerCR sets it to null when the device holds no profile.
        /// </summary>
        public SocialPlayerInfo Player { get; set; }
        /// <summary>
        /// Within this class Friends is only read, by GetLeaderBoard.
        /// </summary>
        public List<SocialPlayerInfo> Friends { get; set; }
        public List<SocialPlayerInfo> FriendsNotPlayers { get; set; }
        /// <summary>
        /// Keyed by ScoreTypes name. Start seeds a false entry for every enum value, and
        /// LeaderboardPrepared indexes it directly, so calling that method before Start has run
        /// throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, bool> leaderboardPrepared = new Dictionary<string, bool>();
        /// <summary>
        /// Keyed by ScoreTypes name; each list is written whole by the CoUpdate fetch callback,
        /// sorted by Position.
        /// </summary>
        public Dictionary<string, List<LeaderBoardPlayerInfo>> Leaderboard = new Dictionary<string, List<LeaderBoardPlayerInfo>>();

        public static SocialEx Instance
        {
            get { return s_instance; }
        }
        #endregion

        #region GUI
		public SocialPlayerGUI loggedPlayerLine;
		public SocialPlayerGUI playingFriendLine;
		public SocialPlayerGUI inviteFriendLine;
		public UIPanel waitingPanel;
        private UITable tableView;
        #endregion

        #region GameVariables
        private bool isOnAndroid = false;

        /// <summary>
        /// These flags mark work that SavePendingChanges does on the next CoUpdate pass; the two
        /// Synchronize methods set them after comparing the device copy with the database copy.
        /// </summary>
        private bool waitingForSavePlayerOnDevice = false;
        private bool waitingForSavePlayerToDB = false;
        private bool waitingForSaveScoreOnDevice = false;
        private bool waitingForSaveScoreToDB = false;
        /// <summary>
        /// While true, neither readiness check reports ready.
        /// </summary>
        private bool waitingForResolveConflict = false;

        /// <summary>
        /// Starts true and stays true until Start has finished OnGameOpen; it keeps CoUpdate from
        /// loading and makes LoadPlayerCR wait.
        /// </summary>
        private bool initializing = true;
        /// <summary>
        /// Set just before LoadPlayerCR is started and cleared at its end, so no more than one
        /// device load runs at a time.
        /// </summary>
        private bool loading = false;
        private bool logging = false;
        /// <summary>
        /// Connectivity seen on the previous check, used to detect the offline-to-online change in
        /// CoUpdate.
        /// </summary>
        private bool lastTimeInternetConnected = false;


        /// <summary>
        /// Set only when LoadPlayerCR completes and cleared by ReloadData; OnGameOpen does not set
        /// it.
        /// </summary>
        private bool playerDataLoaded = false;
        #endregion

        #region Unity Functions
        /// <summary>
        /// If several instances awake, the last one to do so becomes Instance.
        /// </summary>
        void Awake()
        {
            s_instance = this;
        }

        /// <summary>
        /// Clears only the static reference; instance state and running coroutines are left as they
        /// are.
        /// </summary>
        public static void ClearStaticData()
        {
            s_instance = null;
        }

        /// <summary>
        /// Even after OnGameOpen has synchronized the player, this stays false until CoUpdate's
        /// first LoadPlayerCR has finished.
        /// </summary>
        public bool PlayerDataPrepared
        {
            get
            {
                return !initializing && !logging && playerDataLoaded && !waitingForResolveConflict;
            }
        }

        /// <summary>
        /// Same gates as PlayerDataPrepared, with the per-type prepared flag in place of the
        /// player-loaded flag.
        /// </summary>
        public bool LeaderboardPrepared(ScoreTypes scoreType)
        {
            return !initializing && !logging && leaderboardPrepared[scoreType.ToString()] && !waitingForResolveConflict;
        }

        /// <summary>
        /// The order matters here. Keys are seeded before anything reads them. ConnectionChecker is
        /// read only after InitializeComponents. The connectivity baseline is taken before
        /// OnGameOpen so the first CoUpdate does not rerun it. StartCoroutine runs CoStart up to
        /// its first yield, which comes inside SavePendingChanges, so initializing is already false
        /// when that first pass reaches its load checks.
        /// </summary>
        private IEnumerator Start()
        {
            Logger.LogInfo("SocialEx Start() Begin");
            initializing = true;

            foreach ( ScoreTypes scoreType in Enum.GetValues(typeof(ScoreTypes)) )
            {
                leaderboardPrepared[scoreType.ToString()] = false;
            }

            yield return StartCoroutine(InitializeComponents());
            
            lastTimeInternetConnected = ConnectionChecker.Instance.Connected;

            yield return StartCoroutine(OnGameOpen());

            // Not awaited: the update loop runs alongside for the life of this object.
            StartCoroutine(CoStart());

            initializing = false;

            Logger.LogInfo("SocialEx Start() End");
        }

        /// <summary>
        /// SavePendingChanges yields at least one frame, so each CoUpdate pass spans at least a
        /// frame and this loop never spins inside a single frame.
        /// </summary>
        private IEnumerator CoStart()
        {
            while (true)
            {
                yield return StartCoroutine(CoUpdate());
            }
        }

        /// <summary>
        /// Polls once per frame with no timeout until every dependency exists, the connection
        /// checker has done its first check and internet time is initialized. Only then does it
        /// call Init on the Parse wrapper and the connection checker.
        /// </summary>
        private IEnumerator InitializeComponents()
        {
            while ( ParseWrapper.Instance == null ||
                    ConnectionChecker.Instance == null ||
                    ! ConnectionChecker.Instance.FirstTimeChecked ||
                    EventManager.Instance == null ||
                    InternetTime.Instance == null ||
                    ! InternetTime.Instance.Initialized )
            {
                yield return null;
            }
            ParseWrapper.Instance.Init();
            ConnectionChecker.Instance.Init();
        }

        /// <summary>
        /// One pass of the update loop. When the connection goes from off to on, it reruns
        /// OnGameOpen and then ReloadData. The cleared player-loaded flag then makes this same pass
        /// start LoadPlayerCR, provided no load is already running.
        /// </summary>
        private IEnumerator CoUpdate()
        {
            if (   ConnectionChecker.Instance.Connected && ! lastTimeInternetConnected )
            {
                yield return StartCoroutine( OnGameOpen() );
                ReloadData();
            }
            // Updated after the reconnection work, so a drop and return during OnGameOpen is seen
            // only by later passes.
            lastTimeInternetConnected = ConnectionChecker.Instance.Connected;

            // Pending saves are flushed before any reload below, so LoadPlayerCR reads the device
            // copy after it has been written.
            yield return StartCoroutine(SavePendingChanges());

            if (!initializing && !loading)
            {
                #region Load player info
                if (!playerDataLoaded)
                {
                    Logger.LogInfo("before yield return LoadPlayerCR()");
                    // loading is raised before the coroutine starts; otherwise the next pass could
                    // start a second load before this one clears it.
                    loading = true;
                    StartCoroutine(LoadPlayerCR());
                }
                #endregion

                #region Load leader board survival
                // The request flag is cleared at once and the prepared flag set only in the
                // callback, so one fetch runs per request. The lambda reads Instance.Player.ID, so
                // Player has to be non-null at this point.
                if (loadSurvivalLeaderboard && !leaderboardPrepared[ScoreTypes.Survival.ToString()])
                {
                    loadSurvivalLeaderboard = false;

                    string player_id = Instance.Player.ID;
                    StartCoroutine(GetLeaderboard(player_id, ScoreTypes.Survival, leaderboardList =>
                    {
                        Leaderboard[ScoreTypes.Survival.ToString()] = leaderboardList;
                        leaderboardPrepared[ScoreTypes.Survival.ToString()] = true;
                    }));
                }
                #endregion

                #region Load leader board campaign
                // Same steps as the Survival block, for the Campaign board.
                if (loadCampaignLeaderboard && !leaderboardPrepared[ScoreTypes.Campaign.ToString()])
                {
                    loadCampaignLeaderboard = false;

                    string player_id = Instance.Player.ID;
                    StartCoroutine(GetLeaderboard(player_id, ScoreTypes.Campaign, leaderboardList =>
                    {
                        Leaderboard[ScoreTypes.Campaign.ToString()] = leaderboardList;
                        leaderboardPrepared[ScoreTypes.Campaign.ToString()] = true;
                    }));
                }
                #endregion
            }
        }

        /// <summary>
        /// Yields one frame first, then runs up to four saves in a fixed order. The database saves
        /// are awaited, and their flags are cleared once they complete whatever the result. The
        /// device saves are synchronous, and each flag stays set when the save returns false, so
        /// the save is retried on the next pass.
        /// </summary>
        private IEnumerator SavePendingChanges()
        {
            yield return null;
            #region Save data if pending
            if (waitingForSavePlayerToDB && Player != null)
            {
                yield return StartCoroutine(SavePlayerInfoToDB(Player));
                waitingForSavePlayerToDB = false;
            }

            // Unlike the other three steps, this one does not check Player; SavePlayerInfoOnDevice
            // treats null as a request to blank every profile key.
            if (waitingForSavePlayerOnDevice)
            {
                waitingForSavePlayerOnDevice = !SavePlayerInfoOnDevice(Player);
            }

            if (waitingForSaveScoreToDB && Player != null)
            {
                yield return StartCoroutine(SavePlayerScoreToDB(Player));
                waitingForSaveScoreToDB = false;
            }

            if (waitingForSaveScoreOnDevice && Player != null)
            {
                waitingForSaveScoreOnDevice = !SavePlayerScoreOnDevice(Player.Score);
            }
            #endregion
        }

        /// <summary>
        /// Builds the starting player. It loads the device profile, or creates one, and makes sure
        /// it has a name and an ID. It assigns Player. When online it then replaces the profile and
        /// score with versions merged against the database, which also sets the pending-save flags
        /// used by SavePendingChanges.
        /// </summary>
        private IEnumerator OnGameOpen()
        {
            Logger.LogInfo("OnGameOpen() Begin");
            yield return null;

            bool ready = false;
            isOnAndroid = true;
            if (ConnectionChecker.Instance.Connected) {
                Logger.LogInfo("if (ConnectionChecker.Instance.Connected)");
                ready = true;
            } else {
                Logger.LogInfo("if (!ConnectionChecker.Instance.Connected)");
                ready = true;
            }

            while (!ready)
            {
                yield return null;
            }

            ready = false;


            // A device profile counts as absent only when all six stored strings are empty; a
            // fresh profile also resets the stored change-name preference to the string form of
            // false.
            SocialPlayerInfo localPlayerInfo = LoadPlayerInfoFromDevice();
            if (localPlayerInfo == null)
            {
                localPlayerInfo = new SocialPlayerInfo();
                ObscuredPrefs.SetString("playerDontWantChangeName", false.ToString());
            }
            else
            {
                // Score is read only for an existing profile; it can still be null when no score
                // key parses.
                localPlayerInfo.Score = LoadPlayerScoreFromDevice();
            }

            bool saveOnDevice = false;
            // The comparison uses ToLower, so a stored name such as "GUEST" is also replaced.
            if (string.IsNullOrEmpty(localPlayerInfo.Name) || localPlayerInfo.Name.ToLower() == "guest")
            {
                if (ConnectionChecker.Instance.Connected)
                {
                    // The nickname comes back through a callback; the wait loop below blocks until
                    // it arrives and does not time out.
                    EventManager.Instance.GetUniquePlayerNickName("Guest", uniqueName =>
                    {
                        localPlayerInfo.Name = uniqueName;
                        saveOnDevice = true;
                        ready = true;
                    });
                }
                else
                {
                    localPlayerInfo.Name = "Guest";
                    saveOnDevice = true;
                    ready = true;
                }
            }
            else
            {
                ready = true;
            }

            while (!ready)
            {
                yield return null;
            }

            ready = false;

            if (saveOnDevice)
            {
                SavePlayerInfoOnDevice(localPlayerInfo);
            }

            Logger.LogInfo("localPlayerInfo.Name " + localPlayerInfo.Name);

            // A missing ID means a new identity. The profile is saved again with the generated ID,
            // and SavePlayerScoreOnDevice(null) writes "0" under every score key.
            if (string.IsNullOrEmpty(localPlayerInfo.ID))
            {
                localPlayerInfo.ID = GuidMaker.GetUniqueID();
                SavePlayerInfoOnDevice(localPlayerInfo);
                SavePlayerScoreOnDevice(null);
            }

            // Player is assigned before the online step, so it is set even when offline; the
            // synchronize callbacks below replace it.
            Player = new SocialPlayerInfo(localPlayerInfo);

            if (ConnectionChecker.Instance.Connected)
            {
                yield return StartCoroutine(SynchronizePlayerWithDatabase(localPlayerInfo, synchronizedPlayer =>
                {
                    Logger.LogInfo("SynchronizePlayerWithDatabase(localPlayerInfo, synchronizedPlayer => {");
                    Player = synchronizedPlayer;
                }));

                // Runs after profile sync so it works on the merged Player; the callback may set
                // Player.Score to null when neither side has a score.
                yield return StartCoroutine(SynchronizePlayerScoreWithDatabase(Player, synchronizedScore =>
                {
                    Logger.LogInfo("SynchronizePlayerScoreWithDatabase(localPlayerInfo, synchronizedScore => {");
                    Player.Score = synchronizedScore; 
                }));

                ready = false;

                ready = true;
            }
            else
            {
                ready = true;
            }

            while (!ready)
            {
                yield return null;
            }

            Logger.LogInfo("OnGameOpen finished");
        }
        #endregion

        #region Call for reload
        /// <summary>
        /// Only clears the flag; the reload happens in CoUpdate's next pass once nothing else is
        /// loading.
        /// </summary>
        public void ReloadData()
        {
            playerDataLoaded = false;
        }

        /// <summary>
        /// Clearing the prepared flag first makes LoadLeaderboard's condition true, so both boards
        /// are refetched even when cached lists exist.
        /// </summary>
        public void ReloadLeaderBoards()
        {
            leaderboardPrepared[ScoreTypes.Campaign.ToString()] = false;
            LoadLeaderboard(ScoreTypes.Campaign);

            leaderboardPrepared[ScoreTypes.Survival.ToString()] = false;
            LoadLeaderboard(ScoreTypes.Survival);
        }
        #endregion

        #region SavingData
        /// <summary>
        /// Waits for initialization to end, then replaces Player with the device profile and score.
        /// It finishes in one frame when initialization is already done.
        /// </summary>
        private IEnumerator LoadPlayerCR() 
        {
            Logger.LogInfo("LoadPlayerCR() begin");
            yield return null;

            while ( initializing )
            {
                yield return null;
            }

            Player = LoadPlayerInfoFromDevice();
            if ( Player != null )
            {
                // When the device profile is missing, Player stays null and no score is read.
                Player.Score = LoadPlayerScoreFromDevice();
            }

            Logger.LogInfo("LoadPlayerCR() end");
            loading = false;
            playerDataLoaded = true;
        }

        /// <summary>
        /// Tells SavingManager about each positive score before the request and again in the
        /// completion callback, then waits for that callback. The callback reports positive scores
        /// as saved whatever res holds, and the wait has no timeout.
        /// </summary>
        private IEnumerator SavePlayerScoreToDB(SocialPlayerInfo playerInfo)
        {
            bool finished = false;
            if (playerInfo.Score != null)
            {
                foreach (ScoreTypes scoreType in playerInfo.Score.Keys)
                {
                    if (playerInfo.Score[scoreType] > 0)
                    {
                        SavingManager.Instance.BeforeSavePlayerScore(playerInfo.ID, scoreType, playerInfo.Score[scoreType]);
                    }
                }
            }
            ParseDBAdapter.SavePlayerScore(playerInfo.ID, playerInfo.Score, res =>
            {
                if (playerInfo.Score != null) 
                { 
                    foreach (ScoreTypes scoreType in playerInfo.Score.Keys)
                    {
                        if (playerInfo.Score[scoreType] > 0)
                        {
                            SavingManager.OnPlayerScoreSaved(playerInfo.ID, scoreType, playerInfo.Score[scoreType]);
                        }
                    } 
                }
                finished = true;
            });

            while (!finished)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Sends the profile and, when there is a score, the score as two requests at once. counter
        /// holds the number of callbacks still due. For example, with a null Score it starts at 1
        /// and the loop ends after the profile callback; otherwise it starts at 2 and both
        /// callbacks must arrive. Only the profile callback checks res before reporting success.
        /// </summary>
        private IEnumerator SavePlayerInfoToDB(SocialPlayerInfo playerInfo)
        {
            Logger.LogInfo("SavePlayerInfoToDB");
            int counter = playerInfo.Score == null ? 1 : 2; 
            SavingManager.Instance.BeforeSavePlayerInfo(playerInfo);
            ParseDBAdapter.SavePlayerInfo(playerInfo, res => 
            { 
                if (res)
                {
                    SavingManager.OnPlayerInfoSaved(playerInfo);
                }
                counter--; 
            });
            if (playerInfo.Score != null)
            {
                foreach (ScoreTypes scoreType in playerInfo.Score.Keys)
                {
                    if (playerInfo.Score[scoreType] > 0)
                    {
                        SavingManager.Instance.BeforeSavePlayerScore(playerInfo.ID, scoreType, playerInfo.Score[scoreType]);
                    }
                }
                ParseDBAdapter.SavePlayerScore(playerInfo.ID, playerInfo.Score, res =>
                {
                    foreach (ScoreTypes scoreType in playerInfo.Score.Keys)
                    {
                        if (playerInfo.Score[scoreType] > 0)
                        {
                            SavingManager.OnPlayerScoreSaved(playerInfo.ID, scoreType, playerInfo.Score[scoreType]);
                        }
                    }
                    counter--;
                });
            }

            while (counter > 0)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Reads the six profile strings. It returns null when every one is empty, or when reading
        /// throws, so callers treat null as "no stored profile". Score is not filled here.
        /// </summary>
        private SocialPlayerInfo LoadPlayerInfoFromDevice()
        {
            try
            {
                Logger.LogInfo("Loading PlayerInfo from device");
                SocialPlayerInfo playerInfo = new SocialPlayerInfo();

                playerInfo.ID = ObscuredPrefs.GetString("player_id");
                Logger.LogInfo("player_id " + playerInfo.ID);

                playerInfo.Name = ObscuredPrefs.GetString("player_name");
                Logger.LogInfo("player_name " + playerInfo.Name);

                playerInfo.FullName = ObscuredPrefs.GetString("player_fullName");
                Logger.LogInfo("player_fullName " + playerInfo.FullName);

                playerInfo.Address = ObscuredPrefs.GetString("player_address");
                Logger.LogInfo("player_address " + playerInfo.Address);

                playerInfo.Post = ObscuredPrefs.GetString("player_post");
                Logger.LogInfo("player_post " + playerInfo.Post);

                playerInfo.Phone = ObscuredPrefs.GetString("player_phone");
                Logger.LogInfo("player_phone " + playerInfo.Phone);

                if (
                    string.IsNullOrEmpty(playerInfo.ID) &&
                    string.IsNullOrEmpty(playerInfo.Name) &&
                    string.IsNullOrEmpty(playerInfo.FullName) &&
                    string.IsNullOrEmpty(playerInfo.Address) &&
                    string.IsNullOrEmpty(playerInfo.Post) &&
                    string.IsNullOrEmpty(playerInfo.Phone)
                   )
                {
                    return null;
                }
                return playerInfo;
            }
            catch(Exception e) 
            {
                Logger.LogException(e);
                return null;
            }
        }

        /// <summary>
        /// Writes all six profile keys and returns false only when an exception is caught. A null
        /// argument writes null into every key, which LoadPlayerInfoFromDevice then reads as no
        /// profile.
        /// </summary>
        private bool SavePlayerInfoOnDevice(SocialPlayerInfo playerInfo)
        {
            try
            {
                Logger.LogInfo("Saving playerInfo on device");
                if (playerInfo == null)
                {
                    Logger.LogInfo("PlayerInfo == null");
                    ObscuredPrefs.SetString("player_id", null);
                    ObscuredPrefs.SetString("player_name", null);
                    ObscuredPrefs.SetString("player_fullName", null);
                    ObscuredPrefs.SetString("player_address", null);
                    ObscuredPrefs.SetString("player_post", null);
                    ObscuredPrefs.SetString("player_phone", null);
                }
                else
                {
                    ObscuredPrefs.SetString("player_id", playerInfo.ID);
                    Logger.LogInfo("player_id " + playerInfo.ID);

                    ObscuredPrefs.SetString("player_name", playerInfo.Name);
                    Logger.LogInfo("player_name " + playerInfo.Name);

                    ObscuredPrefs.SetString("player_fullName", playerInfo.FullName);
                    Logger.LogInfo("player_fullName " + playerInfo.FullName);

                    ObscuredPrefs.SetString("player_address", playerInfo.Address);
                    Logger.LogInfo("player_address " + playerInfo.Address);


                    ObscuredPrefs.SetString("player_post", playerInfo.Post);
                    Logger.LogInfo("player_post " + playerInfo.Post);

                    ObscuredPrefs.SetString("player_phone", playerInfo.Phone);
                    Logger.LogInfo("player_phone " + playerInfo.Phone);
                }
                Logger.LogInfo("Saving playerInfo on device finished");
                return true;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return false;
            }
        }

        /// <summary>
        /// Reads one key per score type, named after the enum, and skips Events. Empty or
        /// unparseable values are ignored, and null is returned when none parsed.
        /// SavePlayerScoreOnDevice writes "0" for each type, so after any save this returns an
        /// object of zeros rather than null.
        /// </summary>
        public static SocialScore LoadPlayerScoreFromDevice()
        {
            try
            {
                bool doesScoreExist = false;
                SocialScore playerScore = new SocialScore();

                foreach (ScoreTypes scoreType in Enum.GetValues(typeof(ScoreTypes)))
                {
                    if (scoreType == ScoreTypes.Events)
                    {
                        continue;
                    }
                    string scoreString = ObscuredPrefs.GetString(scoreType.ToString());
                    long loadedScore;
                    if (!string.IsNullOrEmpty(scoreString) && long.TryParse(scoreString, out loadedScore))
                    {
                        playerScore.SetScore(scoreType, loadedScore, true);
                        doesScoreExist = true;
                    }
                }

                if (doesScoreExist)
                {
                    return playerScore;
                }

                return null;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return null;
            }
        }

        /// <summary>
        /// Writes every enum value, Events included, storing "0" for a null score or a non-positive
        /// value. It returns false only when an exception is caught.
        /// </summary>
        public static bool SavePlayerScoreOnDevice(SocialScore score)
        {
            try
            {
                foreach(ScoreTypes type in Enum.GetValues(typeof(ScoreTypes)))
                {
                    if (score != null && score.GetScore(type) > 0)
                    {
                        ObscuredPrefs.SetString(type.ToString(), score.GetScore(type).ToString());
                    }
                    else
                    {
                        ObscuredPrefs.SetString(type.ToString(), "0");
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return false;
            }
        }

        /// <summary>
        /// Keeps the best Survival score on the device only. For example, with 120 stored, 150 is
        /// written and 100 leaves the prefs unchanged. Player.Score and the pending-save flags are
        /// not touched.
        /// </summary>
        public static void SaveLocalScoreInGame(int _score)
        {
            SocialScore storedScore = LoadPlayerScoreFromDevice();

            if (storedScore == null) {
                storedScore = new SocialScore();
            }

            if (_score > storedScore.GetScore(ScoreTypes.Survival)) {
                storedScore.SetScore(ScoreTypes.Survival, _score, true);
                SavePlayerScoreOnDevice(storedScore);
            }
        }
        #endregion

        #region Parse API
        public bool InternetConnection
        {
            get
            {
                return ConnectionChecker.Instance.Connected;
            }
        }

        /// <summary>
        /// Builds a local board from Friends ranked by Survival score. The player is included only
        /// when at least one friend exists. Positions count from 1 in descending score order.
        /// OrderByDescending is stable, so on a tie the player, added first, ranks above friends:
        /// player 50 and friends 50 and 80 give positions 1 friend(80), 2 player, 3 friend(50).
        /// </summary>
        public List<LeaderBoardPlayerInfo> GetLeaderBoard(int maxCount)
        {
            List<SocialPlayerInfo> leaderboardPlayers = new List<SocialPlayerInfo>();

            if (Player != null && Friends != null && Friends.Count > 0)
            {
                leaderboardPlayers.Add(Player);
            }

            if (Friends != null)
            {
                leaderboardPlayers.AddRange(Friends);
            }

            List<LeaderBoardPlayerInfo> tempBoard = new List<LeaderBoardPlayerInfo>();
            int position = 0;
            foreach (SocialPlayerInfo player in leaderboardPlayers.OrderByDescending(player => { return player.GetScore(ScoreTypes.Survival); }))
            {
                LeaderBoardPlayerInfo leaderBoardPlayer = new LeaderBoardPlayerInfo(player, position += 1);
                tempBoard.Add(leaderBoardPlayer);
            }
            return tempBoard.OrderBy(player => { return player.Position; }).ToList();
        }

        private bool loadSurvivalLeaderboard = false;
        private bool loadCampaignLeaderboard = false;

        /// <summary>
        /// Only requests a fetch when the board is not prepared or its cached list is missing or
        /// empty; otherwise the cache is kept. Only Campaign and Survival can be requested.
        /// </summary>
        public void LoadLeaderboard(ScoreTypes scoreType)
        {
            if (!leaderboardPrepared[scoreType.ToString()] || !Leaderboard.ContainsKey(scoreType.ToString()) || Leaderboard[scoreType.ToString()] == null || Leaderboard[scoreType.ToString()].Count == 0)
            {
                leaderboardPrepared[scoreType.ToString()] = false;
                if (scoreType == ScoreTypes.Campaign)
                {
                    loadCampaignLeaderboard = true;
                }
                else if (scoreType == ScoreTypes.Survival)
                {
                    loadSurvivalLeaderboard = true;
                }
            }
        }

        /// <summary>
        /// Fetches a board in three steps. First it reads the player's own score and counts rows
        /// with a strictly higher score. Next it either reads one list from the top or reads the
        /// top rows plus a window around the player. Last it resolves each row to a player name.
        /// The result goes to callback sorted by position, and rows whose player lookup returns
        /// null are left out.
        /// </summary>
        private IEnumerator GetLeaderboard(string player_id, ScoreTypes scoreType, Action<List<LeaderBoardPlayerInfo>> callback)
        {
            int top_count = top_score_count;
            // Size of the window around the player: 3 rows above and 6 below, plus the player, 10
            // rows in all.
            int before_player_count = 3;
            int after_player_count = 6;

            Logger.LogInfo("GetLeaderboard start " + scoreType.ToString());
            bool canContinue = false;

            int higherScoresCount = 0;

            // Looks up the player's own row for this score type; when there is none,
            // higherScoresCount stays 0 and the board is read from the top.
            ParseQuery<ParseObject> query = ParseObject.GetQuery("GameScore")
                                                                    .WhereEqualTo("player_id", player_id)
                                                                    .WhereEqualTo("score_type", scoreType.ToString());
            Logger.LogInfo("query: ParseObject.GetQuery(\"GameScore\").WhereEqualTo(\"player_id\", " + player_id + ").WhereEqualTo(\"score_type\", " + scoreType.ToString() + ")");
            ParseDBAdapter.GetDBObject(query, result =>
            {
                Logger.LogInfo("ParseDBAdapter.GetDBObject(query, result => {");
                if (result != null && result.ContainsKey("score_value"))
                {
                    Logger.LogInfo("if (result != null && result.ContainsKey(\"score_value\"))");
                    int score_value = int.Parse(result["score_value"].ToString());

                    // Counts rows of this type with a strictly higher score, so higherScoresCount
                    // is the player's zero-based rank, with ties ranked alongside the player.
                    ParseQuery<ParseObject> query2 = ParseObject.GetQuery("GameScore").WhereEqualTo("score_type", scoreType.ToString())
                                                                .WhereExists("player_id")
                                                                .WhereGreaterThan("score_value", score_value);

 
                    ParseDBAdapter.GetDBObjectsCount(query2, count =>
                    {
                        Logger.LogInfo("ParseDBAdapter.GetDBObjectsCount(query2, count => {");
                        Logger.LogInfo("count " + count);
                        higherScoresCount = count; 
                        canContinue = true;
                        Logger.LogInfo("ParseDBAdapter.GetDBObjectsCount(query2, count => {     end");
                    });
                }
                else
                {
                    Logger.LogInfo("else");
                    canContinue = true;
                }
                Logger.LogInfo("ParseDBAdapter.GetDBObject(query, result => {    end");
            });


            while (!canContinue)
            {
                yield return null;
            }
            canContinue = false;


            List<DBObject> topScores = new List<DBObject>();
            List<DBObject> aroundPlayerScores = new List<DBObject>();
            int counter;

            // With at most 28 rows ahead (25 + 3), the window would touch the top block, so a
            // single top query covers both.
            if (higherScoresCount <= top_count + before_player_count)
            {
                Logger.LogInfo("higherScoresCount (" + higherScoresCount + ") <=  top_count (" + top_count + ") + before_player_count (" + before_player_count + "))");

                int limit = 0;
                // The limit is the larger of 25 and higherScoresCount + 7, enough to include the
                // player and six rows after. For example, 20 rows ahead gives 27, and 10 rows
                // ahead gives 25 because 17 is below 25.
                if (higherScoresCount + after_player_count + 1 < top_count)
                {
                    limit = top_count;
                }
                else
                {
                    limit = higherScoresCount + after_player_count + 1;
                }

                query = ParseObject.GetQuery("GameScore").WhereEqualTo("score_type", scoreType.ToString())
                                                                    .WhereExists("player_id")
                                                                    .Limit(limit)
                                                                    .OrderByDescending("score_value");
                ParseDBAdapter.GetAllDBObjects(query, result =>
                {
                    if (result != null && result.Count > 0)
                    {
                        // Rebuilds the order so the player comes first among rows with an equal
                        // score; OrderByDescending alone would leave ties in server order.
                        DBObject playerScore = result.FirstOrDefault(score => score.ContainsKey("player_id") && score["player_id"].ToString() == player_id);
                        if (playerScore != null)
                        {
                            int score_value = int.Parse(playerScore["score_value"].ToString());
                            var highers = result.Where(score => int.Parse(score["score_value"].ToString()) > score_value).OrderByDescending(score => int.Parse(score["score_value"].ToString()));

                            // Excludes the player's own row, which is added once just before
                            // these.
                            var equals = result.Where(score => score["player_id"].ToString() != player_id && int.Parse(score["score_value"].ToString()) == score_value).OrderByDescending(score => int.Parse(score["score_value"].ToString()));
                            var lowers = result.Where(score => int.Parse(score["score_value"].ToString()) < score_value).OrderByDescending(score => int.Parse(score["score_value"].ToString()));
                            topScores = highers.ToList();
                            topScores.Add(playerScore);
                            topScores.AddRange(equals);
                            topScores.AddRange(lowers);
                        }
                        else
                        {
                            // The player is not in this slice, so plain descending score order is
                            // used.
                            topScores = result.OrderByDescending(score => int.Parse(score["score_value"].ToString())).ToList();
                        }
                    }
                    else
                    {
                        topScores = result;
                    }

                    int position = 0;
                    foreach (DBObject score in topScores)
                    {
                        // Positions are 1-based and follow the rebuilt order, so the player ranks
                        // above others with the same score.
                        score["position"] = position += 1;
                    }

                    canContinue = true;
                });
            }
            else
            {
                // Two queries run at once in this branch; counter counts the callbacks still due.
                counter = 2;

                query = ParseObject.GetQuery("GameScore").WhereEqualTo("score_type", scoreType.ToString())
                                                                    .WhereExists("player_id")
                                                                    .Limit(top_count)
                                                                    .OrderByDescending("score_value");
                ParseDBAdapter.GetAllDBObjects(query, result =>
                {
                    if (result != null && result.Count > 0)
                    {
                        DBObject playerScore = result.FirstOrDefault(score => score["player_id"].ToString() == player_id);
                        if (playerScore != null)
                        {
                            int score_value = int.Parse(playerScore["score_value"].ToString());
                            var highers = result.Where(score => int.Parse(score["score_value"].ToString()) > score_value).OrderByDescending(score => int.Parse(score["score_value"].ToString()));
                            var equals = result.Where(score => score["player_id"].ToString() != player_id && int.Parse(score["score_value"].ToString()) == score_value).OrderByDescending(score => int.Parse(score["score_value"].ToString()));
                            var lowers = result.Where(score => int.Parse(score["score_value"].ToString()) < score_value).OrderByDescending(score => int.Parse(score["score_value"].ToString()));
                            topScores = highers.ToList();
                            topScores.Add(playerScore);
                            topScores.AddRange(equals);
                            topScores.AddRange(lowers);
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

                    int position = 0;
                    foreach (DBObject score in topScores)
                    {
                        score["position"] = position += 1;
                    }
                    counter--;
                });

                // The window starts 3 rows above the player. For example, 40 rows ahead gives skip
                // 37 and a limit of 10, so rows 38 to 47 are read, with the player at 41 when no
                // one ties.
                int skip = higherScoresCount - before_player_count;
                query = ParseObject.GetQuery("GameScore").WhereEqualTo("score_type", scoreType.ToString())
                                                                    .WhereExists("player_id")
                                                                    .Limit(before_player_count + after_player_count + 1)
                                                                    .Skip(skip)
                                                                    .OrderByDescending("score_value");
                ParseDBAdapter.GetAllDBObjects(query, result =>
                {
                    if (result != null && result.Count > 0)
                    {
                        DBObject playerScore = result.FirstOrDefault(score => score["player_id"].ToString() == player_id);
                        if (playerScore != null)
                        {
                            int score_value = int.Parse(playerScore["score_value"].ToString());
                            var highers = result.Where(score => int.Parse(score["score_value"].ToString()) > score_value).OrderByDescending(score => int.Parse(score["score_value"].ToString()));
                            var equals = result.Where(score => score["player_id"].ToString() != player_id && int.Parse(score["score_value"].ToString()) == score_value).OrderByDescending(score => int.Parse(score["score_value"].ToString()));
                            var lowers = result.Where(score => int.Parse(score["score_value"].ToString()) < score_value).OrderByDescending(score => int.Parse(score["score_value"].ToString()));
                            aroundPlayerScores = highers.ToList();
                            aroundPlayerScores.Add(playerScore);
                            aroundPlayerScores.AddRange(equals);
                            aroundPlayerScores.AddRange(lowers);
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
                    
                    // Window positions continue from skip, so they are absolute ranks rather than
                    // 1 to 10.
                    int position = skip;
                    foreach (DBObject score in aroundPlayerScores)
                    {
                        score["position"] = position += 1;
                    }
                    counter--;
                });

                while (counter > 0)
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

            // In the top-only branch aroundPlayerScores is still empty, so this adds nothing.
            topScores.AddRange(aroundPlayerScores);

            //setting up a leaderboard
            List<LeaderBoardPlayerInfo> leaderBoard = new List<LeaderBoardPlayerInfo>();
            counter = 0;
            canContinue = false;
            // Maps player_id to its score and position so each asynchronous lookup callback can
            // find its row's values by the returned player ID.
            Dictionary<string, DBObject> tempDict = new Dictionary<string, DBObject>();
            if (topScores.Count > 0)
            {
                foreach (DBObject scoreDBO in topScores)
                {
                    // counter counts the lookups still outstanding, and the last callback to
                    // finish releases the wait below.
                    counter++;

                    DBObject temp = new DBObject();
                    // The score is stored as long and the position is already an int, which is
                    // what lets the casts in the callback unbox without error.
                    temp["score_value"] = Convert.ToInt64(scoreDBO["score_value"]);
                    temp["position"] = scoreDBO["position"];
                    tempDict[scoreDBO["player_id"].ToString()] = temp;
                    ParseDBAdapter.GetPlayerInfo(scoreDBO["player_id"].ToString(), dbPlayer =>
                    {
                        // A row whose player lookup returns null is dropped, but it still counts
                        // down so the wait can finish.
                        if (dbPlayer != null)
                        {
                            LeaderBoardPlayerInfo life = new LeaderBoardPlayerInfo();

                            life.ID = dbPlayer.ID;
                            life.Name = dbPlayer.Name;
                            life.Score = new SocialScore(scoreType, ((long)tempDict[dbPlayer.ID]["score_value"]));
                            life.Position = ((int)tempDict[dbPlayer.ID]["position"]);

                            if (life == null)
                            {
                                Logger.LogInfo("player_id .............................................................................. " + dbPlayer.ID);
                            }
                            else
                            {
                                leaderBoard.Add(life);
                            }
                        }

                        if (--counter == 0)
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

            // Lookup callbacks can finish in any order, so the list is sorted by position before
            // it is handed to callback.
            if (leaderBoard != null && leaderBoard.Count > 0)
            {
                callback(leaderBoard.OrderBy(playerInfo =>
                {
                    if (playerInfo == null)
                    {
                        Logger.LogInfo("if (playerInfo == null)");
                    }
                    return playerInfo.Position;
                }).ToList());
            }
            else
            {
                callback(leaderBoard);
            }

        }

        public void SendInvitation()
        {

        }

        /// <summary>
        /// Merges the database profile into a copy of the local one. With no database profile it
        /// flags a database save and returns the local copy. Otherwise each field is handled in
        /// turn: a non-empty database value wins and flags a device save, while an empty database
        /// value with a non-empty local one flags a database save. For example, an empty database
        /// Phone and a local "123" keep "123" and mark a database save. Flags are only ever set
        /// here, never cleared.
        /// </summary>
        private IEnumerator SynchronizePlayerWithDatabase(SocialPlayerInfo localPlayerInfo, Action<SocialPlayerInfo> callback)
        {
            SocialPlayerInfo playerInfo = new SocialPlayerInfo(localPlayerInfo);
            SocialPlayerInfo dbPlayer = null;

            bool finished = false;
            ParseDBAdapter.GetPlayerInfo(playerInfo.ID, dbPlayerInfo =>
            {
                dbPlayer = dbPlayerInfo;
                finished = true;
            });

            while (!finished)
            {
                yield return null;
            }

            if (dbPlayer == null)
            {
                waitingForSavePlayerToDB = true;
                callback(playerInfo);
                yield break;
            }

            if (!string.IsNullOrEmpty(dbPlayer.Name))
            {
                playerInfo.Name = dbPlayer.Name;
                waitingForSavePlayerOnDevice = true;                
            }
            else if (!string.IsNullOrEmpty(playerInfo.Name))
            {
                waitingForSavePlayerToDB = true;
            }

            if (!string.IsNullOrEmpty(dbPlayer.FullName))
            {
                playerInfo.FullName = dbPlayer.FullName;
                waitingForSavePlayerOnDevice = true;
            }
            else if (!string.IsNullOrEmpty(playerInfo.FullName))
            {
                waitingForSavePlayerToDB = true;
            }


            if (!string.IsNullOrEmpty(dbPlayer.Address))
            {
                playerInfo.Address = dbPlayer.Address;
                waitingForSavePlayerOnDevice = true;                
            }
            else if (!string.IsNullOrEmpty(playerInfo.Address))
            {
                waitingForSavePlayerToDB = true;
            }

            if (!string.IsNullOrEmpty(dbPlayer.Post))
            {
                playerInfo.Post = dbPlayer.Post;
                waitingForSavePlayerOnDevice = true;
            }
            else if (!string.IsNullOrEmpty(playerInfo.Post))
            {
                waitingForSavePlayerToDB = true;
            }

            if (!string.IsNullOrEmpty(dbPlayer.Phone))
            {
                playerInfo.Phone = dbPlayer.Phone;
                waitingForSavePlayerOnDevice = true;
            }
            else if (!string.IsNullOrEmpty(playerInfo.Phone))
            {
                waitingForSavePlayerToDB = true;
            }

            callback(playerInfo);
        }

        /// <summary>
        /// Reconciles the score with the database copy. When only one side exists, that side is
        /// returned and the other is flagged for saving. When both exist, each type takes the
        /// higher value. For example, a local Survival 300 against a database 250 flags a database
        /// save, and a local Campaign 10 against 40 becomes 40 and flags a device save.
        /// playerInfo.Score is updated in place.
        /// </summary>
        private IEnumerator SynchronizePlayerScoreWithDatabase(SocialPlayerInfo playerInfo, Action<SocialScore> callback)
        {
            SocialScore scoreDB = null;

            bool finished = false;
            ParseDBAdapter.GetPlayerScore(playerInfo.ID, dbScore =>
            {
                scoreDB = dbScore;
                finished = true;
            });

            while (!finished)
            {
                yield return null;
            }

            if (playerInfo.Score == null && scoreDB == null)
            {
                callback(null);
            }
            else if (playerInfo.Score == null && scoreDB != null)
            {
                waitingForSaveScoreOnDevice = true;
                callback(scoreDB);
            }
            else if (playerInfo.Score != null && scoreDB == null)
            {
                waitingForSaveScoreToDB = true;
                callback(playerInfo.Score);
            }
            else
            {
                // Starting from the current flag values means a save that was already pending is
                // never cancelled by this merge.
                bool _waitingForSaveScoreOnDevice = waitingForSaveScoreOnDevice;
                bool _waitingForSaveScoreToDB = waitingForSaveScoreToDB;

                foreach (ScoreTypes key in Enum.GetValues(typeof(ScoreTypes)))
                {
                    if (playerInfo.Score.GetScore(key) < scoreDB.GetScore(key))
                    {
                        _waitingForSaveScoreOnDevice = true;
                        playerInfo.Score.SetScore(key, scoreDB.GetScore(key), true);
                    }
                    else if (playerInfo.Score.GetScore(key) > scoreDB.GetScore(key))
                    {
                        _waitingForSaveScoreToDB = true;
                    }
                }

                waitingForSaveScoreOnDevice = _waitingForSaveScoreOnDevice;
                waitingForSaveScoreToDB = _waitingForSaveScoreToDB;
                

                callback(playerInfo.Score);
            }
        }
        #endregion
    }
}
