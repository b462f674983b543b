/*
 * Supplies a current UTC time based on a server clock fetched through a Parse cloud function,
 * falling back to the device clock until a fetch succeeds. A lazily created singleton component
 * waits for ConnectionChecker's first full check and fetches the server time if online. It then
 * loops a coroutine that refetches when the local clock moved more than half an hour between
 * passes, or when the connection was down on the previous pass. UTCNow adds the local time elapsed
 * since the last fetch to the fetched value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Parse;

namespace VelvoNia.Helpers
{
    public class InternetTime : MonoBehaviour
    {

        private InternetTime()
        {
        }

        private static DateTime parseUTC = DateTime.MinValue;
        private static DateTime startTime = System.DateTime.Now;
        private static DateTime timeNow;

        private static InternetTime s_instance = null;

        public static InternetTime Instance
        {
            get
            {
                if (s_instance == null)
                {
                    var go = new GameObject("0_InternetTime");
                    s_instance = go.AddComponent<InternetTime>();
                }

                return s_instance;
            }
        }
        private bool initialized;
        private bool reloaded;

        IEnumerator Start()
        {
            // wait for all net status checked
            while (ConnectionChecker.Instance == null || !ConnectionChecker.Instance.FirstTimeChecked)
            {
                yield return null;
            }
            // the first time
            if (ConnectionChecker.Instance.Connected)
            {
                // on net
                bool ready = false;
                LoadInternetTime(() => { ready = true; });
                while (!ready)
                {
                    yield return null;
                }
            }
            // initialized becomes true even when offline or when the fetch failed; UTCNow then
            // still uses the device clock.
            initialized = true;
            StartCoroutine(CoStart());
        }

        public bool Initialized
        {
            get
            {
                return initialized;
            }
        }

        IEnumerator CoStart()
        {
            while (true)
            {
                yield return StartCoroutine(CoUpdate());
            }
        }

        bool lastInternetStatusConnected = true;

        IEnumerator CoUpdate()
        {
            // timeNow starts at its default value, so on the first pass the gap is huge and a
            // refetch is attempted if connected.
            bool needReloadTime = Math.Abs((DateTime.Now - timeNow).TotalHours) > 0.5;
            timeNow = DateTime.Now;
            if (needReloadTime || !lastInternetStatusConnected)
            {
                if (ConnectionChecker.Instance.Connected)
                {
                    bool ready = false;
                    yield return new WaitForSeconds(0.5f);

                    LoadInternetTime(() => { ready = true; });
                    while (!ready)
                    {
                        yield return null;
                    }
                }
            }
            if (reloaded)
            {
                reloaded = false;
                // The elapsed-time base is reset here on the loop, after the continuation has set
                // reloaded, so later readings count from this pass.
                startTime = System.DateTime.Now;
            }
            lastInternetStatusConnected = ConnectionChecker.Instance.Connected;
        }

        private void LoadInternetTime(System.Action callback)
        {
            if (ConnectionChecker.Instance.Connected)
            {
                // The callback runs whether the call faults or succeeds, so a caller waiting on it
                // always resumes; a fault leaves parseUTC at its previous value.
                ParseCloud.CallFunctionAsync<DateTime>("getUtcTime", new Dictionary<string, object>()).ContinueWith(
                    t =>
                    {
                        if (t.IsFaulted)
                        {
                            Logger.LogException(t.Exception);
                        }
                        else
                        {
                            Logger.LogInfo("Server time UtcNow " + t.Result);
                            parseUTC = t.Result;
                            reloaded = true;
                        }
                        callback();
                    });
             }
             else
             {
                 callback();
             }
        }

        public static DateTime UTCNow
        {
            get
            {
                if (parseUTC > DateTime.MinValue)
                {
                    // Example: a fetch returning 12:00:00, with startTime reset at local 09:00:00
                    // and timeNow at 09:10:00, yields 12:10:00; timeNow only advances once per
                    // loop pass.
                    return parseUTC + (timeNow - startTime);
                }
                return DateTime.UtcNow;
            }
        }

        public static DateTime ShanghaiNow
        {
            get
            {
                // Adds a fixed eight hours to UTCNow, with no daylight-saving rule.
                return UTCNow.AddHours(8);
            }
        }
    }
}
