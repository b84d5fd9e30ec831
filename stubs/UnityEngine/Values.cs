// Stands in for Unity's time, input, screen, prefs, application, downloads, and its rendering, sound and UI types (values only).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class ExecuteInEditMode : Attribute { }
    public class HideInInspector : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public enum KeyCode { None, Escape }

    public static class Time
    {
        public static float deltaTime, time, timeScale = 1;
    }

    public static class Input
    {
        public static Vector3 mousePosition, acceleration;
        public static bool Held;
        public static KeyCode Key;
        internal static bool down, wasHeld;
        /// <summary>
        /// Only button 0 is answered here, where Unity reports every mouse button.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && Held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && key == Key;
    }

    public static class Screen
    {
        internal static bool constructing;
        public static int sleepTimeout;
        /// <summary>
        /// Fixed at 1280 by 720 here, where Unity gives the real screen size.
        /// </summary>
        public static int width => Outside("width", 1280);
        public static int height => Outside("height", 720);

        static int Outside(string name, int value) => constructing
            ? throw new InvalidOperationException("get_" + name + " is not allowed to be called from a MonoBehaviour constructor") : value;
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Out.WriteLine(message);
    }

    /// <summary>
    /// Ints are kept as key=value lines in one text file here, unlike Unity, which uses platform
    /// storage and also keeps float and string prefs.
    /// </summary>
    public static class PlayerPrefs
    {
        static string _path;
        static Dictionary<string, int> _values;

        public static string Path
        {
            get { return _path ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "RacingGame", "prefs.txt"); }
            set { _path = value; _values = null; }
        }

        static Dictionary<string, int> Values => _values ??= File.Exists(Path)
            ? File.ReadAllLines(Path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path)));
            File.WriteAllLines(Path, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Application
    {
        public static string loadedLevelName;
        public static bool runInBackground;

        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation();
            Host.LoadAsync(name, op);
            return op;
        }

        /// <summary>
        /// Only logs the URL here, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        public static void Quit()
        {
            // Logs and sets a flag here instead of closing the player as Unity does.
            Debug.Log("Application.Quit");
            Host.Quitted = true;
        }
    }

    public class AsyncOperation
    {
        public bool isDone;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly string _url;
        readonly Task _download;
        byte[] _bytes;

        public string error { get; private set; }
        public bool isDone => _download.IsCompleted;
        public string text => _bytes == null ? string.Empty : System.Text.Encoding.UTF8.GetString(_bytes);
        public Texture2D texture => new Texture2D { name = _url, bytes = _bytes };

        public WWW(string url)
        {
            _url = url;
            _download = Task.Run(async () =>
            {
                try
                {
                    var uri = new Uri(url);
                    if (uri.IsFile) _bytes = File.ReadAllBytes(uri.LocalPath);
                    else
                    {
                        var response = await client.GetAsync(uri);
                        if (!response.IsSuccessStatusCode) throw new Exception((int)response.StatusCode + " " + response.ReasonPhrase);
                        _bytes = await response.Content.ReadAsByteArrayAsync();
                    }
                }
                catch (Exception e) { error = e.Message; }
            });
        }

        internal bool Finish() => _download.Wait(TimeSpan.FromSeconds(30));

        public void Dispose() { }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60, depth, farClipPlane = 1000;

        public static Camera main => Host.objects
            .Where(g => g.tag == "MainCamera" && g.InScene && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            var p = transform.InverseTransformPoint(point);
            var scale = Screen.height / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector3(Screen.width / 2f + p.x / p.z * scale, Screen.height / 2f + p.y / p.z * scale, p.z);
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public override string ToString() => "Material(" + (mainTexture ? mainTexture.name : "no texture") + ", " + color + ")";
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material _material;
        public Material material
        {
            get { return _material ??= new Material(); }
            set { _material = value; }
        }
        internal override void Cloned() { if (_material != null) _material = (Material)_material.Copy(); }
    }

    public class TrailRenderer : Renderer { }
    public class SpriteRenderer : Renderer { }
    public class Texture : Object { }
    public class Texture2D : Texture { public byte[] bytes; }
    public class Sprite : Object { }
    public class AnimationCurve { }

    public class TextMesh : Component
    {
        public string text;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying, enableEmission = true;
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        /// <summary>
        /// Empty here, where Unity removes the live particles.
        /// </summary>
        public void Clear() { }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop, isPlaying;
        /// <summary>
        /// Sets the flag only and plays no sound, unlike Unity.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text; }
    public class Image : Behaviour { public Sprite sprite; public float fillAmount = 1; public Color color = Color.white; }
    public class RawImage : Behaviour { public Texture texture; }
    public class Button : Behaviour { }
}
