// Stand-in for the Unity engine: the value types, maths, time, screen and input that src/ uses.
// Rotations are real quaternions; System.Numerics does the maths.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
    }

    /// <summary>
    /// With no ToString override, a Vector3 prints as its type name, unlike Unity, which prints its
    /// components.
    /// </summary>
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y) : this(x, y, 0f) { }
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 back => new Vector3(0, 0, -1);
        public static Vector3 right => new Vector3(1, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        const float Deg = MathF.PI / 180f;
        N.Quaternion Numerics => new N.Quaternion(x, y, z, w);
        static Quaternion From(N.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>Z first, then X, then Y, as the engine turns.</summary>
        public static Quaternion Euler(Vector3 e) => From(N.Quaternion.CreateFromYawPitchRoll(e.y * Deg, e.x * Deg, e.z * Deg));
        public static Quaternion Inverse(Quaternion q) => From(N.Quaternion.Inverse(q.Numerics));
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => From(N.Quaternion.Slerp(a.Numerics, b.Numerics, Math.Clamp(t, 0f, 1f)));
        public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.Numerics * b.Numerics);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var r = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), q.Numerics);
            return new Vector3(r.X, r.Y, r.Z);
        }

        /// <summary>Angles in 0-360, read back from the rotation matrix in the order Euler builds it.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                var q = N.Quaternion.Normalize(Numerics);
                float sinX = -2 * (q.Y * q.Z - q.X * q.W);
                float ax = MathF.Asin(Math.Clamp(sinX, -1f, 1f)), ay, az;
                if (MathF.Abs(sinX) < 0.9999f)
                {
                    ay = MathF.Atan2(2 * (q.X * q.Z + q.Y * q.W), 1 - 2 * (q.X * q.X + q.Y * q.Y));
                    az = MathF.Atan2(2 * (q.X * q.Y + q.Z * q.W), 1 - 2 * (q.X * q.X + q.Z * q.Z));
                }
                else
                {
                    ay = MathF.Atan2(-2 * (q.X * q.Z - q.Y * q.W), 1 - 2 * (q.Y * q.Y + q.Z * q.Z));
                    az = 0;
                }
                return new Vector3(Wrap(ax), Wrap(ay), Wrap(az));
            }
        }

        static float Wrap(float radians)
        {
            // Angles are rounded to three decimals, which Unity's eulerAngles does not do.
            float d = MathF.Round(radians / Deg, 3) % 360f;
            return d < 0 ? d + 360f : d;
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)MathF.Floor(f);
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        /// <summary>
        /// NextDouble stays below 1, so maxInclusive is never returned, unlike Unity's float Range,
        /// which can return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        internal static int frameCount;
    }

    /// <summary>A phone held upright.</summary>
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static KeyCode? keyDown;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) => keyDown == key;
    }

    public enum SystemLanguage { English, Russian }
}
