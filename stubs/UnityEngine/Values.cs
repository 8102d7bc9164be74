// Stand-in for the Unity engine: value types and math (Vector2, Vector3, Quaternion, Color, Rect,
// Mathf, Random, AnimationCurve, KeyCode). Only what the game's scripts use.
using System;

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

        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }

        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

        public static Vector2 LerpUnclamped(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        /// <summary>
        /// Unity prints each component rounded to a fixed number of decimals; this stub prints the
        /// full float value.
        /// </summary>
        public override string ToString() { return "(" + x + ", " + y + ")"; }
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

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * t;
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return LerpUnclamped(a, b, Mathf.Clamp01(t));
        }

        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    /// <summary>
    /// A rotation, kept as a System.Numerics quaternion.
    /// </summary>
    public struct Quaternion
    {
        /// <summary>
        /// Unity's Quaternion exposes x, y, z and w as public fields, but this stub keeps its
        /// components private, so a rotation can only be built or combined through the members
        /// shown.
        /// </summary>
        private System.Numerics.Quaternion q;

        private Quaternion(System.Numerics.Quaternion q)
        {
            this.q = q;
        }

        public static Quaternion identity { get { return new Quaternion(System.Numerics.Quaternion.Identity); } }

        // Unity turns about z, then x, then y, as yaw-pitch-roll does.
        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion(System.Numerics.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            return new Quaternion(System.Numerics.Quaternion.CreateFromAxisAngle(new System.Numerics.Vector3(axis.x, axis.y, axis.z), angle * Mathf.Deg2Rad));
        }

        public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            return new Quaternion(System.Numerics.Quaternion.Normalize(a.q + (b.q - a.q) * t));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(a.q * b.q);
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

        public static Color white { get { return new Color(1, 1, 1, 1); } }

        public static Color Lerp(Color from, Color to, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180.0);

        public static float Log10(float f) { return (float)Math.Log10(f); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
        public static float LerpUnclamped(float a, float b, float t) { return a + (b - a) * t; }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        // The int form leaves out max; the float form includes it.
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
        /// <summary>
        /// System.Random.NextDouble stays below 1, so this never returns max exactly, unlike
        /// Unity's float Range, which can return max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>
    /// Straight lines between the keys; outside them the curve holds, or mirrors with PingPong.
    /// </summary>
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public WrapMode preWrapMode;
        public WrapMode postWrapMode;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            float first = keys[0].time, last = keys[keys.Length - 1].time, length = last - first;
            // Only PingPong remaps time here; Loop holds the end key value like the clamping
            // modes, whereas Unity repeats the curve for Loop.
            WrapMode mode = time < first ? preWrapMode : time > last ? postWrapMode : WrapMode.Default;
            if (mode == WrapMode.PingPong && length > 0)
            {
                float d = Math.Abs(time - first) % (2 * length);
                time = first + (d > length ? 2 * length - d : d);
            }
            if (time <= first) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    // Keys are joined by straight lines here, whereas Unity interpolates between
                    // keys using each key's tangents.
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public enum KeyCode
    {
        F = 102,
        G = 103,
        H = 104,
        KeypadMinus = 269,
        KeypadPlus = 270
    }
}
