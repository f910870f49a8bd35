// Stand-in for UnityEngine's Shader, Material, textures, meshes, renderers, Graphics and Light
// (Unity is not on this machine): nothing is drawn; materials keep the values set on them and
// Shader keeps its global values, so a test can read what a script handed to the renderer.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, object> _globals = new Dictionary<string, object>();

        /// <summary>
        /// This never gives null; Unity's Shader.Find returns null when no shader has that name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }

        public static void SetGlobalFloat(string name, float value) { _globals[name] = value; }
        public static void SetGlobalVector(string name, Vector4 value) { _globals[name] = value; }
        public static void SetGlobalColor(string name, Color value) { _globals[name] = value; }

        public static float GetGlobalFloat(string name) { return Global<float>(name); }
        public static Vector4 GetGlobalVector(string name) { return Global<Vector4>(name); }

        static T Global<T>(string name)
        {
            object v;
            return _globals.TryGetValue(name, out v) && v is T ? (T)v : default(T);
        }

        internal static void Reset() { _globals.Clear(); }
    }

    // A material's properties are the values set on it; HasProperty tells whether one was set.
    public class Material : Object
    {
        Dictionary<string, object> _values = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _values = new Dictionary<string, object>(source._values);
        }

        public Shader shader { get; set; }

        /// <summary>
        /// Unity answers from the properties the shader declares, so a declared property counts
        /// even if never set, and setting an undeclared one does not make it count.
        /// </summary>
        public bool HasProperty(string name) { return _values.ContainsKey(name); }

        public void SetFloat(string name, float value) { _values[name] = value; }
        public void SetVector(string name, Vector4 value) { _values[name] = value; }
        public void SetColor(string name, Color value) { _values[name] = value; }
        public void SetTexture(string name, Texture value) { _values[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { _values[name + "_Offset"] = value; }
        public void SetTextureScale(string name, Vector2 value) { _values[name + "_Scale"] = value; }

        public float GetFloat(string name) { return Get<float>(name); }
        public Color GetColor(string name) { return Get<Color>(name); }

        T Get<T>(string name)
        {
            object v;
            return _values.TryGetValue(name, out v) && v is T ? (T)v : default(T);
        }

        internal override Object CloneAsset() { return new Material(this); }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    // Its pixels start clear; what ReadPixels reads of the screen is black, as nothing is drawn;
    // EncodeToPNG writes them as a real PNG file.
    public class Texture2D : Texture
    {
        Color[] _pixels;

        /// <summary>
        /// format and mipChain are ignored; every texture keeps one Color per pixel, whereas Unity
        /// stores the pixels in the given format and builds mip levels when mipChain is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    if (destX + x < width && destY + y < height) _pixels[(destY + y) * width + destX + x] = Color.black;
        }

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = _pixels[y * width + x];
                    raw.WriteByte(Byte(c.r));
                    raw.WriteByte(Byte(c.g));
                    raw.WriteByte(Byte(c.b));
                    raw.WriteByte(Byte(c.a));
                }
            }
            MemoryStream packed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Fastest, true)) raw.WriteTo(z);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte Byte(float f) { return (byte)(Mathf.Clamp01(f) * 255f + 0.5f); }

        static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] b = new byte[data.Length + 12];
            BigEndian(b, 0, data.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
            Array.Copy(data, 0, b, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < b.Length - 4; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BigEndian(b, b.Length - 4, (int)~crc);
            s.Write(b, 0, b.Length);
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        public RenderTextureFormat format { get; private set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            // A new texture each call, and ReleaseTemporary does nothing; Unity keeps released
            // temporaries in a pool and may hand back one of the same size and format.
            return new RenderTexture(width, height, depthBuffer, format);
        }

        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // rect and pivot are ignored here; in Unity they set the sprite's area of the texture
            // and its pivot.
            return new Sprite { texture = texture };
        }
    }

    public sealed class Mesh : Object
    {
        /// <summary>
        /// The getter hands out the stored array itself, so changing its elements changes the mesh
        /// and what MeshCollider sees; Unity's Mesh.vertices returns a copy, so changes count only
        /// once they are assigned back.
        /// </summary>
        public Vector3[] vertices { get; set; }
        public int[] triangles { get; set; }
        public Vector2[] uv { get; set; }
        public Vector2[] uv2 { get; set; }

        public Mesh()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = uv2 = new Vector2[0];
        }
    }

    public sealed class MeshFilter : Component { }

    // material and materials hand each renderer its own copy the first time, as Unity does;
    // sharedMaterial is the asset itself. A copy made by Instantiate makes its own copies again.
    public class Renderer : Component
    {
        Material[] _shared = new Material[0];
        int _instancedBy;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return _shared.Length > 0 ? _shared[0] : null; }
            set { _shared = new[] { value }; _instancedBy = 0; }
        }

        // A renderer without a material gets a blank one.
        public Material material
        {
            get
            {
                if (_shared.Length == 0) _shared = new[] { new Material((Shader)null) };
                return materials[0];
            }
        }

        public Material[] materials
        {
            get
            {
                if (_instancedBy != GetInstanceID())
                {
                    Material[] own = new Material[_shared.Length];
                    for (int i = 0; i < own.Length; i++)
                    {
                        if (_shared[i] == null) continue;
                        own[i] = new Material(_shared[i]);
                        own[i].name = _shared[i].name + " (Instance)";
                    }
                    _shared = own;
                    _instancedBy = GetInstanceID();
                }
                return (Material[])_shared.Clone();
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class Light : Behaviour { }
}
