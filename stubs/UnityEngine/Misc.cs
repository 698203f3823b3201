// Stand-in for the Unity engine (UnityEngine): time, input, screen, camera, logging, resources,
// audio, animator and particle components, only as far as the game's scripts use them. Nothing is
// drawn or heard: the host reads their state.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        public static float deltaTime { get; internal set; }
        public static float time => (float)now;
        public static float timeScale = 1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Screen
    {
        public static int height = 1920;
        public static float dpi = 480;
    }

    public static class Application
    {
        // No browser here: the address is printed.
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class Resources
    {
        /// <summary>A file Resources/&lt;path&gt;.* beside the program, else null.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            bool found = Directory.Exists(dir) && Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Length > 0;
            return found && systemTypeInstance == typeof(AudioClip) ? new AudioClip { name = path } : null;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool playOnAwake = true;
        public float volume = 1;
        public AudioClip clip;
        public float time;
        internal AudioClip lastPlayed;
        public void Play() => lastPlayed = clip;
        public void PlayOneShot(AudioClip clip) => lastPlayed = clip;
    }

    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
    }

    public class ParticleSystem : Component
    {
        internal bool playing;
        internal float rate = 10, duration = 5, lifetime = 5;
        internal bool collides;
        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;
        public EmissionModule emission => new EmissionModule { system = this };
        public MainModule main => new MainModule { system = this };
        public CollisionModule collision => new CollisionModule { system = this };

        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve { constant = constant };
        }
        public struct EmissionModule
        {
            internal ParticleSystem system;
            public MinMaxCurve rateOverTime { get => system.rate; set => system.rate = value.constant; }
        }
        public struct MainModule
        {
            internal ParticleSystem system;
            public float duration { get => system.duration; set => system.duration = value; }
            public MinMaxCurve startLifetime { get => system.lifetime; set => system.lifetime = value.constant; }
        }
        public struct CollisionModule
        {
            internal ParticleSystem system;
            public bool enabled { get => system.collides; set => system.collides = value; }
        }
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
    }

    /// <summary>Set by the host, as the device's touches and mouse would.</summary>
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition;
    }

    public class Camera : Behaviour
    {
        public static Camera main => FindObjectOfType<Camera>();
        // One world unit a screen pixel.
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Canvas : Behaviour { }
}
