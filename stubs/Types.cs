// Stand-in for the Unity engine (not the engine): values, maths, time, input, logging and the
// application, with only the members that src/ and the start call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 right => new Vector2(1, 0);

        public Vector2 normalized
        {
            get
            {
                float length = MathF.Sqrt(x * x + y * y);
                // Only a length of exactly 0 gives zero; Unity also returns zero for lengths below
                // a small epsilon.
                return length > 0 ? new Vector2(x / length, y / length) : zero;
            }
        }

        public static Vector2 operator *(Vector2 v, float d) => new Vector2(v.x * d, v.y * d);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    // Holds the Euler angles themselves, each read back in [0, 360): nothing here composes rotations.
    public struct Quaternion
    {
        public Vector3 eulerAngles { get; private set; }

        public static Quaternion identity => new Quaternion();

        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion { eulerAngles = new Vector3(Wrap(x), Wrap(y), Wrap(z)) };

        private static float Wrap(float angle)
        {
            angle %= 360f;
            return angle < 0 ? (angle + 360f) % 360f : angle;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color yellow => new Color(1, 1, 0);
        public static Color cyan => new Color(0, 1, 1);
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;

        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        /// <summary>
        /// Seeding gives System.Random's sequence, not the numbers Unity's generator gives for that
        /// seed.
        /// </summary>
        public static void InitState(int seed) => generator = new System.Random(seed);

        /// <summary>An int from min up to, not including, max.</summary>
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive > minInclusive ? generator.Next(minInclusive, maxExclusive) : minInclusive;

        /// <summary>
        /// NextDouble stays below 1, so max is never returned, whereas Unity's float Range can
        /// return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
    }

    /// <summary>Keys set from 0 to 1 over a time span, easing in and out (flat at both ends).</summary>
    public class AnimationCurve
    {
        private float timeStart, valueStart, timeEnd, valueEnd;

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve { timeStart = timeStart, valueStart = valueStart, timeEnd = timeEnd, valueEnd = valueEnd };

        public float Evaluate(float time)
        {
            float s = Mathf.Clamp01((time - timeStart) / (timeEnd - timeStart));
            return valueStart + (valueEnd - valueStart) * s * s * (3 - 2 * s);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        /// <summary>
        /// A fixed 0.02 s per frame times timeScale, where Unity measures each frame's real
        /// duration.
        /// </summary>
        public static float deltaTime => Engine.FrameTime * timeScale;
        internal static float unscaledTime;
    }

    public enum KeyCode { A, D, LeftArrow, RightArrow, Escape }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), wentDown = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => wentDown.Contains(key);

        /// <summary>-1, 0 or 1 from A/D and the arrows.</summary>
        public static float GetAxis(string axisName)
        {
            if (axisName != "Horizontal") throw new ArgumentException($"Input Axis {axisName} is not set up");
            // The value changes within the frame a key changes, unlike Unity's default Horizontal
            // axis, which eases toward it over several frames.
            return (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1 : 0);
        }

        /// <summary>The host holds a key down or lets it go; GetKeyDown answers for the next frame after it went down.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (!down) held.Remove(key);
            else if (held.Add(key)) wentDown.Add(key);
        }

        internal static void EndFrame() => wentDown.Clear();

        internal static void Reset()
        {
            held.Clear();
            wentDown.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    public static class Application
    {
        public static event Action quitting;
        /// <summary>
        /// Only raises quitting; a Unity player would close.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    /// <summary>There is no renderer: gizmos draw nothing.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
