// Stand-in for the Unity engine (not the engine itself): Resources, sprites, renderers, the camera,
// textures and sound. There is no renderer: a camera renders a blank picture.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Loads from the game's Resources folder beside the program: TextAsset from .json, Sprite from
    /// .png, AudioClip from .wav and ScriptableObjects from .json with their fields; null where there
    /// is no such file. A path loads once and then comes from the cache.
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<(Type, string), Object> Cache = new Dictionary<(Type, string), Object>();

        public static T Load<T>(string path) where T : Object
        {
            if (!Cache.TryGetValue((typeof(T), path), out Object asset)) Cache[(typeof(T), path)] = asset = Read(typeof(T), path);
            return (T)asset;
        }

        private static Object Read(Type type, string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path) + (type == typeof(Sprite) ? ".png" : type == typeof(AudioClip) ? ".wav" : ".json");
            if (!File.Exists(file)) return null;
            string name = Path.GetFileName(path);
            if (type == typeof(Sprite))
            {
                byte[] png = File.ReadAllBytes(file);
                return new Sprite { name = name, real = true, rect = new Rect(0, 0, BigEndian(png, 16), BigEndian(png, 20)) };
            }
            if (type == typeof(AudioClip)) return new AudioClip { name = name, length = WavLength(File.ReadAllBytes(file)) };
            if (type == typeof(TextAsset)) return new TextAsset { name = name, text = File.ReadAllText(file) };
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            using JsonDocument json = JsonDocument.Parse(File.ReadAllText(file));
            foreach (JsonProperty p in json.RootElement.EnumerateObject())
            {
                var field = type.GetField(p.Name);
                // A field the type lacks means the file holds another kind of asset.
                if (field == null) return null;
                field.SetValue(asset, Value(field.FieldType, p.Value));
            }
            return asset;
        }

        private static object Value(Type type, JsonElement e)
        {
            if (type == typeof(Color32)) return new Color32(e[0].GetByte(), e[1].GetByte(), e[2].GetByte(), e[3].GetByte());
            if (type == typeof(Sprite)) return Load<Sprite>(e.GetString());
            if (type == typeof(Sprite[])) return e.EnumerateArray().Select(s => Load<Sprite>(s.GetString())).ToArray();
            return e.GetString();
        }

        private static int BigEndian(byte[] b, int at) => b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];

        /// <summary>
        /// The data chunk's size over the format's bytes a second.
        /// </summary>
        private static float WavLength(byte[] wav)
        {
            int at = 12;
            while (Encoding.ASCII.GetString(wav, at, 4) != "data") at += 8 + BitConverter.ToInt32(wav, at + 4);
            return BitConverter.ToInt32(wav, at + 4) / (float)BitConverter.ToInt32(wav, 28);
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    /// <summary>
    /// A picture. One made with new Sprite() has no image behind it and compares equal to null.
    /// </summary>
    public class Sprite : Object
    {
        internal bool real;
        public Rect rect;
        public Texture2D texture { get; private set; }
        internal override bool Alive => real && base.Alive;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
            => new Sprite { name = texture.name, real = true, rect = rect, texture = texture };
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class BoxCollider2D : Behaviour
    {
    }

    public enum TextureFormat { RGB24 }

    /// <summary>
    /// A render target; with no renderer its pixels stay black.
    /// </summary>
    public class RenderTexture : Object
    {
        public static RenderTexture active;
        public readonly int width, height;
        internal readonly Color32[] pixels;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }
    }

    public class Texture2D : Object
    {
        public readonly int width, height;
        private readonly Color32[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        /// <summary>
        /// Copies the source rect of the active render texture to (destX, destY).
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
            {
                for (int x = 0; x < (int)source.width && destX + x < width; x++)
                {
                    pixels[(destY + y) * width + destX + x] = rt.pixels[((int)source.y + y) * rt.width + (int)source.x + x];
                }
            }
        }

        public void Apply()
        {
        }

        /// <summary>
        /// An RGB PNG of the texture's size, top row first.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = pixels[y * width + x];
                        z.Write(new[] { c.r, c.g, c.b });
                    }
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", Be(width).Concat(Be(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static byte[] Be(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        private static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            png.Write(Be(data.Length));
            png.Write(body);
            png.Write(Be((int)~crc));
        }
    }

    /// <summary>
    /// An orthographic camera over the whole screen.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public RenderTexture targetTexture;
        public static Camera main => Engine.Behaviours.OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled);
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
        private float UnitsPerPixel => 2 * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
        }

        /// <summary>
        /// There is no renderer: the target texture keeps its blank pixels.
        /// </summary>
        public void Render()
        {
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>
    /// Reports each sound on standard output; it is playing until the longest clip started ends.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private float playingUntil = -1;
        public bool isPlaying => Time.time < playingUntil;

        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log("sound: " + clip.name);
            playingUntil = Math.Max(playingUntil, Time.time + clip.length);
        }
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder;
    }
}
