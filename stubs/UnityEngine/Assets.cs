// Stand-in for Unity's assets and storage: Resources (files under EngineHost.ResourcesFolder),
// TextAsset, Texture2D, Sprite, AudioClip, AudioSource and PlayerPrefs (a file in EngineHost.SaveFolder).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textExtensions = { ".txt", ".text", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };
        static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg" };
        static readonly string[] audioExtensions = { ".wav", ".mp3", ".ogg" };

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type type)
        {
            string dir = Path.Combine(EngineHost.ResourcesFolder ?? ".", Path.GetDirectoryName(path) ?? "");
            string name = Path.GetFileName(path);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string file = Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase) && Fits(f, type));
            return file == null ? null : Make(file, type);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(EngineHost.ResourcesFolder ?? ".", path);
            if (!Directory.Exists(dir))
            {
                return new T[0];
            }
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Where(f => Fits(f, typeof(T))).Select(f => (T)Make(f, typeof(T))).ToArray();
        }

        static Type Kind(string file)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            return textExtensions.Contains(ext) ? typeof(TextAsset) : imageExtensions.Contains(ext) ? typeof(Texture2D) : audioExtensions.Contains(ext) ? typeof(AudioClip) : null;
        }

        static bool Fits(string file, Type type)
        {
            Type kind = Kind(file);
            return kind != null && (type == typeof(Sprite) ? kind == typeof(Texture2D) : type.IsAssignableFrom(kind));
        }

        static Object Make(string file, Type type)
        {
            string key = file + "|" + (type == typeof(Sprite) ? "sprite" : "asset");
            if (cache.TryGetValue(key, out Object cached) && cached != null)
            {
                return cached;
            }
            byte[] bytes = File.ReadAllBytes(file);
            string name = Path.GetFileNameWithoutExtension(file);
            Type kind = Kind(file);
            Object asset;
            if (type == typeof(Sprite))
            {
                Texture2D texture = (Texture2D)Make(file, typeof(Texture2D));
                asset = new Sprite { texture = texture, rect = new Rect(0, 0, texture.width, texture.height) };
            }
            else if (kind == typeof(TextAsset))
            {
                asset = new TextAsset(bytes);
            }
            else if (kind == typeof(Texture2D))
            {
                bool png = bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
                // A JPEG or other non-PNG image gets a 1×1 texture in this stub, while Unity gives
                // an imported image its real width and height; only a PNG has its size read from
                // its header.
                asset = png ? new Texture2D(BigEndian(bytes, 16), BigEndian(bytes, 20)) : new Texture2D(1, 1);
            }
            else
            {
                // Only a WAV file gets a length here, its data size over its byte rate as read
                // from a plain 44-byte header; an MP3 or Ogg file gets length 0 in this stub,
                // while Unity reports the real duration of any imported clip.
                bool wav = bytes.Length >= 44 && Encoding.ASCII.GetString(bytes, 0, 4) == "RIFF" && BitConverter.ToInt32(bytes, 28) > 0;
                asset = new AudioClip { length = wav ? BitConverter.ToInt32(bytes, 40) / (float)BitConverter.ToInt32(bytes, 28) : 0f };
            }
            asset.name = name;
            cache[key] = asset;
            return asset;
        }

        static int BigEndian(byte[] b, int i)
        {
            return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public string text => Encoding.UTF8.GetString(data);

        public byte[] bytes => data;
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public class Texture2D : Object
    {
        Color[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat = TextureFormat.RGBA32, bool mipChain = true)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
        }

        public int width { get; }
        public int height { get; }
        public TextureFormat format { get; }

        Color[] Pixels => pixels ?? (pixels = new Color[Math.Max(1, width * height)]);

        int Index(int x, int y)
        {
            return ((y % height + height) % height) * width + (x % width + width) % width;
        }

        public Color GetPixel(int x, int y)
        {
            return Pixels[Index(x, y)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            Pixels[Index(x, y)] = color;
        }

        /// <summary>
        /// The covered area is filled with black instead of being copied from the screen or the
        /// active render texture as Unity does.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int y = 0; y < source.height && destY + y < height; y++)
            {
                for (int x = 0; x < source.width && destX + x < width; x++)
                {
                    SetPixel(destX + x, destY + y, Color.black);
                }
            }
        }

        /// <summary>
        /// Does nothing in this stub; in Unity, Apply uploads the changed pixels to the graphics
        /// card.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }

    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public sealed class AudioSource : Behaviour
    {
        double startTime;
        double oneShotUntil;
        bool playing;

        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public bool loop { get; set; }

        public bool isPlaying => (playing && clip != null && (loop || Time.now - startTime < clip.length)) || Time.now < oneShotUntil;

        public void Play()
        {
            playing = clip != null;
            startTime = Time.now;
        }

        public void Stop()
        {
            playing = false;
        }

        /// <summary>
        /// Plays no sound and ignores volumeScale; it only keeps isPlaying true until the clip's
        /// length has passed.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            oneShotUntil = oneShot == null ? oneShotUntil : Math.Max(oneShotUntil, Time.now + oneShot.length);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, KeyValuePair<char, string>> data;
        static string loadedFrom;

        static string FilePath => EngineHost.SaveFolder == null ? null : Path.Combine(EngineHost.SaveFolder, "PlayerPrefs.txt");

        static Dictionary<string, KeyValuePair<char, string>> Data
        {
            get
            {
                if (data == null || loadedFrom != FilePath)
                {
                    Reload();
                }
                return data;
            }
        }

        internal static void Reload()
        {
            data = new Dictionary<string, KeyValuePair<char, string>>();
            loadedFrom = FilePath;
            if (loadedFrom == null || !File.Exists(loadedFrom))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(loadedFrom, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length == 3 && parts[0].Length == 1)
                {
                    data[Unescape(parts[1])] = new KeyValuePair<char, string>(parts[0][0], Unescape(parts[2]));
                }
            }
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i];
                    c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        static void Set(string key, char kind, string value)
        {
            Data[key] = new KeyValuePair<char, string>(kind, value ?? "");
            // Every change is written to the file at once in this stub, while Unity keeps changes
            // in memory until Save is called or the application quits.
            Save();
        }

        static string Get(string key, char kind)
        {
            return Data.TryGetValue(key, out KeyValuePair<char, string> entry) && entry.Key == kind ? entry.Value : null;
        }

        public static void SetString(string key, string value)
        {
            Set(key, 's', value);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, 's') ?? defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value = Get(key, 'i');
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string value = Get(key, 'f');
            return value == null ? defaultValue : float.Parse(value, CultureInfo.InvariantCulture);
        }

        public static bool HasKey(string key)
        {
            return Data.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Data.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Data.Clear();
            Save();
        }

        public static void Save()
        {
            if (FilePath == null)
            {
                return;
            }
            Directory.CreateDirectory(EngineHost.SaveFolder);
            File.WriteAllLines(FilePath, Data.Select(e => e.Value.Key + "\t" + Escape(e.Key) + "\t" + Escape(e.Value.Value)), new UTF8Encoding(false));
        }
    }
}
