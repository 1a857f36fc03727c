// Stand-in for the game engine's time, log, storage, input, camera, audio and plain holders: only
// what src/ and the host call (see shared/ENGINE.md). It plays no sound and draws nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// The step stays fixed at one sixtieth of a second unless it is set internally, unlike
        /// Unity, which measures each frame's real time.
        /// </summary>
        public static float deltaTime { get; internal set; } = 1f / 60;
        public static float time => (float)Engine.time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Console.WriteLine(format, args);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        private static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "PaddleBall");

        /// <summary>
        /// A folder of the user's unless the host points it elsewhere; it exists once read.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            internal set { dataPath = value; }
        }
    }

    /// <summary>
    /// Kept in prefs.txt under persistentDataPath, written on each change.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string loadedFrom;
        private static Dictionary<string, string> values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key) => HasKey(key) ? int.Parse(Values[key], CultureInfo.InvariantCulture) : 0;
        public static float GetFloat(string key) => HasKey(key) ? float.Parse(Values[key], CultureInfo.InvariantCulture) : 0;
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));

        private static void Set(string key, string value)
        {
            Values[key] = value;
            // The whole file is rewritten on every set, unlike Unity, which keeps changes in
            // memory until Save or quit.
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class Resources
    {
        public static T[] LoadAll<T>(string path) where T : Object =>
            Engine.resources.TryGetValue(path, out List<Object> assets) ? assets.OfType<T>().ToArray() : new T[0];
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>
    /// What the host has set, as a device would, held until it changes.
    /// </summary>
    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static bool mouseDown;
        internal static Touch[] touches = new Touch[0];

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount => touches.Length;

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        /// <summary>
        /// Only button 0 can read as down here, unlike Unity, which also reports other mouse
        /// buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseDown;
        public static Touch GetTouch(int index) => touches[index];

        internal static void Clear()
        {
            axes.Clear();
            mouseDown = false;
            mousePosition = Vector3.zero;
            touches = new Touch[0];
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 540 by 960, unlike Unity, which reports the real window or device
        /// size.
        /// </summary>
        public static int width => 540;
        public static int height => 960;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// The camera on the object tagged "MainCamera".
        /// </summary>
        public static Camera main => Engine.ActiveObjects().FirstOrDefault(g => g.tag == "MainCamera")?.GetComponent<Camera>();

        /// <summary>
        /// Orthographic: the screen's centre is the camera's position, and its height spans
        /// 2 × orthographicSize world units.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            // The camera's rotation is ignored and an orthographic view is assumed, unlike Unity,
            // which applies the camera's full transform and projection.
            float unit = 2 * this.orthographicSize / Screen.height;
            Vector3 c = this.transform.position;
            return new Vector3(c.x + (screen.x - Screen.width / 2f) * unit, c.y + (screen.y - Screen.height / 2f) * unit, c.z + screen.z);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public AudioMixerGroup outputAudioMixerGroup;

        /// <summary>
        /// Plays nothing; logs what it played.
        /// </summary>
        public void Play() => Debug.Log("Sound: " + this.name + " plays " + (this.clip != null ? this.clip.name : "no clip"));
    }

    public class Font : Object
    {
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public class SpriteRenderer : Behaviour
    {
        public Vector2 size = Vector2.one;
    }

    public class Texture2D : Object
    {
        private Color32[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            this.pixels = new Color32[width * height];
        }

        public int width { get; }
        public int height { get; }

        /// <summary>
        /// Row by row from the bottom row up.
        /// </summary>
        public Color32[] GetPixels32() => (Color32[])this.pixels.Clone();
        public void SetPixels32(Color32[] colors) => this.pixels = (Color32[])colors.Clone();
    }

    public class ParticleSystem : Component
    {
        public MainModule main = new MainModule();

        public class MainModule
        {
            public float duration = 5;
            public MinMaxCurve startLifetime = new MinMaxCurve(5);
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            /// <summary>
            /// The time argument is ignored and the constant is always returned, unlike Unity,
            /// which evaluates by the curve's mode. Only constant mode gives the same result.
            /// </summary>
            public float Evaluate(float time) => this.constant;
        }
    }
}
