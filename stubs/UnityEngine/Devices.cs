// Stand-in for the Unity engine: input, vibration, audio, particles, rendering, cameras, quality and logging.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Host-set input: axes, buttons, tilt and connected joysticks.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<string, int> buttons = new Dictionary<string, int>();

        public static Vector3 acceleration { get; set; }
        public static string[] joystickNames { get; set; } = new string[0];
        public static string[] GetJoystickNames() => joystickNames;

        public static void SetAxis(string name, float value) => axes[name] = value;
        /// <summary>
        /// An axis that was never set gives 0 here, while Unity throws an ArgumentException for an
        /// axis that is not set up.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;

        /// <summary>A button going down is "down" in the next frame only.</summary>
        public static void SetButton(string name, bool down)
        {
            if (!down) buttons.Remove(name);
            else if (!buttons.ContainsKey(name)) buttons[name] = Time.frameCount + 1;
        }

        public static bool GetButton(string name) => buttons.ContainsKey(name);
        public static bool GetButtonDown(string name) => buttons.TryGetValue(name, out var f) && f == Time.frameCount;
    }

    public static class Handheld
    {
        public static int Vibrations { get; set; }
        public static void Vibrate() => Vibrations++;
    }

    public class AudioSource : Behaviour
    {
        [field: SerializeField] public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public int timesPlayed { get; set; }

        /// <summary>
        /// isPlaying stays true until Stop is called here, whatever the clip; in Unity a clip that
        /// does not loop stops by itself at its end, and Play without a clip plays nothing.
        /// </summary>
        public void Play() { isPlaying = true; timesPlayed++; }
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        [field: SerializeField] public Material sharedMaterial { get; set; }
    }

    /// <summary>A perspective camera projecting onto a fixed 1920x1080 screen.</summary>
    public class Camera : Behaviour
    {
        const float Width = 1920, Height = 1080, FieldOfView = 60;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float f = Height / 2 / (float)Math.Tan(FieldOfView * Mathf.Deg2Rad / 2);
            float z = p.z == 0 ? 1e-6f : p.z;
            return new Vector3(Width / 2 + p.x * f / z, Height / 2 + p.y * f / z, p.z);
        }
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = index;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }
}
