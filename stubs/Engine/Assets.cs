// Stand-in for Unity's asset types (TextAsset, Texture2D, Sprite, AudioClip, MovieTexture,
// AssetBundle), written for this project. No pixels or samples are decoded: an image keeps the
// size read from its PNG or JPEG header, a clip the length read from its WAV header.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? string.Empty); }
        internal TextAsset(byte[] bytes, string name) { m_bytes = bytes; this.name = name; }
        public string text
        {
            get
            {
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }
        public byte[] bytes { get { return m_bytes; } }
    }

    /// <summary>
    /// Only ARGB32 is declared here; Unity's TextureFormat has many more values.
    /// </summary>
    public enum TextureFormat { ARGB32 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The format and mipmap arguments are ignored here; a Unity texture keeps its format and
        /// builds mipmaps when mipmap is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        /// <summary>Takes the size from a PNG or JPEG header; false when the data is neither.</summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ReadSize(data, out w, out h)) return false;
            width = w; height = h;
            return true;
        }

        internal static bool ReadSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24) return false;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d[0] != 0xFF || d[1] != 0xD8) return false;
            for (int i = 2; i + 9 < d.Length;)
            {
                if (d[i] != 0xFF) { i++; continue; }
                int marker = d[i + 1], len = (d[i + 2] << 8) | d[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = (d[i + 5] << 8) | d[i + 6];
                    w = (d[i + 7] << 8) | d[i + 8];
                    return true;
                }
                i += 2 + len;
            }
            return false;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        /// <summary>
        /// The stream argument is ignored here; in Unity it makes the clip a streamed one.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
        }

        /// <summary>A clip from WAV bytes, its length from the header; null when the data is no WAV.</summary>
        internal static AudioClip FromWav(byte[] d, string name)
        {
            if (d == null || d.Length < 44 || Encoding.ASCII.GetString(d, 0, 4) != "RIFF" || Encoding.ASCII.GetString(d, 8, 4) != "WAVE") return null;
            int channels = 1, rate = 44100, bits = 16;
            for (int i = 12; i + 8 <= d.Length;)
            {
                string id = Encoding.ASCII.GetString(d, i, 4);
                int size = BitConverter.ToInt32(d, i + 4);
                if (id == "fmt ") { channels = BitConverter.ToInt16(d, i + 10); rate = BitConverter.ToInt32(d, i + 12); bits = BitConverter.ToInt16(d, i + 22); }
                if (id == "data") return Create(name, size / Math.Max(1, channels * bits / 8), channels, rate, false);
                i += 8 + size + (size & 1);
            }
            return null;
        }
    }

    /// <summary>
    /// Empty in this stub, unlike Unity's MovieTexture, which has playback members such as Play,
    /// Stop, isPlaying and duration.
    /// </summary>
    public sealed class MovieTexture : Texture
    {
    }

    /// <summary>A bundle holds named assets; the stand-in's bundles are built by the host part.</summary>
    public sealed class AssetBundle : Object
    {
        internal readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>();
        public void Add(string assetName, Object asset) { m_assets[assetName] = asset; }
        public Object LoadAsset(string assetName, Type type)
        {
            Object o;
            return m_assets.TryGetValue(assetName, out o) && type.IsInstanceOfType(o) ? o : null;
        }
        public string[] GetAllAssetNames() { return new List<string>(m_assets.Keys).ToArray(); }
    }
}
