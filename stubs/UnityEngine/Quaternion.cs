// Stand-in for the Unity engine: Quaternion, a rotation. Euler angles follow Unity's convention
// (degrees; applied about Z, then X, then Y).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0f, 0f, 0f, 1f); }
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            // A zero axis gives (0, 0, 0, cos of half the angle) here, which is not a unit
            // rotation; Unity returns identity for it.
            Vector3 n = axis.normalized;
            double half = angle * Math.PI / 360.0;
            float s = (float)Math.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            return AngleAxis(y, new Vector3(0f, 1f, 0f)) * AngleAxis(x, new Vector3(1f, 0f, 0f)) * AngleAxis(z, new Vector3(0f, 0f, 1f));
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        public static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n < 1e-12f)
            {
                return identity;
            }
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        // The angles in degrees, each in 0..360.
        public Vector3 eulerAngles
        {
            get
            {
                // Rows of the rotation matrix that are needed.
                float m02 = 2f * (x * z + w * y);
                float m12 = 2f * (y * z - w * x);
                float m22 = 1f - 2f * (x * x + y * y);
                float m10 = 2f * (x * y + w * z);
                float m11 = 1f - 2f * (x * x + z * z);
                float m00 = 1f - 2f * (y * y + z * z);
                float m20 = 2f * (x * z - w * y);
                double ex = Math.Asin(Math.Max(-1.0, Math.Min(1.0, -m12)));
                double ey;
                double ez;
                if (Math.Abs(m12) < 0.9999f)
                {
                    ey = Math.Atan2(m02, m22);
                    ez = Math.Atan2(m10, m11);
                }
                else
                {
                    ey = Math.Atan2(-m20, m00);
                    ez = 0.0;
                }
                return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
            }
        }

        private static float Wrap(double radians)
        {
            double degrees = radians * 180.0 / Math.PI;
            degrees %= 360.0;
            if (degrees < 0)
            {
                degrees += 360.0;
            }
            if (degrees >= 359.9999)
            {
                degrees = 0;
            }
            return (float)degrees;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            // v' = v + 2w(u x v) + 2 u x (u x v), u the vector part.
            var u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2f;
            return v + t * q.w + Vector3.Cross(u, t);
        }

        public override string ToString()
        {
            return "(" + x.ToString("F5") + ", " + y.ToString("F5") + ", " + z.ToString("F5") + ", " + w.ToString("F5") + ")";
        }
    }
}
