// Stand-in for Unity's UnityEngine assembly: only the types and members that the plug-in and the
// game's part here call, doing their small real work (vector and colour math, seeded random,
// console logging, shader globals kept in a table, a recorded quit request). No engine runs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0f, 0f);
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1E-05f ? this / magnitude : zero;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * Mathf.Clamp01(t);
        public override string ToString() => $"({x:F1}, {y:F1})";
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1f, 1f, 1f);
        public static Color red => new Color(1f, 0f, 0f);
        public static Color yellow => new Color(1f, 0.92156863f, 0.015686275f);
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
        public static implicit operator Vector4(Color c) => new Vector4(c.r, c.g, c.b, c.a);
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public static class Mathf
    {
        public static float Min(float a, float b) => a < b ? a : b;
        public static float Clamp01(float v) => v < 0f ? 0f : v > 1f ? 1f : v;
        public static float Repeat(float t, float length) => Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static float LerpAngle(float a, float b, float t)
        {
            float delta = Repeat(b - a, 360f);
            if (delta > 180f) delta -= 360f;
            return a + delta * Clamp01(t);
        }
    }

    /// <summary>Unity's global random stream, here over System.Random; InitState reseeds it.</summary>
    public static class Random
    {
        static System.Random rng = new System.Random();
        /// <summary>
        /// Seeds feed System.Random here, so a given seed yields other numbers than Unity's own
        /// generator would.
        /// </summary>
        public static void InitState(int seed) => rng = new System.Random(seed);
        public static float value => (float)rng.NextDouble();
        public static int Range(int minInclusive, int maxExclusive) => rng.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + value * (maxInclusive - minInclusive);
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard output here rather than to Unity's console and player log.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogException(Exception exception) => Console.WriteLine(exception);
    }

    public static class Shader
    {
        static readonly Dictionary<string, Vector4> globals = new Dictionary<string, Vector4>();
        public static void SetGlobalVector(string name, Vector4 value) => globals[name] = value;
        public static Vector4 GetGlobalVector(string name) => globals.TryGetValue(name, out var v) ? v : default;
    }

    public static class Application
    {
        /// <summary>Stand-in only: set when the game is asked to quit, so a host can stop its loop.</summary>
        public static bool quitRequested;
        /// <summary>
        /// Unlike Unity, which shuts the player down, this only sets quitRequested and prints a
        /// line; the process keeps running.
        /// </summary>
        public static void Quit()
        {
            quitRequested = true;
            Console.WriteLine("Application.Quit requested");
        }
    }
}
