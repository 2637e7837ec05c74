// Stand-in for UnityEngine's Vector4 (Unity engine): a plain 4D vector with real maths.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector4 : IEquatable<Vector4>
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Vector4 zero => new Vector4(0f, 0f, 0f, 0f);

        public float sqrMagnitude => x * x + y * y + z * z + w * w;
        public float magnitude => MathF.Sqrt(sqrMagnitude);

        public Vector4 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1e-5f ? new Vector4(x / m, y / m, z / m, w / m) : zero;
            }
        }

        public bool Equals(Vector4 other) => x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
        public override bool Equals(object other) => other is Vector4 v && Equals(v);
        public override int GetHashCode() => HashCode.Combine(x, y, z, w);

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2}, {3:F2})", x, y, z, w);
        }
    }
}
