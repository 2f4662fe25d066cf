// Stand-in for the Flurry analytics SDK (namespace Analytics): sessions and events are recorded
// and written to the log; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace Analytics
{
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T s_instance;

        public static T Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return s_instance;
            }
        }
    }

    public sealed class Flurry : MonoSingleton<Flurry>
    {
        public static readonly List<string> events = new List<string>();

        /// <summary>
        /// Both API keys are ignored here, and no session is opened; the real SDK starts its
        /// session with the key of the running platform.
        /// </summary>
        public void StartSession(string iosApiKey, string androidApiKey)
        {
            Debug.Log("Flurry stand-in: session started");
        }

        public void LogEvent(string eventName)
        {
            LogEvent(eventName, null);
        }

        public void LogEvent(string eventName, Dictionary<string, string> parameters)
        {
            events.Add(eventName);
            string text = eventName;
            if (parameters != null)
            {
                foreach (KeyValuePair<string, string> pair in parameters)
                {
                    text += " " + pair.Key + "=" + pair.Value;
                }
            }
            Debug.Log("Flurry stand-in: event " + text);
        }
    }

    public static class FlurryAndroid
    {
        public static bool logEnabled;

        public static void SetLogEnabled(bool enabled)
        {
            logEnabled = enabled;
        }
    }
}
