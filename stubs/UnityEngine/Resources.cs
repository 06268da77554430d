// Stand-in for the Unity engine's Resources and its assets (TextAsset, Texture, Texture2D,
// AudioClip). Files are read from the Resources folder beside the build (any extension, name
// matched without case); prefabs come from the builders the player registers.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Func<GameObject>> PREFAB_BUILDERS = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> PREFABS = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> ASSETS = new Dictionary<string, Object>();
        static Dictionary<string, string> _files;

        /// <summary>Not Unity's: the player registers how each prefab is built.</summary>
        public static void RegisterPrefab(string in_name, Func<GameObject> in_builder)
        {
            PREFAB_BUILDERS[in_name] = in_builder;
        }

        public static T Load<T>(string in_path) where T : Object
        {
            return (T)Load(in_path, typeof(T));
        }

        public static Object Load(string in_path, Type in_type)
        {
            if (typeof(GameObject) == in_type || typeof(Component).IsAssignableFrom(in_type))
            {
                GameObject prefab = LoadPrefab(in_path);
                if (prefab == null || in_type == typeof(GameObject))
                {
                    return prefab;
                }
                return prefab.GetComponent(in_type);
            }
            string file = FindFile(in_path);
            if (file == null)
            {
                return null;
            }
            string key = (typeof(Texture).IsAssignableFrom(in_type) ? "Texture" : in_type.Name) + ":" + file;
            if (!ASSETS.TryGetValue(key, out Object asset))
            {
                asset = ReadAsset(file, in_type);
                if (asset != null)
                {
                    asset.name = Path.GetFileNameWithoutExtension(file);
                }
                ASSETS[key] = asset;
            }
            return asset;
        }

        static GameObject LoadPrefab(string in_name)
        {
            if (!PREFABS.TryGetValue(in_name, out GameObject prefab) && PREFAB_BUILDERS.TryGetValue(in_name, out Func<GameObject> builder))
            {
                prefab = Engine.BuildAsset(builder);
                prefab.name = in_name;
                PREFABS[in_name] = prefab;
            }
            return prefab;
        }

        static string FindFile(string in_path)
        {
            if (_files == null)
            {
                _files = new Dictionary<string, string>();
                string root = Path.Combine(Application.dataPath, "Resources");
                if (Directory.Exists(root))
                {
                    foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                    {
                        string relative = Path.GetRelativePath(root, file).Replace('\\', '/');
                        string key = relative.Substring(0, relative.Length - Path.GetExtension(relative).Length).ToLowerInvariant();
                        _files.TryAdd(key, file);
                    }
                }
            }
            _files.TryGetValue((in_path ?? string.Empty).ToLowerInvariant(), out string found);
            return found;
        }

        static Object ReadAsset(string in_file, Type in_type)
        {
            if (in_type == typeof(TextAsset))
            {
                return new TextAsset(File.ReadAllText(in_file));
            }
            // Only a size is read and no pixels are loaded. The file is always read as a PNG
            // header, so a file shorter than 24 bytes gives 0 by 0, and other image formats, which
            // Unity decodes, give wrong sizes.
            if (typeof(Texture).IsAssignableFrom(in_type))
            {
                byte[] png = File.ReadAllBytes(in_file);
                // A PNG holds its width and height big-endian at bytes 16 and 20.
                int width = png.Length >= 24 ? (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19] : 0;
                int height = png.Length >= 24 ? (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23] : 0;
                return new Texture2D(width, height);
            }
            if (in_type == typeof(AudioClip))
            {
                // Unity decodes the audio, but here the clip holds only a length in seconds.
                return new AudioClip(WaveSeconds(File.ReadAllBytes(in_file)));
            }
            // Any other asset type loads as null, and that null is cached for its key.
            return null;
        }

        /// <summary>A WAV file's length: data bytes over bytes per second; other files count as one second.</summary>
        static float WaveSeconds(byte[] in_wave)
        {
            if (in_wave.Length < 44 || in_wave[0] != 'R' || in_wave[8] != 'W')
            {
                return 1f;
            }
            int bytesPerSecond = BitConverter.ToInt32(in_wave, 28);
            for (int i = 12; i + 8 <= in_wave.Length; i += 8 + BitConverter.ToInt32(in_wave, i + 4))
            {
                if (in_wave[i] == 'd' && in_wave[i + 1] == 'a' && in_wave[i + 2] == 't' && in_wave[i + 3] == 'a')
                {
                    return bytesPerSecond > 0 ? (float)BitConverter.ToInt32(in_wave, i + 4) / bytesPerSecond : 1f;
                }
            }
            return 1f;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string in_text)
        {
            text = in_text;
        }

        public string text { get; private set; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
    }

    public class Texture2D : Texture
    {
        public Texture2D(int in_width, int in_height)
        {
            width = in_width;
            height = in_height;
        }

        /// <summary>
        /// The format and the mip-chain flag are ignored and no pixel data is made, whereas Unity
        /// allocates pixels in that format.
        /// </summary>
        public Texture2D(int in_width, int in_height, TextureFormat in_format, bool in_mipChain) : this(in_width, in_height)
        {
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(float in_length)
        {
            length = in_length;
        }

        public float length { get; private set; }
    }
}
