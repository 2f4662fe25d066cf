// Stand-in for the Chartboost ads SDK (namespace ChartboostSDK): every call is recorded and
// logged; no ad is shown.
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        private readonly string m_name;

        public CBLocation(string name)
        {
            m_name = name;
        }

        public override string ToString()
        {
            return m_name;
        }
    }

    public class Chartboost : MonoBehaviour
    {
        public static readonly List<string> calls = new List<string>();

        /// <summary>
        /// The signature is ignored here; only the app id is recorded.
        /// </summary>
        public static Chartboost CreateWithAppId(string appId, string appSignature)
        {
            Record("CreateWithAppId " + appId);
            return new GameObject("Chartboost").AddComponent<Chartboost>();
        }

        public static void cacheInterstitial(CBLocation location)
        {
            Record("cacheInterstitial " + location);
        }

        public static void showInterstitial(CBLocation location)
        {
            Record("showInterstitial " + location);
        }

        /// <summary>
        /// This is always false here; the real SDK answers whether a More Apps page is cached for
        /// the location.
        /// </summary>
        public static bool hasMoreApps(CBLocation location)
        {
            Record("hasMoreApps " + location);
            return false;
        }

        public static void showMoreApps(CBLocation location)
        {
            Record("showMoreApps " + location);
        }

        private static void Record(string call)
        {
            calls.Add(call);
            Debug.Log("Chartboost stand-in: " + call);
        }
    }
}
