/*
 * Keeps a cached flag of whether the device can reach the internet, served by a lazily created
 * singleton component. After Unity calls Start, a coroutine loops forever: every checkPeriod
 * seconds it runs a full check that pings the configured hosts in turn, and between full checks it
 * reads the platform reachability and clears the flag when no network is reported. CheckConnection
 * forces a full check on the next pass, and FirstTimeChecked becomes true once the first full
 * check ends, so other code can wait on it.
 */
using System.Collections;
using System.Collections.Generic;
using Parse;
using UnityEngine;

namespace VelvoNia.Helpers
{
    public class ConnectionChecker : MonoBehaviour
    {

        /// <summary>
        /// Seconds between full checks, measured from lastCheckTime, which is set when the previous
        /// full check ends.
        /// </summary>
        private const float checkPeriod = 15;
        private const float maxResponseTime = 5;
        // The setting PING_ADDRESSES (environment, comma-separated) replaces the fixed hosts.
        private static List<string> pingAddresses = System.Environment.GetEnvironmentVariable("PING_ADDRESSES") != null ? new List<string>(System.Environment.GetEnvironmentVariable("PING_ADDRESSES").Split(',')) : new List<string>(){ "202.108.22.220", "203.133.1.8" };

        private ConnectionChecker()
        {
        }

        private float lastCheckTime;
        private bool firstTimeChecked;

        private static ConnectionChecker s_instance = null;

        /// <summary>
        /// Creates a GameObject carrying the component on first access; Unity then calls Start on
        /// it, which begins the checking loop.
        /// </summary>
        public static ConnectionChecker Instance
        {
            get
            {
                if (s_instance == null)
                {
                    var go = new GameObject("0_ConnectionChecker");
                    s_instance = go.AddComponent<ConnectionChecker>();
                }

                return s_instance;
            }
        }

        public bool FirstTimeChecked
        {
            get { return firstTimeChecked; }
        }

        private bool hasInternetConnection = true;

        void Start()
        {
            Logger.LogInfo("ConnectionChecker Start()");
            // Backdates lastCheckTime so the first loop pass runs a full check instead of only the
            // fast one.
            CheckConnection();
            StartCoroutine(CoStart());
        }

        IEnumerator CoStart()
        {
            while (true)
            {
                yield return StartCoroutine(CoUpdate());
            }
        }

        IEnumerator CoUpdate()
        {  
            // finished is false while a full check runs, so a second full check never starts on
            // top of it.
            if (finished && Time.time - lastCheckTime > checkPeriod)
            {
                yield return StartCoroutine(CheckConnectionCO());
            }
            else
            {
                // for fast app running
                if (!FastCheck())
                {
                    // The fast path can only clear the flag; only a full check sets it back to
                    // true.
                    hasInternetConnection = false;
                }
            }
        }

        bool FastCheck()
        {
            switch (Application.internetReachability) {
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    return true;
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    return true;
                default:
                    return false;
            }

        }

        private bool finished = true;

        IEnumerator CheckConnectionCO()
        {
            finished = false;

            if (!FastCheck())
            {
                hasInternetConnection = false;
            }
            else
            {
                var ok = false;
                // Hosts are tried in list order, and the first ping that completes within
                // maxResponseTime seconds ends the loop with ok true.
                foreach(var pingAddress in pingAddresses)
                {
                    var ping = new Ping(pingAddress);
                    if (ping != null)
                    {
                        float pingStartTime = Time.time;
                        while (!ping.isDone && Time.time - pingStartTime < maxResponseTime)
                        {
                            yield return null;
                        }
                        if (ping.isDone)
                        {
                            ok = true;
                            break;
                        }
                        else
                        {
                            ok = false;
                        }
                    }
                    else
                    {
                        ok = false;
                    }
                }

                hasInternetConnection = ok;
            }

            lastCheckTime = Time.time;

            finished = true;
            firstTimeChecked = true;
        }

        public void Init()
        {
            CheckConnection();
        }

        public void CheckConnection()
        {
            // Example: with Time.time at 40, lastCheckTime becomes 24, the gap of 16 exceeds
            // checkPeriod, and the next pass with no check running starts a full check.
            lastCheckTime = Time.time - checkPeriod - 1;
        }

        public bool Connected {
            // Both must hold, so a dropped network shows at once, before the next full check.
            get { return hasInternetConnection && FastCheck(); }
        }
    }
}
