// Part of the stand-in for the Unity 4 engine (UnityEngine.dll): renderers, materials, textures, fonts, text meshes, meshes; values only, nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        DXT1 = 10,
        DXT5 = 12,
        RGBA4444 = 13,
        BGRA32 = 14
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public enum TextAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public class Shader : Object
    {
        private static Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        public int maximumLOD { get; set; }

        public bool isSupported
        {
            // Always true here; Unity reports whether the shader can run on the current hardware.
            get { return true; }
        }

        /// <summary>
        /// There are no shader files: the shader only keeps its name.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader shader;
            // Any name yields a shader here, cached by name; Unity returns null for a name it has
            // no shader for.
            if (!s_shaders.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader();
                shader.name = name;
                s_shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        private Shader m_shader;
        private Dictionary<string, float> m_floats = new Dictionary<string, float>();
        private Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        private Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();
        private Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
        private Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();

        public Material(Shader shader)
        {
            m_shader = shader;
            name = "";
        }

        public Material(Material source)
        {
            CopyPropertiesFromMaterial(source);
            m_shader = source.m_shader;
            name = source.name;
            renderQueue = source.renderQueue;
        }

        // Unity 4: a material from shader source text; the shader keeps only its name.
        public Material(string contents)
        {
            Match match = Regex.Match(contents ?? "", "Shader\\s*\"([^\"]*)\"");
            m_shader = Shader.Find(match.Success ? match.Groups[1].Value : "");
            name = "";
        }

        public Shader shader
        {
            get { return m_shader; }
            set { m_shader = value; }
        }

        public int renderQueue { get; set; } = -1;

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        public int passCount
        {
            // Always one here; Unity gives the shader's number of passes.
            get { return 1; }
        }

        public void SetFloat(string propertyName, float value) { m_floats[propertyName] = value; }
        public void SetInt(string propertyName, int value) { m_floats[propertyName] = value; }
        public void SetColor(string propertyName, Color color) { m_colors[propertyName] = color; }
        public void SetVector(string propertyName, Vector4 vector) { m_vectors[propertyName] = vector; }
        public void SetTexture(string propertyName, Texture texture) { m_textures[propertyName] = texture; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { m_offsets[propertyName] = offset; }
        public void SetTextureScale(string propertyName, Vector2 scale) { m_scales[propertyName] = scale; }

        public float GetFloat(string propertyName)
        {
            float value;
            return m_floats.TryGetValue(propertyName, out value) ? value : 0f;
        }

        public int GetInt(string propertyName)
        {
            return (int)GetFloat(propertyName);
        }

        public Color GetColor(string propertyName)
        {
            Color value;
            return m_colors.TryGetValue(propertyName, out value) ? value : Color.white;
        }

        public Vector4 GetVector(string propertyName)
        {
            Vector4 value;
            return m_vectors.TryGetValue(propertyName, out value) ? value : Vector4.zero;
        }

        public Texture GetTexture(string propertyName)
        {
            Texture value;
            return m_textures.TryGetValue(propertyName, out value) ? value : null;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 value;
            return m_offsets.TryGetValue(propertyName, out value) ? value : Vector2.zero;
        }

        public Vector2 GetTextureScale(string propertyName)
        {
            Vector2 value;
            return m_scales.TryGetValue(propertyName, out value) ? value : Vector2.one;
        }

        public bool HasProperty(string propertyName)
        {
            // Checks only values set on this material plus the two main names; Unity asks the
            // shader whether it declares the property.
            return m_floats.ContainsKey(propertyName) || m_colors.ContainsKey(propertyName) || m_vectors.ContainsKey(propertyName)
                || m_textures.ContainsKey(propertyName) || propertyName == "_Color" || propertyName == "_MainTex";
        }

        public bool SetPass(int pass)
        {
            return true;
        }

        public void CopyPropertiesFromMaterial(Material source)
        {
            m_floats = new Dictionary<string, float>(source.m_floats);
            m_colors = new Dictionary<string, Color>(source.m_colors);
            m_vectors = new Dictionary<string, Vector4>(source.m_vectors);
            m_textures = new Dictionary<string, Texture>(source.m_textures);
            m_offsets = new Dictionary<string, Vector2>(source.m_offsets);
            m_scales = new Dictionary<string, Vector2>(source.m_scales);
        }

        internal override Object CloneAsset()
        {
            return new Material(this);
        }
    }

    public class Texture : Object
    {
        public virtual int width { get { return 0; } set { } }
        public virtual int height { get { return 0; } set { } }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
    }

    public class Texture2D : Texture
    {
        private int m_width;
        private int m_height;
        private Color[] m_pixels;

        public Texture2D(int width, int height)
        {
            m_width = width;
            m_height = height;
            format = TextureFormat.RGBA32;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_width = width;
            m_height = height;
            this.format = format;
        }

        public override int width { get { return m_width; } set { m_width = value; } }
        public override int height { get { return m_height; } set { m_height = value; } }
        public TextureFormat format { get; private set; }
        /// <summary>
        /// Always one here, whatever mipmap flag the constructor got; Unity counts the mip levels.
        /// </summary>
        public int mipmapCount { get { return 1; } }

        /// <summary>
        /// Reads the image size from the PNG or JPEG header; the pixels are not decoded.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            int w;
            int h;
            if (!ImageHeader.TryRead(data, out w, out h))
            {
                return false;
            }
            m_width = w;
            m_height = h;
            // Pixels are dropped, so GetPixels then gives an image of default colors, where Unity
            // gives the decoded one.
            m_pixels = null;
            return true;
        }

        /// <summary>
        /// Does nothing here; Unity uploads the pixels to the graphics card.
        /// </summary>
        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
        }

        public bool Resize(int width, int height)
        {
            m_width = width;
            m_height = height;
            m_pixels = null;
            return true;
        }

        public Color[] GetPixels()
        {
            if (m_pixels == null)
            {
                m_pixels = new Color[m_width * m_height];
            }
            return (Color[])m_pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            m_pixels = (Color[])colors.Clone();
        }

        public Color GetPixel(int x, int y)
        {
            if (m_pixels == null || x < 0 || y < 0 || x >= m_width || y >= m_height)
            {
                return Color.clear;
            }
            return m_pixels[y * m_width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_width || y >= m_height)
            {
                return;
            }
            if (m_pixels == null)
            {
                m_pixels = new Color[m_width * m_height];
            }
            m_pixels[y * m_width + x] = color;
        }

        /// <summary>
        /// Nothing is rendered: a blank PNG of the texture's size.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            return Png.Blank(m_width, m_height);
        }

        public byte[] EncodeToJPG()
        {
            return EncodeToJPG(75);
        }

        /// <summary>
        /// The texture's pixels (blank unless set) as a JPEG, top row first as Unity writes it.
        /// </summary>
        public byte[] EncodeToJPG(int quality)
        {
            Color[] pixels = GetPixels();
            byte[] rgba = new byte[pixels.Length * 4];
            for (int y = 0; y < m_height; y++)
            {
                for (int x = 0; x < m_width; x++)
                {
                    Color32 c = pixels[(m_height - 1 - y) * m_width + x];
                    int i = (y * m_width + x) * 4;
                    rgba[i] = c.r;
                    rgba[i + 1] = c.g;
                    rgba[i + 2] = c.b;
                    rgba[i + 3] = c.a;
                }
            }
            MemoryStream output = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WriteJpg(rgba, m_width, m_height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, output, quality);
            return output.ToArray();
        }
    }

    public class Font : Object
    {
        private Material m_material;

        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }

        public Material material
        {
            get
            {
                if (m_material == null)
                {
                    m_material = new Material(Shader.Find("GUI/Text Shader"));
                    m_material.name = "Font Material";
                }
                return m_material;
            }
            set { m_material = value; }
        }

        public bool dynamic
        {
            get { return true; }
        }

        public int fontSize
        {
            get { return 0; }
        }
    }

    public class Renderer : Component
    {
        private Material[] m_materials = new Material[0];
        [NonSerialized] private bool m_instanced;

        public bool enabled { get; set; } = true;
        public bool castShadows { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        /// <summary>
        /// Only enabled and active here; Unity means seen by some camera.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        public Material sharedMaterial
        {
            get { return m_materials.Length > 0 ? m_materials[0] : null; }
            set
            {
                if (m_materials.Length == 0)
                {
                    m_materials = new Material[1];
                }
                m_materials[0] = value;
                m_instanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_materials.Clone(); }
            set
            {
                m_materials = value == null ? new Material[0] : (Material[])value.Clone();
                m_instanced = false;
            }
        }

        // As in Unity, reading material gives this renderer its own copy of the shared one.
        public Material material
        {
            get
            {
                Material shared = sharedMaterial;
                if (!m_instanced && shared != null)
                {
                    Material copy = new Material(shared);
                    copy.name = shared.name + " (Instance)";
                    m_materials[0] = copy;
                    m_instanced = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                m_instanced = true;
            }
        }

        public Material[] materials
        {
            get
            {
                _ = material;
                return sharedMaterials;
            }
            set
            {
                sharedMaterials = value;
                m_instanced = true;
            }
        }

        public Bounds bounds
        {
            get
            {
                // Rotation is ignored here: the box is the local one scaled and moved, while Unity
                // fits an axis-aligned box around the rotated mesh.
                Transform t = transform;
                Vector3 scale = Abs(t.lossyScale);
                TextMesh textMesh = GetComponent<TextMesh>();
                if (textMesh != null)
                {
                    return textMesh.MeasureBounds(t.position, scale);
                }
                MeshFilter filter = GetComponent<MeshFilter>();
                if (filter != null && filter.sharedMesh != null)
                {
                    Bounds local = filter.sharedMesh.bounds;
                    return new Bounds(t.position + Vector3.Scale(local.center, t.lossyScale), Vector3.Scale(local.size, scale));
                }
                return new Bounds(t.position, Vector3.zero);
            }
        }

        internal static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Mesh : Object
    {
        private Vector3[] m_vertices = new Vector3[0];
        private Bounds m_bounds;

        public Mesh()
        {
            name = "";
        }

        public Vector3[] vertices
        {
            get { return (Vector3[])m_vertices.Clone(); }
            set
            {
                m_vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        /// <summary>
        /// These arrays are kept and returned as they are, so editing a returned array edits the
        /// mesh; Unity hands out copies.
        /// </summary>
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        /// <summary>
        /// No check that indices are in range or come in threes, unlike Unity.
        /// </summary>
        public int[] triangles { get; set; } = new int[0];

        public int vertexCount
        {
            get { return m_vertices.Length; }
        }

        public Bounds bounds
        {
            get { return m_bounds; }
            set { m_bounds = value; }
        }

        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0)
            {
                m_bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Bounds b = new Bounds(m_vertices[0], Vector3.zero);
            foreach (Vector3 v in m_vertices)
            {
                b.Encapsulate(v);
            }
            m_bounds = b;
        }

        /// <summary>
        /// Does nothing here; Unity computes normals from the triangles.
        /// </summary>
        public void RecalculateNormals()
        {
        }

        public void Optimize()
        {
        }

        public void MarkDynamic()
        {
        }

        public void Clear()
        {
            m_vertices = new Vector3[0];
            uv = new Vector2[0];
            uv2 = new Vector2[0];
            normals = new Vector3[0];
            colors = new Color[0];
            colors32 = new Color32[0];
            triangles = new int[0];
            m_bounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        internal override Object CloneAsset()
        {
            Mesh copy = new Mesh();
            copy.vertices = m_vertices;
            copy.uv = (Vector2[])uv.Clone();
            copy.uv2 = (Vector2[])uv2.Clone();
            copy.normals = (Vector3[])normals.Clone();
            copy.colors = (Color[])colors.Clone();
            copy.colors32 = (Color32[])colors32.Clone();
            copy.triangles = (int[])triangles.Clone();
            copy.m_bounds = m_bounds;
            return copy;
        }
    }

    public class MeshFilter : Component
    {
        private Mesh m_mesh;

        /// <summary>
        /// Same mesh as sharedMesh here; Unity's mesh getter gives this filter its own copy on
        /// first read.
        /// </summary>
        public Mesh mesh
        {
            get { return m_mesh; }
            set { m_mesh = value; }
        }

        public Mesh sharedMesh
        {
            get { return m_mesh; }
            set { m_mesh = value; }
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public float characterSize { get; set; } = 1f;
        public float lineSpacing { get; set; } = 1f;
        public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
        public TextAlignment alignment { get; set; } = TextAlignment.Left;
        public Color color { get; set; } = Color.white;
        public float tabSize { get; set; } = 4f;
        public float offsetZ { get; set; }
        public bool richText { get; set; } = true;

        // Unity requires a renderer beside a TextMesh.
        internal override void OnAdded()
        {
            if (GetComponent<Renderer>() == null)
            {
                gameObject.AddComponent<MeshRenderer>();
            }
        }

        /// <summary>
        /// Measured as a fixed-width font would be: one characterSize per character and per line.
        /// </summary>
        internal Bounds MeasureBounds(Vector3 position, Vector3 scale)
        {
            string[] lines = (text ?? "").Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                longest = Mathf.Max(longest, line.TrimEnd('\r').Length);
            }
            float width = longest * characterSize * scale.x;
            float height = lines.Length * lineSpacing * characterSize * scale.y;
            int column = (int)anchor % 3;
            int row = (int)anchor / 3;
            float x = column == 0 ? width / 2f : (column == 1 ? 0f : -width / 2f);
            float y = row == 0 ? -height / 2f : (row == 1 ? 0f : height / 2f);
            return new Bounds(position + new Vector3(x, y, 0f), new Vector3(width, height, 0f));
        }
    }

    internal static class ImageHeader
    {
        public static bool TryRead(byte[] data, out int width, out int height)
        {
            width = 0;
            height = 0;
            if (data == null || data.Length < 24)
            {
                return false;
            }
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = ReadBigEndian(data, 16, 4);
                height = ReadBigEndian(data, 20, 4);
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length)
                {
                    if (data[i] != 0xFF)
                    {
                        i++;
                        continue;
                    }
                    byte marker = data[i + 1];
                    if (marker == 0xFF)
                    {
                        i++;
                        continue;
                    }
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = ReadBigEndian(data, i + 5, 2);
                        width = ReadBigEndian(data, i + 7, 2);
                        return true;
                    }
                    if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
                    {
                        i += 2;
                        continue;
                    }
                    i += 2 + ReadBigEndian(data, i + 2, 2);
                }
            }
            return false;
        }

        private static int ReadBigEndian(byte[] data, int offset, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | data[offset + i];
            }
            return value;
        }
    }

    internal static class Png
    {
        private static uint[] s_crcTable;

        /// <summary>
        /// A valid PNG of the given size, every pixel black (RGB, 8 bits).
        /// </summary>
        public static byte[] Blank(int width, int height)
        {
            width = Math.Max(width, 1);
            height = Math.Max(height, 1);
            MemoryStream output = new MemoryStream();
            output.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 2;
            WriteChunk(output, "IHDR", header);
            MemoryStream compressed = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++)
                {
                    zlib.Write(row, 0, row.Length);
                }
            }
            WriteChunk(output, "IDAT", compressed.ToArray());
            WriteChunk(output, "IEND", new byte[0]);
            return output.ToArray();
        }

        private static void WriteChunk(Stream output, string type, byte[] data)
        {
            byte[] length = new byte[4];
            WriteBigEndian(length, 0, (uint)data.Length);
            output.Write(length, 0, 4);
            byte[] body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
            {
                body[i] = (byte)type[i];
            }
            Array.Copy(data, 0, body, 4, data.Length);
            output.Write(body, 0, body.Length);
            byte[] crc = new byte[4];
            WriteBigEndian(crc, 0, Crc(body));
            output.Write(crc, 0, 4);
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static uint Crc(byte[] data)
        {
            if (s_crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                s_crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in data)
            {
                crc = s_crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }
    }
}
