// Stand-in for UnityEngine's Matrix4x4 (Unity engine): a plain 4x4 transform matrix with real maths
// (column vectors: a point p maps to M * p).
namespace UnityEngine
{
    public struct Matrix4x4
    {
        // mRC: row R, column C.
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;

        // Row-major copy of the 16 values, and back.
        private float[] ToArray()
        {
            return new float[] { m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33 };
        }

        private static Matrix4x4 FromArray(float[] v)
        {
            Matrix4x4 m;
            m.m00 = v[0]; m.m01 = v[1]; m.m02 = v[2]; m.m03 = v[3];
            m.m10 = v[4]; m.m11 = v[5]; m.m12 = v[6]; m.m13 = v[7];
            m.m20 = v[8]; m.m21 = v[9]; m.m22 = v[10]; m.m23 = v[11];
            m.m30 = v[12]; m.m31 = v[13]; m.m32 = v[14]; m.m33 = v[15];
            return m;
        }

        /// <summary>Translation * rotation * scale: scales first, then rotates, then moves.</summary>
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 right = q * new Vector3(s.x, 0f, 0f);
            Vector3 up = q * new Vector3(0f, s.y, 0f);
            Vector3 forward = q * new Vector3(0f, 0f, s.z);
            Matrix4x4 m = new Matrix4x4();
            m.m33 = 1f;
            m.m00 = right.x; m.m10 = right.y; m.m20 = right.z;
            m.m01 = up.x; m.m11 = up.y; m.m21 = up.z;
            m.m02 = forward.x; m.m12 = forward.y; m.m22 = forward.z;
            m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
            return m;
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            float[] x = a.ToArray();
            float[] y = b.ToArray();
            float[] m = new float[16];
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                {
                    m[r * 4 + c] = x[r * 4] * y[c] + x[r * 4 + 1] * y[4 + c] + x[r * 4 + 2] * y[8 + c] + x[r * 4 + 3] * y[12 + c];
                }
            }
            return FromArray(m);
        }
    }
}
