// Stand-in for the Unity engine (host): textures with real pixels, sprites, clips, materials, text, Resources, AssetBundle and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Default = 7
    }

    public class Texture : Object
    {
        internal int w;
        internal int h;
        internal Color32[] pixels = new Color32[0];

        internal Texture() { }

        internal void Allocate(int width, int height)
        {
            w = Math.Max(0, width);
            h = Math.Max(0, height);
            pixels = new Color32[w * h];
            Array.Fill(pixels, new Color32(255, 255, 255, 255));
        }

        public virtual int width => w;
        public virtual int height => h;

        internal override Object CloneAsset()
        {
            Texture copy = (Texture)base.CloneAsset();
            copy.pixels = (Color32[])pixels.Clone();
            return copy;
        }
    }

    // Pixels are stored row by row from the bottom row (y = 0) up, blank (white) at first.
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// mipChain is ignored and no mipmaps are kept. In Unity, passing true gives the texture a
        /// mip chain.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Allocate(width, height);
        }

        public TextureFormat format { get; }

        public Color GetPixel(int x, int y)
        {
            if (w == 0 || h == 0)
            {
                return Color.clear;
            }
            return pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < w && y < h)
            {
                pixels[y * w + x] = color;
            }
        }

        public Color32[] GetPixels32() => (Color32[])pixels.Clone();

        public void SetPixels32(Color32[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }

        /// <summary>
        /// This is empty because GetPixel reads the same array that SetPixel writes. In Unity,
        /// Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }

        // Copies from RenderTexture.active (blank white when none is active).
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            RenderTexture rt = RenderTexture.active;
            int sx = (int)source.x, sy = (int)source.y;
            for (int j = 0; j < (int)source.height; j++)
            {
                for (int i = 0; i < (int)source.width; i++)
                {
                    int dx = destX + i, dy = destY + j;
                    if (dx < 0 || dy < 0 || dx >= w || dy >= h)
                    {
                        continue;
                    }
                    Color32 c = new Color32(255, 255, 255, 255);
                    int x = sx + i, y = sy + j;
                    if (rt != null && x >= 0 && y >= 0 && x < rt.w && y < rt.h)
                    {
                        c = rt.pixels[y * rt.w + x];
                    }
                    pixels[dy * w + dx] = c;
                }
            }
        }

        // Not a real JPEG: a small header ("SIMG", width, height) and the RGBA bytes.
        public byte[] EncodeToJPG(int quality) => Encode();

        byte[] Encode()
        {
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            bw.Write(Encoding.ASCII.GetBytes("SIMG"));
            bw.Write(w);
            bw.Write(h);
            foreach (Color32 c in pixels)
            {
                bw.Write(c.r);
                bw.Write(c.g);
                bw.Write(c.b);
                bw.Write(c.a);
            }
            return ms.ToArray();
        }

        internal static Texture2D Placeholder(string name)
        {
            return new Texture2D(100, 100) { name = name };
        }
    }

    public sealed class RenderTexture : Texture
    {
        internal RenderTexture(int width, int height) { Allocate(width, height); }

        public static RenderTexture active { get; set; }
        public bool autoGenerateMips { get; set; } = true;

        static readonly List<RenderTexture> pool = new List<RenderTexture>();

        static RenderTexture() { FrameDriver.Resetting += delegate { pool.Clear(); }; }

        // As in the engine's pool, a released temporary of the same size is handed out again.
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            // Only the size is matched here, and depthBuffer and format are ignored. Unity's pool
            // also requires those to match before it reuses a texture.
            RenderTexture rt = pool.Find(t => t.width == width && t.height == height);
            if (rt is null)
            {
                return new RenderTexture(width, height);
            }
            pool.Remove(rt);
            return rt;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp is not null && !pool.Contains(temp))
            {
                pool.Add(temp);
            }
        }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite
            {
                texture = texture, rect = rect, pivot = pivot, name = texture is null ? "" : texture.name
            };
        }

        internal static Sprite Whole(Texture2D texture)
            => Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    public sealed class AudioClip : Object
    {
        public delegate void PCMReaderCallback(float[] data);

        public delegate void PCMSetPositionCallback(int position);

        float[] data = new float[0];

        AudioClip() { }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name, samples = lengthSamples, channels = channels, frequency = frequency,
                data = new float[Math.Max(0, lengthSamples * channels)]
            };
        }

        // A silent one-second clip (a sound asked for by path).
        internal static AudioClip Silent(string name) => Create(name, 44100, 1, 44100, false);

        public bool GetData(float[] target, int offsetSamples)
        {
            int start = offsetSamples * channels;
            int n = Math.Max(0, Math.Min(target.Length, data.Length - start));
            Array.Copy(data, start, target, 0, n);
            return true;
        }

        public bool SetData(float[] source, int offsetSamples)
        {
            int start = offsetSamples * channels;
            int n = Math.Max(0, Math.Min(source.Length, data.Length - start));
            Array.Copy(source, 0, data, start, n);
            return true;
        }

        internal override Object CloneAsset()
        {
            AudioClip copy = (AudioClip)base.CloneAsset();
            copy.data = (float[])data.Clone();
            return copy;
        }
    }

    public class Material : Object
    {
        internal Material(string name) { this.name = name; }
    }

    public class TextAsset : Object
    {
        readonly byte[] content;

        internal TextAsset(byte[] bytes, string name)
        {
            content = bytes;
            this.name = name;
        }

        public string text => WWW.Decode(content);
        public override string ToString() => text;
    }

    // What FrameDriver.SetResource put under a path; else blank images, silent clips, new materials.
    public static class Resources
    {
        static readonly Dictionary<string, Object> made = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        internal static string Key(string path) => (path ?? "").Replace('\\', '/').Trim('/');

        internal static void ClearCache() { made.Clear(); }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type type)
        {
            Object set = FrameDriver.GetResource(path);
            if (set != null)
            {
                if (type.IsInstanceOfType(set))
                {
                    return set;
                }
                if (type == typeof(Sprite) && set is Texture2D tex)
                {
                    return Made(path, type, () => Sprite.Whole(tex));
                }
                if (type.IsAssignableFrom(typeof(Texture2D)) && set is Sprite sprite)
                {
                    return sprite.texture;
                }
                return null;
            }
            // A path with nothing set under it yields a placeholder asset here. Unity returns null
            // when no resource exists at the path.
            string name = Key(path);
            if (type == typeof(Sprite))
            {
                return Made(path, type, () => Sprite.Whole(Texture2D.Placeholder(name)));
            }
            if (type == typeof(Texture2D) || type == typeof(Texture))
            {
                return Made(path, typeof(Texture2D), () => Texture2D.Placeholder(name));
            }
            if (type == typeof(AudioClip))
            {
                return Made(path, type, () => AudioClip.Silent(name));
            }
            if (type == typeof(Material))
            {
                return Made(path, type, () => new Material(name));
            }
            return null;
        }

        static Object Made(string path, Type type, Func<Object> make)
        {
            string key = Key(path) + "|" + type.Name;
            if (!made.TryGetValue(key, out Object o) || !o)
            {
                made[key] = o = make();
            }
            return o;
        }

        /// <summary>
        /// This does nothing here. In Unity it frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation().Done();
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle bundle;

        public AssetBundle assetBundle => bundle;
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        internal Object loaded;

        public Object asset => loaded;
    }

    // A plain zip archive; entries are found by name, case-insensitive, with or without folder and extension.
    public sealed class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        readonly List<string> order = new List<string>();
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        AssetBundle() { }

        internal static AssetBundle FromBytes(byte[] data, string name)
        {
            try
            {
                var bundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(name ?? "") };
                using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/"))
                        {
                            continue;
                        }
                        var ms = new MemoryStream();
                        using (Stream s = e.Open())
                        {
                            s.CopyTo(ms);
                        }
                        string key = e.FullName.Replace('\\', '/');
                        if (!bundle.entries.ContainsKey(key))
                        {
                            bundle.order.Add(key);
                        }
                        bundle.entries[key] = ms.ToArray();
                    }
                }
                return bundle;
            }
            catch (InvalidDataException)
            {
                Debug.LogError("Failed to read data for the AssetBundle '" + name + "'.");
                return null;
            }
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return FromBytes(File.ReadAllBytes(path), path);
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            // The file is read at once, before the request is returned. In Unity the loading goes
            // on in the background.
            var request = new AssetBundleCreateRequest { bundle = LoadFromFile(path) };
            request.NextFrame();
            return request;
        }

        internal byte[] ReadEntry(string name)
        {
            string key = Resolve(name);
            return key == null ? null : entries[key];
        }

        static string StripExt(string n)
        {
            int dot = n.LastIndexOf('.');
            return dot > n.LastIndexOf('/') ? n.Substring(0, dot) : n;
        }

        string Resolve(string name)
        {
            if (string.IsNullOrEmpty(name) || destroyed)
            {
                return null;
            }
            string q = name.Replace('\\', '/').Trim('/').ToLowerInvariant();
            if (entries.ContainsKey(q))
            {
                return order.Find(e => string.Equals(e, q, StringComparison.OrdinalIgnoreCase));
            }
            foreach (string e in order)
            {
                string n = e.ToLowerInvariant();
                string file = Path.GetFileName(n);
                if (file == q || StripExt(n) == q || StripExt(file) == q || n.EndsWith("/" + q)
                    || StripExt(n).EndsWith("/" + q))
                {
                    return e;
                }
            }
            return null;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        public Object LoadAsset(string name, Type type)
        {
            string key = Resolve(name);
            if (key == null)
            {
                return null;
            }
            Object asset = Make(key, type == typeof(Sprite));
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            return LoadAssetAsync(name, typeof(T));
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var request = new AssetBundleRequest { loaded = LoadAsset(name, type) };
            request.NextFrame();
            return request;
        }

        public Object[] LoadAllAssets()
        {
            var all = new List<Object>();
            foreach (string e in order)
            {
                all.Add(Make(e, false));
            }
            return all.ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in assets.Values)
                {
                    FrameDriver.DestroyNow(o, false);
                }
            }
            assets.Clear();
            destroyed = true;
        }

        Object Make(string entry, bool asSprite)
        {
            string ext = Path.GetExtension(entry).ToLowerInvariant();
            string baseName = Path.GetFileNameWithoutExtension(entry);
            bool image = ext == ".png" || ext == ".jpg" || ext == ".jpeg";
            string key = entry + (image && asSprite ? "|sprite" : "");
            if (assets.TryGetValue(key, out Object found) && found)
            {
                return found;
            }
            Object asset;
            // Image and sound entries ignore their stored bytes and give a placeholder or silence.
            // In Unity the stored asset itself is returned.
            if (image)
            {
                asset = asSprite ? Sprite.Whole(Texture2D.Placeholder(baseName)) : Texture2D.Placeholder(baseName);
            }
            else if (ext == ".mp3" || ext == ".wav" || ext == ".ogg")
            {
                asset = AudioClip.Silent(baseName);
            }
            else if (ext == ".prefab")
            {
                asset = new GameObject(baseName) { isAsset = true };
            }
            else
            {
                asset = new TextAsset(entries[entry], baseName);
            }
            assets[key] = asset;
            return asset;
        }
    }

    // file:// URLs and plain paths are read at once; http(s) goes through HttpClient on a background task (15 s timeout).
    public class WWW
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        readonly Task<(byte[], string)> request;
        byte[] result;
        string failure;
        AssetBundle bundle;

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                request = Fetch(url);
                return;
            }
            string path = url;
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                path = url.Substring(5).TrimStart('/');
                path = path.Length > 1 && path[1] == ':' ? path : "/" + path;
            }
            if (File.Exists(path))
            {
                result = File.ReadAllBytes(path);
            }
            else
            {
                failure = "Couldn't open file " + path;
            }
        }

        static async Task<(byte[], string)> Fetch(string url)
        {
            try
            {
                using (HttpResponseMessage response = await http.GetAsync(url).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    string error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                    return (body, error);
                }
            }
            catch (Exception e)
            {
                return (new byte[0], e.GetBaseException().Message);
            }
        }

        void Settle()
        {
            if (request != null && request.IsCompleted && result == null && failure == null)
            {
                (result, failure) = request.Result;
            }
        }

        public string url { get; }
        // Frames run faster than the network: a pending request is given up to 100 ms of real time per query,
        // so that a local server's answer arrives within a frame or two of frame time.
        public bool isDone => request == null || request.IsCompleted || request.Wait(100);

        public byte[] bytes
        {
            get
            {
                Settle();
                return result ?? new byte[0];
            }
        }

        public string error
        {
            get
            {
                Settle();
                return failure;
            }
        }

        public string text => Decode(bytes);

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle is null && isDone && bytes.Length > 0)
                {
                    bundle = AssetBundle.FromBytes(bytes, url);
                }
                return bundle;
            }
        }

        internal static string Decode(byte[] data)
        {
            if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
            {
                return Encoding.UTF8.GetString(data, 3, data.Length - 3);
            }
            return Encoding.UTF8.GetString(data);
        }
    }
}
