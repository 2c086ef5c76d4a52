/*
 * A plain stand-in for the engine's value types and math: vectors, a Z rotation, rectangles, colours,
 * Mathf, seeded Random numbers and one-dimensional Perlin noise.
 */
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new Vector2(0, 0);

        public static float Distance(Vector2 a, Vector2 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector2Int
    {
        public int x, y;

        public Vector2Int(int x, int y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

        public float sqrMagnitude => x * x + y * y + z * z;

        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    /// <summary>A rotation about the Z axis only, in degrees.</summary>
    public struct Quaternion
    {
        public float z;

        /// <summary>
        /// Only the Z angle is stored, so X and Y rotations are dropped, unlike Unity, whose Euler
        /// builds a full three-axis rotation.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { z = z };

        internal Vector3 Rotate(Vector3 v)
        {
            double angle = z * Math.PI / 180;
            float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

        public float xMin => x;
        public float yMin => y;
        public float xMax => x + width;
        public float yMax => y + height;
        public Vector2 size => new Vector2(width, height);
        public Vector2 center => new Vector2(x + width / 2, y + height / 2);

        public bool Overlaps(Rect other) => other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;

        /// <summary>With allowInverse, a negative width or height counts as its mirror.</summary>
        public bool Overlaps(Rect other, bool allowInverse) => allowInverse ? Positive(this).Overlaps(Positive(other)) : Overlaps(other);

        private static Rect Positive(Rect r) => new Rect(Math.Min(r.xMin, r.xMax), Math.Min(r.yMin, r.yMax), Math.Abs(r.width), Math.Abs(r.height));
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white => new Color(1, 1, 1);
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        /// <summary>The four bytes as one number, red in the lowest byte.</summary>
        public int rgba => r | g << 8 | b << 16 | a << 24;

        public static Color32 Lerp(Color32 a, Color32 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color32((byte)(a.r + (b.r - a.r) * t), (byte)(a.g + (b.g - a.g) * t), (byte)(a.b + (b.b - a.b) * t), (byte)(a.a + (b.a - a.a) * t));
        }

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Clamp01(float f) => Math.Max(0, Math.Min(1, f));

        /// <summary>Gradient noise from 0 to 1 along one axis, smooth between whole numbers.</summary>
        public static float PerlinNoise1D(float x)
        {
            int cell = FloorToInt(x);
            float t = x - cell;
            float fade = t * t * t * (t * (t * 6 - 15) + 10);
            float left = Gradient(cell) * t, right = Gradient(cell + 1) * (t - 1);
            return Clamp01(0.5f + left + (right - left) * fade);
        }

        private static float Gradient(int cell)
        {
            uint hash = (uint)cell * 2654435761u;
            hash ^= hash >> 15;
            return (hash & 1) == 0 ? 1 : -1;
        }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        /// <summary>
        /// The stub reseeds a System.Random, so a seed does not reproduce the numbers that Unity's
        /// generator gives for it.
        /// </summary>
        public static void InitState(int seed) => generator = new System.Random(seed);

        /// <summary>
        /// NextDouble never reaches 1, so this stub never returns 1.0, unlike Unity, whose
        /// Random.value includes 1. The float Range built on it never returns its maximum either.
        /// </summary>
        public static float value => (float)generator.NextDouble();

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + value * (maxInclusive - minInclusive);

        public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
    }
}
