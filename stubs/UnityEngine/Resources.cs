// Part of the stand-in for the Unity 4 engine (UnityEngine.dll): Resources, loading assets by extension from a Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private byte[] m_bytes;

        public TextAsset()
        {
            m_bytes = new byte[0];
        }

        internal TextAsset(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public string text
        {
            get { return new UTF8Encoding(false).GetString(m_bytes).TrimStart('\uFEFF'); }
        }

        public byte[] bytes
        {
            get { return (byte[])m_bytes.Clone(); }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public sealed class Resources
    {
        private static readonly string[] s_textExtensions = { ".txt", ".xml", ".srt", ".bytes", ".json", ".csv" };
        private static readonly string[] s_extensions = { ".txt", ".xml", ".srt", ".bytes", ".json", ".csv", ".png", ".jpg", ".jpeg", ".ttf", ".otf", ".wav" };

        private static string s_rootPath;
        private static Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        public static string rootPath
        {
            get
            {
                if (s_rootPath == null)
                {
                    s_rootPath = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory)
                        ?? Path.Combine(Directory.GetCurrentDirectory(), "Resources");
                }
                return s_rootPath;
            }
            set { s_rootPath = value; }
        }

        private static string FindRoot(string start)
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "Resources");
                if (Directory.Exists(candidate))
                {
                    return candidate;
                }
            }
            return null;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (string extension in s_extensions)
            {
                string file = FindFile(path + extension);
                if (file == null)
                {
                    continue;
                }
                Object asset;
                if (!s_cache.TryGetValue(file, out asset) || asset == null)
                {
                    asset = LoadFile(file, extension);
                    s_cache[file] = asset;
                }
                if (asset != null && systemTypeInstance.IsInstanceOfType(asset))
                {
                    return asset;
                }
            }
            return null;
        }

        // Exact path first, then a case-insensitive match per folder level.
        private static string FindFile(string relative)
        {
            string exact = Path.Combine(rootPath, relative);
            if (File.Exists(exact))
            {
                return exact;
            }
            string current = rootPath;
            string[] parts = relative.Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                if (!Directory.Exists(current))
                {
                    return null;
                }
                string match = null;
                IEnumerable<string> entries = i == parts.Length - 1 ? Directory.EnumerateFiles(current) : Directory.EnumerateDirectories(current);
                foreach (string entry in entries)
                {
                    if (string.Equals(Path.GetFileName(entry), parts[i], StringComparison.OrdinalIgnoreCase))
                    {
                        match = entry;
                        break;
                    }
                }
                if (match == null)
                {
                    return null;
                }
                current = match;
            }
            return current;
        }

        private static Object LoadFile(string file, string extension)
        {
            byte[] data = File.ReadAllBytes(file);
            Object asset;
            if (Array.IndexOf(s_textExtensions, extension) >= 0)
            {
                asset = new TextAsset(data);
            }
            else if (extension == ".ttf" || extension == ".otf")
            {
                // The font file's bytes are read but not used: the Font is created empty, unlike
                // Unity, which builds the font from the imported file.
                asset = new Font();
            }
            else if (extension == ".wav")
            {
                asset = AudioClip.FromWav(data);
            }
            else
            {
                Texture2D texture = new Texture2D(2, 2);
                if (!texture.LoadImage(data))
                {
                    return null;
                }
                asset = texture;
            }
            if (asset != null)
            {
                asset.name = Path.GetFileNameWithoutExtension(file);
            }
            return asset;
        }

        /// <summary>
        /// The assets loaded so far and the objects in the scenes that are of the type.
        /// </summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> result = new List<Object>(Object.FindObjectsOfType(type));
            foreach (Object asset in s_cache.Values)
            {
                if (asset != null && type.IsInstanceOfType(asset))
                {
                    result.Add(asset);
                }
            }
            return result.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded here: the cache keeps every asset and an AsyncOperation is
            // returned at once, unlike Unity, which frees the assets that nothing references.
            return new AsyncOperation();
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (KeyValuePair<string, Object> entry in s_cache)
            {
                if (ReferenceEquals(entry.Value, assetToUnload))
                {
                    // Only the cache entry is dropped, so the asset object stays usable and the
                    // next Load of its path builds a new one, unlike Unity, which frees the
                    // asset's loaded data.
                    s_cache.Remove(entry.Key);
                    break;
                }
            }
        }

        internal static void Reset()
        {
            s_cache.Clear();
        }
    }
}
