// Stand-in for the Unity engine's value types: Vector2, Vector3, Color, Rect and Mathf.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float in_x, float in_y)
        {
            x = in_x;
            y = in_y;
        }

        public static Vector2 zero
        {
            get { return new Vector2(0f, 0f); }
        }

        public static float Distance(Vector2 in_a, Vector2 in_b)
        {
            float dx = in_a.x - in_b.x, dy = in_a.y - in_b.y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        public static implicit operator Vector3(Vector2 in_v)
        {
            return new Vector3(in_v.x, in_v.y, 0f);
        }

        public static implicit operator Vector2(Vector3 in_v)
        {
            return new Vector2(in_v.x, in_v.y);
        }

        /// <summary>
        /// This and Vector3's ToString print each float unrounded, whereas Unity rounds each part
        /// to a fixed number of decimals.
        /// </summary>
        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float in_x, float in_y, float in_z)
        {
            x = in_x;
            y = in_y;
            z = in_z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1f, 1f, 1f); }
        }

        public static Vector3 operator +(Vector3 in_a, Vector3 in_b)
        {
            return new Vector3(in_a.x + in_b.x, in_a.y + in_b.y, in_a.z + in_b.z);
        }

        public static Vector3 operator -(Vector3 in_a, Vector3 in_b)
        {
            return new Vector3(in_a.x - in_b.x, in_a.y - in_b.y, in_a.z - in_b.z);
        }

        public static Vector3 operator *(Vector3 in_a, float in_f)
        {
            return new Vector3(in_a.x * in_f, in_a.y * in_f, in_a.z * in_f);
        }

        /// <summary>
        /// Each part is compared exactly here, whereas Unity's operator also treats vectors within
        /// a tiny distance of each other as equal.
        /// </summary>
        public static bool operator ==(Vector3 in_a, Vector3 in_b)
        {
            return in_a.x == in_b.x && in_a.y == in_b.y && in_a.z == in_b.z;
        }

        public static bool operator !=(Vector3 in_a, Vector3 in_b)
        {
            return !(in_a == in_b);
        }

        public override bool Equals(object in_other)
        {
            return in_other is Vector3 other && this == other;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode();
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ", " + z + ")";
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float in_r, float in_g, float in_b, float in_a = 1f)
        {
            r = in_r;
            g = in_g;
            b = in_b;
            a = in_a;
        }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }
        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }

        /// <summary>
        /// Trailing zeros are dropped, so white prints as RGBA(1, 1, 1, 1). Unity prints three
        /// fixed decimals, as in RGBA(1.000, 1.000, 1.000, 1.000).
        /// </summary>
        public override string ToString()
        {
            return string.Format("RGBA({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", r, g, b, a);
        }
    }

    public struct Rect
    {
        public float height;

        /// <summary>
        /// Only the height is kept and x, y and width are discarded, unlike Unity's Rect, which
        /// stores all four.
        /// </summary>
        public Rect(float in_x, float in_y, float in_width, float in_height)
        {
            height = in_height;
        }
    }

    public static class Mathf
    {
        public static float Floor(float in_f)
        {
            return (float)Math.Floor(in_f);
        }

        public static int Clamp(int in_value, int in_min, int in_max)
        {
            return Math.Max(in_min, Math.Min(in_max, in_value));
        }

        public static float Clamp01(float in_value)
        {
            return Math.Max(0f, Math.Min(1f, in_value));
        }
    }
}
