// Stand-in for UnityEngine's value types and math helpers: Vector3, Quaternion, Color, Color32,
// Mathf, Random, Hash128, RectOffset.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        // Rotation by z, then x, then y degrees, as the engine composes Euler angles.
        public static Quaternion Euler(float x, float y, float z)
        {
            double d = Math.PI / 360;
            double cx = Math.Cos(x * d), sx = Math.Sin(x * d), cy = Math.Cos(y * d), sy = Math.Sin(y * d), cz = Math.Cos(z * d), sz = Math.Sin(z * d);
            return new Quaternion(
                (float)(sx * cy * cz + cx * sy * sz),
                (float)(cx * sy * cz - sx * cy * sz),
                (float)(cx * cy * sz - sx * sy * cz),
                (float)(cx * cy * cz + sx * sy * sz));
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1) { }

        public static Color white { get { return new Color(1, 1, 1, 1); } }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public static class Mathf
    {
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
    }

    public static class Random
    {
        static readonly System.Random Rng = new System.Random();

        // min inclusive, max exclusive (max itself when min >= max).
        public static int Range(int min, int max) { return min >= max ? min : Rng.Next(min, max); }
        // Both ends inclusive.
        public static float Range(float min, float max) { return min + (float)Rng.NextDouble() * (max - min); }
    }

    public struct Hash128
    {
        string hex;

        /// <summary>
        /// The text itself is kept, lowercased and unchecked, so ToString gives back exactly what
        /// was parsed, of any length, whereas Unity parses the hex digits into a 128-bit value and
        /// its ToString always gives 32 hex digits.
        /// </summary>
        public static Hash128 Parse(string hashString) { return new Hash128 { hex = hashString.ToLowerInvariant() }; }

        public override string ToString() { return hex ?? new string('0', 32); }
    }

    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }

        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }
}
