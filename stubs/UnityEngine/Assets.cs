// Stand-in for Unity's asset classes UnityEngine.Texture / Texture2D / Sprite / Material / Shader / AudioClip / TextAsset /
// ScriptableObject / ImageConversion (engine not available): blank placeholders with their names and plain values.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }

    public class Texture : Object
    {
        int w, h;
        public virtual int width { get { return w; } set { w = value; } }
        public virtual int height { get { return h; } set { h = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        internal byte[] encoded;
        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// mipChain is ignored in this stub.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
        }

        public TextureFormat format { get; private set; }
        /// <summary>
        /// Both properties build a new texture on each read in this stub, unlike Unity, which
        /// returns one shared built-in texture.
        /// </summary>
        public static Texture2D whiteTexture { get { Texture2D t = new Texture2D(4, 4); t.name = "UnityWhite"; return t; } }
        public static Texture2D blackTexture { get { Texture2D t = new Texture2D(4, 4); t.name = "UnityBlack"; return t; } }

        Color[] Pixels
        {
            get
            {
                if (pixels == null || pixels.Length != Math.Max(0, width * height))
                {
                    pixels = new Color[Math.Max(0, width * height)];
                    for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
                }
                return pixels;
            }
        }

        public Color GetPixel(int x, int y)
        {
            if (width <= 0 || height <= 0) return Color.white;
            // Out-of-range coordinates are always clamped here; Unity clamps or repeats them
            // according to wrapMode.
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return Pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            Pixels[y * width + x] = color;
            encoded = null;
        }

        public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
        public void SetPixels(Color[] colors) { if (colors != null && colors.Length == width * height) { pixels = (Color[])colors.Clone(); encoded = null; } }
        /// <summary>
        /// Empty in this stub: there is no GPU copy to upload, as Unity's Apply does.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int width, int height) { this.width = width; this.height = height; pixels = null; encoded = null; return true; }

        // the screen is not drawn here: a read gives the blank (white) pixels
        public void ReadPixels(Rect source, int destX, int destY) { encoded = null; }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { encoded = null; }

        internal byte[] Encode()
        {
            if (encoded != null) return (byte[])encoded.Clone();
            return Png.Encode(Math.Max(1, width), Math.Max(1, height), Pixels);
        }

        /// <summary>
        /// Only the size is read, and the bytes are kept for Encode to give back; the pixels reset
        /// to white, unlike Unity's LoadImage, which decodes the image into them.
        /// </summary>
        internal bool Decode(byte[] data)
        {
            int w, h;
            if (!Png.ReadSize(data, out w, out h)) return false;
            width = w;
            height = h;
            pixels = null;
            encoded = (byte[])data.Clone();
            return true;
        }
    }

    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(this Texture2D tex) { return tex.Encode(); }
        /// <summary>
        /// Both EncodeToJPG overloads return the PNG bytes of Encode in this stub, unlike Unity,
        /// which writes JPEG; quality is ignored.
        /// </summary>
        public static byte[] EncodeToJPG(this Texture2D tex) { return tex.Encode(); }
        public static byte[] EncodeToJPG(this Texture2D tex, int quality) { return tex.Encode(); }
        public static bool LoadImage(this Texture2D tex, byte[] data) { return data != null && tex.Decode(data); }
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable) { return LoadImage(tex, data); }
    }

    // a small PNG writer/reader for the placeholders' bytes
    static class Png
    {
        static readonly uint[] crcTable = MakeCrcTable();

        static uint[] MakeCrcTable()
        {
            uint[] t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }

        static uint Crc(byte[] type, byte[] data)
        {
            uint c = 0xFFFFFFFFu;
            foreach (byte b in type) c = crcTable[(c ^ b) & 0xFF] ^ (c >> 8);
            foreach (byte b in data) c = crcTable[(c ^ b) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }

        static void WriteBE(Stream s, uint v)
        {
            s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
            WriteBE(s, (uint)data.Length);
            s.Write(t, 0, 4);
            s.Write(data, 0, data.Length);
            WriteBE(s, Crc(t, data));
        }

        internal static byte[] Encode(int w, int h, Color[] pixels)
        {
            MemoryStream raw = new MemoryStream();
            for (int y = h - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++)
                {
                    Color32 c = pixels != null && pixels.Length == w * h ? (Color32)pixels[y * w + x] : new Color32(255, 255, 255, 255);
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            MemoryStream ihdr = new MemoryStream();
            WriteBE(ihdr, (uint)w);
            WriteBE(ihdr, (uint)h);
            ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", ihdr.ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        internal static bool ReadSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null) return false;
            if (d.Length >= 24 && d[0] == 137 && d[1] == 80 && d[2] == 78 && d[3] == 71)
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return w > 0 && h > 0;
            }
            // JPEG: find a start-of-frame marker
            if (d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte m = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (m >= 0xC0 && m <= 0xC3)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return w > 0 && h > 0;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    public sealed class Sprite : Object
    {
        public Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }
        /// <summary>
        /// Centred on the origin whatever the pivot, unlike Unity, whose sprite bounds shift with
        /// the pivot.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null) return null;
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture.name };
        }
        /// <summary>
        /// extrude and meshType are ignored in this stub.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot, pixelsPerUnit); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            Sprite s = Create(texture, rect, pivot, pixelsPerUnit);
            if (s != null) s.border = border;
            return s;
        }

        // a placeholder sprite with a name (Resources)
        internal static Sprite Placeholder(string name)
        {
            Texture2D t = new Texture2D(4, 4) { name = name };
            return new Sprite { texture = t, rect = new Rect(0, 0, 4, 4), pivot = new Vector2(2, 2), name = name };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here, unlike Unity, which returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name) { return name == null ? 0 : name.GetHashCode(); }
        public int maximumLOD { get; set; }
        public bool isSupported { get { return true; } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            if (source == null) return;
            shader = source.shader;
            foreach (var kv in source.props) props[kv.Key] = kv.Value;
            name = source.name;
            renderQueue = source.renderQueue;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; }
        public string[] shaderKeywords { get; set; } = new string[0];

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;

        /// <summary>
        /// True only for names set through a Set call on this material, unlike Unity, which answers
        /// from the shader's properties.
        /// </summary>
        public bool HasProperty(string name) { return props.ContainsKey(name); }
        public void SetColor(string name, Color value) { props[name] = value; }
        public Color GetColor(string name) { object v; return props.TryGetValue(name, out v) && v is Color ? (Color)v : Color.white; }
        public void SetFloat(string name, float value) { props[name] = value; }
        public float GetFloat(string name) { object v; return props.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public void SetInt(string name, int value) { props[name] = (float)value; }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetVector(string name, Vector4 value) { props[name] = value; }
        public Vector4 GetVector(string name) { object v; return props.TryGetValue(name, out v) && v is Vector4 ? (Vector4)v : Vector4.zero; }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) { object v; return props.TryGetValue(name, out v) ? v as Texture : null; }
        /// <summary>
        /// Both keyword calls do nothing in this stub, and shaderKeywords stays as it was set;
        /// Unity enables or disables the keyword on the material.
        /// </summary>
        public void EnableKeyword(string keyword) { }
        public void DisableKeyword(string keyword) { }
        public void CopyPropertiesFromMaterial(Material mat) { if (mat != null) foreach (var kv in mat.props) props[kv.Key] = kv.Value; }
    }

    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }

    public sealed class AudioClip : Object
    {
        public AudioClip() { }
        public float length { get; internal set; } = 1f;
        public int samples { get { return (int)(length * frequency); } }
        public int channels { get; internal set; } = 2;
        public int frequency { get; internal set; } = 44100;
        /// <summary>
        /// Always Loaded in this stub.
        /// </summary>
        public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f, channels = channels, frequency = frequency };
        }
    }

    public class TextAsset : Object
    {
        string content = "";
        byte[] data;

        public TextAsset() { }
        public TextAsset(string text) { content = text ?? ""; }

        public string text { get { return data != null ? System.Text.Encoding.UTF8.GetString(data) : content; } }
        public byte[] bytes { get { return data ?? System.Text.Encoding.UTF8.GetBytes(content); } }

        internal static TextAsset FromBytes(string name, byte[] bytes) { return new TextAsset { name = name, data = bytes }; }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(string className)
        {
            Type t = null;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = a.GetType(className);
                if (t != null) break;
            }
            return t == null ? null : CreateInstance(t);
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            StubEngine.CallAssetMessage(so, "Awake");
            StubEngine.CallAssetMessage(so, "OnEnable");
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }
}
