// Stand-in for the Unity engine's small services: Time (simulated, advanced by Engine.Step),
// Input (set by the player for the frame it applies to), Screen, Application (persistentDataPath is
// a setting), Debug (lines go to Engine.log), GUI labels (kept for the screen print) and WWW
// (file:// only).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Input
    {
        static bool _held;
        static bool _down;
        static bool _up;
        static readonly HashSet<KeyCode> KEYS_DOWN = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        /// <summary>Not Unity's: the player moves the mouse, holding the button or not, for this frame.</summary>
        public static void SetMouse(Vector3 in_position, bool in_held)
        {
            mousePosition = in_position;
            _down = in_held && !_held;
            _up = !in_held && _held;
            _held = in_held;
        }

        /// <summary>Not Unity's: a key goes down this frame.</summary>
        public static void PressKey(KeyCode in_key)
        {
            KEYS_DOWN.Add(in_key);
        }

        internal static void EndFrame()
        {
            _down = false;
            _up = false;
            KEYS_DOWN.Clear();
        }

        public static bool GetMouseButton(int in_button)
        {
            // Only button 0 is tracked in this stub, so buttons 1 and 2 always read as not held,
            // unlike Unity, which reports each mouse button.
            return in_button == 0 && _held;
        }

        public static bool GetMouseButtonDown(int in_button)
        {
            return in_button == 0 && _down;
        }

        public static bool GetMouseButtonUp(int in_button)
        {
            return in_button == 0 && _up;
        }

        public static bool GetKeyDown(KeyCode in_key)
        {
            return KEYS_DOWN.Contains(in_key);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;

        public static void SetResolution(int in_width, int in_height, bool in_fullscreen)
        {
            width = in_width;
            height = in_height;
            Debug.Log("Screen resolution set to " + in_width + "x" + in_height + (in_fullscreen ? " fullscreen" : " windowed"));
        }
    }

    public static class Application
    {
        /// <summary>A setting: the player's --data folder.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-player");

        /// <summary>The folder that holds the Resources folder.</summary>
        public static string dataPath { get; } = AppContext.BaseDirectory.TrimEnd('/', '\\');

        /// <summary>Not Unity's: set once Quit has been called.</summary>
        public static bool quitRequested { get; private set; }

        /// <summary>
        /// Only a flag is set here, and the program keeps running, unlike Unity, which closes the
        /// player.
        /// </summary>
        public static void Quit()
        {
            quitRequested = true;
        }

        public static void OpenURL(string in_url)
        {
            // The address is only logged in this stub, unlike Unity, which opens it in the
            // browser.
            Engine.log("open url: " + in_url);
        }
    }

    public static class Debug
    {
        public static void Log(object in_message)
        {
            Engine.log("log: " + in_message);
        }

        public static void LogError(object in_message)
        {
            Engine.log("log: error: " + in_message);
        }
    }

    public class GUIStyle
    {
        public int fontSize;
    }

    public static class GUI
    {
        /// <summary>Not Unity's: the labels drawn in this frame's OnGUI, for the screen print.</summary>
        public static readonly List<string> labels = new List<string>();

        public static void Label(Rect in_position, string in_text, GUIStyle in_style)
        {
            labels.Add(in_text);
        }

        /// <summary>
        /// Nothing is drawn or recorded for an image label in this stub, unlike Unity, which draws
        /// the texture.
        /// </summary>
        public static void Label(Rect in_position, Texture in_image)
        {
        }
    }

    public class WWW
    {
        WWW(string in_url)
        {
            if (!in_url.StartsWith("file://", StringComparison.Ordinal))
            {
                error = "only file:// addresses can be had here";
            }
            else if (!File.Exists(in_url.Substring("file://".Length)))
            {
                error = "file not found";
            }
        }

        public string error { get; private set; }

        public bool isDone
        {
            // Always finished here, unlike Unity, where a WWW download completes later.
            get { return true; }
        }

        /// <summary>
        /// in_version is ignored in this stub, and nothing is cached, unlike Unity, which keys its
        /// cache on the version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string in_url, int in_version)
        {
            return new WWW(in_url);
        }
    }

    public sealed class Canvas : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        bool _playing;
        float _startedAt;
        readonly List<(AudioClip clip, float until)> _oneShots = new List<(AudioClip, float)>();

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying
        {
            get { return _playing && clip != null && (loop || Time.time - _startedAt < clip.length); }
        }

        public void Play()
        {
            _playing = true;
            _startedAt = Time.time;
        }

        public void Stop()
        {
            _playing = false;
        }

        public void PlayOneShot(AudioClip in_clip)
        {
            if (in_clip != null)
            {
                _oneShots.Add((in_clip, Time.time + in_clip.length));
            }
        }

        /// <summary>Not Unity's: the one-shot clips still sounding, for the screen print.</summary>
        public List<AudioClip> SoundingOneShots()
        {
            _oneShots.RemoveAll(shot => shot.until <= Time.time);
            return _oneShots.ConvertAll(shot => shot.clip);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string in_name)
        {
            name = in_name;
        }

        public string name { get; private set; }
    }

    public static class SceneManager
    {
        internal static Scene active = new Scene(string.Empty);

        public static void LoadScene(string in_name)
        {
            Engine.RequestScene(in_name);
        }

        public static Scene GetActiveScene()
        {
            return active;
        }
    }
}
