// Stand-in for UnityEngine's Matrix4x4 (Unity engine): a plain 4x4 transform matrix with real maths
// (column vectors: a point p maps to M * p).
using System;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        // mRC: row R, column C.
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;

        public static Matrix4x4 identity
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                m.m00 = 1f;
                m.m11 = 1f;
                m.m22 = 1f;
                m.m33 = 1f;
                return m;
            }
        }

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
            Matrix4x4 m = identity;
            m.m00 = right.x; m.m10 = right.y; m.m20 = right.z;
            m.m01 = up.x; m.m11 = up.y; m.m21 = up.z;
            m.m02 = forward.x; m.m12 = forward.y; m.m22 = forward.z;
            m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
            return m;
        }

        /// <summary>The inverse matrix (Gauss-Jordan); all zero when the matrix cannot be inverted.</summary>
        public Matrix4x4 inverse
        {
            get
            {
                // Gauss-Jordan on [M | I], row-major, 8 values a row.
                float[] m = ToArray();
                float[] a = new float[32];
                for (int r = 0; r < 4; r++)
                {
                    Array.Copy(m, r * 4, a, r * 8, 4);
                    a[r * 8 + 4 + r] = 1f;
                }
                for (int col = 0; col < 4; col++)
                {
                    int pivot = col;
                    for (int r = col + 1; r < 4; r++)
                    {
                        if (MathF.Abs(a[r * 8 + col]) > MathF.Abs(a[pivot * 8 + col]))
                        {
                            pivot = r;
                        }
                    }
                    if (MathF.Abs(a[pivot * 8 + col]) < 1e-12f)
                    {
                        return new Matrix4x4();
                    }
                    for (int c = 0; c < 8; c++)
                    {
                        float t = a[col * 8 + c];
                        a[col * 8 + c] = a[pivot * 8 + c];
                        a[pivot * 8 + c] = t;
                    }
                    float d = a[col * 8 + col];
                    for (int c = 0; c < 8; c++)
                    {
                        a[col * 8 + c] /= d;
                    }
                    for (int r = 0; r < 4; r++)
                    {
                        float f = a[r * 8 + col];
                        if (r == col || f == 0f)
                        {
                            continue;
                        }
                        for (int c = 0; c < 8; c++)
                        {
                            a[r * 8 + c] -= f * a[col * 8 + c];
                        }
                    }
                }
                for (int r = 0; r < 4; r++)
                {
                    Array.Copy(a, r * 8 + 4, m, r * 4, 4);
                }
                return FromArray(m);
            }
        }

        /// <summary>Transforms a point, with the projective divide.</summary>
        public Vector3 MultiplyPoint(Vector3 p)
        {
            Vector3 v = MultiplyPoint3x4(p);
            float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
            return w == 0f ? v : v / w;
        }

        /// <summary>Transforms a point by the affine part (rotation, scale, translation).</summary>
        public Vector3 MultiplyPoint3x4(Vector3 p)
        {
            return new Vector3(
                m00 * p.x + m01 * p.y + m02 * p.z + m03,
                m10 * p.x + m11 * p.y + m12 * p.z + m13,
                m20 * p.x + m21 * p.y + m22 * p.z + m23);
        }

        /// <summary>Transforms a direction (no translation).</summary>
        public Vector3 MultiplyVector(Vector3 v)
        {
            return new Vector3(
                m00 * v.x + m01 * v.y + m02 * v.z,
                m10 * v.x + m11 * v.y + m12 * v.z,
                m20 * v.x + m21 * v.y + m22 * v.z);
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
