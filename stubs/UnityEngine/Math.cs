/*
 * Stand-in for the Unity engine (see Object.cs): vectors, rotations, colours and rectangles, with
 * Unity's rules where the scripts rely on them: Vector2 equality is approximate, Lerp clamps,
 * Euler angles in degrees from 0 to 360. System.Numerics does the quaternion work.
 */
using System;
using N = System.Numerics;

namespace UnityEngine
{
    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        // The shortest turn from current to target, in degrees between -180 and 180.
        public static float DeltaAngle(float current, float target) => ((target - current) % 360f + 540f) % 360f - 180f;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Mathf.Clamp(t, 0f, 1f);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        public static Vector2 operator -(Vector2 v) => new Vector2(-v.x, -v.y);
        public static bool operator ==(Vector2 a, Vector2 b) => (a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) < 9.99999944E-11f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override bool Equals(object o) => o is Vector2 v && x == v.x && y == v.y;
        /// <summary>
        /// Unity combines the two hashes as x ^ (y &lt;&lt; 2), so its values are the same in every
        /// run. HashCode.Combine gives other values, and they change from one process to the next.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(x, y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
        internal N.Vector3 Numeric => new N.Vector3(x, y, z);
        internal static Vector3 From(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
    }

    public struct Quaternion
    {
        const float Rad2Deg = 180f / MathF.PI;
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        N.Quaternion Numeric => new N.Quaternion(x, y, z, w);
        static Quaternion From(N.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        public static Quaternion AngleAxis(float angle, Vector3 axis) =>
            From(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.Numeric), angle / Rad2Deg));

        public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.Numeric * b.Numeric);
        public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.From(N.Vector3.Transform(v.Numeric, q.Numeric));

        // Rotates from towards to by at most maxDegreesDelta, arriving exactly.
        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            float dot = Math.Min(Math.Abs(N.Quaternion.Dot(from.Numeric, to.Numeric)), 1f);
            float angle = MathF.Acos(dot) * 2f * Rad2Deg;
            // Unity's RotateTowards returns to whenever the two rotations lie within its small
            // epsilon of each other, whatever maxDegreesDelta is. Here, a zero angle with a
            // negative maxDegreesDelta fails the test and makes maxDegreesDelta / angle infinite,
            // so Slerp gets no finite fraction.
            return angle <= maxDegreesDelta ? to : From(N.Quaternion.Slerp(from.Numeric, to.Numeric, maxDegreesDelta / angle));
        }

        // Unity's order: z, then x, then y.
        public Vector3 eulerAngles => new Vector3(
            Degrees(MathF.Asin(Math.Clamp(2f * (w * x - y * z), -1f, 1f))),
            Degrees(MathF.Atan2(2f * (w * y + x * z), 1f - 2f * (x * x + y * y))),
            Degrees(MathF.Atan2(2f * (w * z + x * y), 1f - 2f * (x * x + z * z))));

        static float Degrees(float radians)
        {
            float d = radians * Rad2Deg % 360f;
            return d < 0f ? d + 360f : d;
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

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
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
}
