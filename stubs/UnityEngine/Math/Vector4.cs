// Stand-in for UnityEngine's Vector4 (Unity engine): a plain 4D vector.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Lacks Unity's operators, magnitude and conversions.
    /// </summary>
    public struct Vector4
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

        public Vector4 normalized
        {
            get
            {
                float m = MathF.Sqrt(x * x + y * y + z * z + w * w);
                return m > 1e-5f ? new Vector4(x / m, y / m, z / m, w / m) : zero;
            }
        }
    }
}
