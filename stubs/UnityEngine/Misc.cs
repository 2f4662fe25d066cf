// Part of the stand-in for the Unity 4 engine (UnityEngine.dll): attributes, WWW, PlayerPrefs, SystemInfo, Profiler, Android Java and the rest.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
            m_Type2 = requiredComponent3;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
            componentMenu = menuName;
        }

        public string componentMenu { get; private set; }
    }

    /// <summary>
    /// Reads local files ("file://" URLs or plain paths); there is no network here.
    /// </summary>
    public sealed class WWW : IDisposable
    {
        private byte[] m_bytes = new byte[0];
        private string m_error;
        private string m_url;

        public WWW(string url)
        {
            m_url = url;
            string path = null;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = Uri.UnescapeDataString(url.Substring(7));
            }
            else if (url.IndexOf("://", StringComparison.Ordinal) < 0)
            {
                path = url;
            }
            if (path == null)
            {
                m_error = "not available";
                return;
            }
            if (!File.Exists(path))
            {
                m_error = "Couldn't open file " + path;
                return;
            }
            m_bytes = File.ReadAllBytes(path);
        }

        public string url { get { return m_url; } }
        /// <summary>
        /// The constructor reads the whole file before it returns, so a WWW is finished at once. In
        /// Unity, isDone stays false and progress below 1 while the download runs, and scripts
        /// usually yield on it.
        /// </summary>
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public string error { get { return m_error; } }
        public byte[] bytes { get { return (byte[])m_bytes.Clone(); } }

        public string text
        {
            get { return new UTF8Encoding(false).GetString(m_bytes).TrimStart('\uFEFF'); }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D result = new Texture2D(2, 2);
                result.LoadImage(m_bytes);
                return result;
            }
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s);
        }

        public static string UnEscapeURL(string s)
        {
            return Uri.UnescapeDataString(s);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Kept in a file under Application.persistentDataPath; written by Save().
    /// </summary>
    public sealed class PlayerPrefs
    {
        private static Dictionary<string, object> s_values;
        private static string s_file;

        private static Dictionary<string, object> values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (s_values == null || s_file != file)
                {
                    s_file = file;
                    s_values = Read(file);
                }
                return s_values;
            }
        }

        private static Dictionary<string, object> Read(string file)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            if (!File.Exists(file))
            {
                return result;
            }
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Uri.UnescapeDataString(parts[1]);
                string value = Uri.UnescapeDataString(parts[2]);
                if (parts[0] == "i")
                {
                    result[key] = int.Parse(value, CultureInfo.InvariantCulture);
                }
                else if (parts[0] == "f")
                {
                    result[key] = float.Parse(value, CultureInfo.InvariantCulture);
                }
                else
                {
                    result[key] = value;
                }
            }
            return result;
        }

        public static void Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> entry in values)
            {
                string type = entry.Value is int ? "i" : (entry.Value is float ? "f" : "s");
                string value = Convert.ToString(entry.Value, CultureInfo.InvariantCulture);
                text.Append(type).Append('\t').Append(Uri.EscapeDataString(entry.Key)).Append('\t').Append(Uri.EscapeDataString(value)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(s_file));
            File.WriteAllText(s_file, text.ToString());
        }

        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static string GetString(string key) { return GetString(key, ""); }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
    }

    public sealed class SystemInfo
    {
        // Nothing is rendered: there is no graphics device.
        public static int graphicsMemorySize { get { return 0; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }

        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }

        public static string deviceModel { get { return RuntimeInformation.OSArchitecture + " " + Environment.MachineName; } }
        public static string deviceName { get { return Environment.MachineName; } }
        /// <summary>
        /// Unity returns an identifier meant to be unique to the device; here it is only the
        /// machine name, so two machines with the same name report the same value.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
    }

    public sealed class Profiler
    {
        public static bool enabled { get; set; }

        /// <summary>
        /// This measures the managed heap through GC.GetTotalMemory, clamped to the uint range.
        /// GetTotalAllocatedMemory and GetMonoUsedSize below both return this same figure, whereas
        /// in Unity GetTotalAllocatedMemory reports native engine memory and only GetMonoUsedSize
        /// the managed heap.
        /// </summary>
        public static uint usedHeapSize
        {
            get { return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false)); }
        }

        public static uint GetTotalAllocatedMemory()
        {
            return usedHeapSize;
        }

        public static uint GetMonoUsedSize()
        {
            return usedHeapSize;
        }
    }

    /// <summary>
    /// Off Android there is no Java: every call throws, as Unity does.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        private string m_className;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_className = className;
        }

        private Exception NotAvailable()
        {
            return new Exception("Android Java is not available on this platform (" + m_className + ")");
        }

        public void Call(string methodName, params object[] args) { throw NotAvailable(); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { throw NotAvailable(); }
        public void CallStatic(string methodName, params object[] args) { throw NotAvailable(); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { throw NotAvailable(); }
        public FieldType Get<FieldType>(string fieldName) { throw NotAvailable(); }
        public void Set<FieldType>(string fieldName, FieldType val) { throw NotAvailable(); }
        public FieldType GetStatic<FieldType>(string fieldName) { throw NotAvailable(); }
        public void SetStatic<FieldType>(string fieldName, FieldType val) { throw NotAvailable(); }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Empty here. Unity's UI Selectable derives from UIBehaviour and carries interactability,
    /// navigation and transition state, none of which this class has.
    /// </summary>
    public class Selectable : UnityEngine.MonoBehaviour
    {
    }
}
