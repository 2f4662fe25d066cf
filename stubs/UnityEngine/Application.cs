// Part of the stand-in for the Unity 4 engine (UnityEngine.dll): Application, recording what the game asks of the player.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        OSXDashboardPlayer = 4,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        PS3 = 9,
        XBOX360 = 10,
        Android = 11,
        NaCl = 12,
        LinuxPlayer = 13,
        FlashPlayer = 15,
        LinuxEditor = 16,
        WebGLPlayer = 17,
        MetroPlayerX86 = 18,
        WSAPlayerX86 = 18,
        MetroPlayerX64 = 19,
        WSAPlayerX64 = 19,
        MetroPlayerARM = 20,
        WSAPlayerARM = 20,
        WP8Player = 21,
        BB10Player = 22,
        BlackBerryPlayer = 22,
        TizenPlayer = 23,
        PSP2 = 24,
        PS4 = 25,
        PSM = 26,
        XboxOne = 27,
        SamsungTVPlayer = 28
    }

    public enum SystemLanguage
    {
        Afrikaans = 0,
        Arabic = 1,
        Basque = 2,
        Belarusian = 3,
        Bulgarian = 4,
        Catalan = 5,
        Chinese = 6,
        Czech = 7,
        Danish = 8,
        Dutch = 9,
        English = 10,
        Estonian = 11,
        Faroese = 12,
        Finnish = 13,
        French = 14,
        German = 15,
        Greek = 16,
        Hebrew = 17,
        Hugarian = 18,
        Icelandic = 19,
        Indonesian = 20,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Latvian = 24,
        Lithuanian = 25,
        Norwegian = 26,
        Polish = 27,
        Portuguese = 28,
        Romanian = 29,
        Russian = 30,
        SerboCroatian = 31,
        Slovak = 32,
        Slovenian = 33,
        Spanish = 34,
        Swedish = 35,
        Thai = 36,
        Turkish = 37,
        Ukrainian = 38,
        Vietnamese = 39,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42,
        Hungarian = 18
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public sealed class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static string s_dataPath = Path.Combine(Directory.GetCurrentDirectory(), "Data");
        private static string s_persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
        private static string s_loadedLevelName = "";
        internal static LogCallback s_logCallback;

        // Host side: what the game asked for, in order.
        public static List<string> requestedLevels = new List<string>();
        public static List<string> openedURLs = new List<string>();
        public static bool quitRequested;
        public static event Action<string> levelRequested;
        public static event Action quitting;

        /// <summary>
        /// This is settable here, and it points by default at a Data folder in the working
        /// directory; Unity's dataPath is read-only.
        /// </summary>
        public static string dataPath
        {
            get { return s_dataPath; }
            set { s_dataPath = value; }
        }

        public static string persistentDataPath
        {
            get { return s_persistentDataPath; }
            set { s_persistentDataPath = value; }
        }

        public static string temporaryCachePath
        {
            get { return Path.GetTempPath(); }
        }

        /// <summary>
        /// These are fixed values here, whatever the machine; Unity reports the real editor state,
        /// platform and engine build.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        /// <summary>
        /// This is settable here and English by default; Unity reads it from the operating system
        /// and offers no setter.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string unityVersion { get { return "4.6.9f1"; } }
        public static bool isLoadingLevel { get { return false; } }

        public static string loadedLevelName
        {
            get { return s_loadedLevelName; }
        }

        /// <summary>
        /// No scene is loaded here: the name is only recorded, made loadedLevelName and passed to
        /// listeners, while Unity would load the level's objects.
        /// </summary>
        private static void RequestLevel(string name)
        {
            requestedLevels.Add(name);
            s_loadedLevelName = name;
            Action<string> handler = levelRequested;
            if (handler != null)
            {
                handler(name);
            }
        }

        public static void LoadLevel(string name)
        {
            RequestLevel(name);
        }

        public static void LoadLevelAdditive(string name)
        {
            RequestLevel(name);
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            RequestLevel(levelName);
            return new AsyncOperation();
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            RequestLevel(levelName);
            return new AsyncOperation();
        }

        public static void Quit()
        {
            quitRequested = true;
            Action handler = quitting;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// The URL is only recorded; Unity opens it with the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
        }

        /// <summary>
        /// Nothing is rendered: writes a blank PNG of the screen's size.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(filename, Png.Blank(Screen.width, Screen.height));
        }

        /// <summary>
        /// superSize is ignored here; Unity scales the screenshot's resolution by it.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            CaptureScreenshot(filename);
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            s_logCallback = handler;
        }

        public static void RegisterLogCallbackThreaded(LogCallback handler)
        {
            s_logCallback = handler;
        }

        internal static void Reset()
        {
            requestedLevels.Clear();
            openedURLs.Clear();
            quitRequested = false;
            levelRequested = null;
            quitting = null;
            s_logCallback = null;
            s_loadedLevelName = "";
        }
    }

    public static class Debug
    {
        public static event Action<LogType, string> messageLogged;

        /// <summary>
        /// This is fixed at true here; Unity gives true only in the editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        private static void Deliver(LogType type, string condition, string stackTrace)
        {
            Application.LogCallback callback = Application.s_logCallback;
            if (callback != null)
            {
                callback(condition, stackTrace, type);
            }
            Action<LogType, string> handler = messageLogged;
            if (handler != null)
            {
                handler(type, condition);
            }
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message) { Deliver(LogType.Log, Text(message), ""); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Deliver(LogType.Warning, Text(message), ""); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Deliver(LogType.Error, Text(message), ""); }
        public static void LogError(object message, Object context) { LogError(message); }

        public static void LogException(Exception exception)
        {
            Deliver(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        /// <summary>
        /// The drawing calls do nothing here; in Unity the line shows in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        /// <summary>
        /// This does nothing here; Unity pauses the editor.
        /// </summary>
        public static void Break()
        {
        }

        internal static void Reset()
        {
            messageLogged = null;
        }
    }
}
