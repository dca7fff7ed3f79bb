// Stands in for Unity's Quaternion and Matrix4x4: rotations and affine transforms, done for real.
using System;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>
        /// Turns about z, then x, then y, as the engine does.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            return Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);
        }

        static Quaternion Axis(float ax, float ay, float az, float degrees)
        {
            float half = degrees * Mathf.PI / 360f;
            float s = MathF.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(half));
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        /// <summary>
        /// Read back from the rotation matrix of Euler's z-x-y order, each angle in 0 to 360.
        /// </summary>
        public Vector3 eulerAngles
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, this, Vector3.one);
                float ax = MathF.Asin(Mathf.Clamp(-m[1, 2], -1, 1));
                float ay = MathF.Atan2(m[0, 2], m[2, 2]);
                float az = MathF.Atan2(m[1, 0], m[1, 1]);
                return new Vector3(Degrees(ax), Degrees(ay), Degrees(az));
            }
        }

        static float Degrees(float radians)
        {
            // Rounding to four decimals makes near-whole angles exact here; Unity returns the
            // unrounded angles.
            float d = MathF.Round(radians * 180f / Mathf.PI * 1e4f) / 1e4f % 360f;
            return d < 0 ? d + 360f : d;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v) => Matrix4x4.TRS(Vector3.zero, q, Vector3.one).MultiplyPoint3x4(v);
    }

    public struct Matrix4x4
    {
        /// <summary>
        /// Null in a default Matrix4x4, so indexing one throws here, where Unity's default matrix
        /// reads as all zeros.
        /// </summary>
        float[,] m;

        /// <summary>
        /// Read-only here; Unity's indexer can also set an element.
        /// </summary>
        public float this[int row, int column] => m[row, column];

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            float x = q.x, y = q.y, z = q.z, w = q.w;
            return new Matrix4x4
            {
                m = new float[,]
                {
                    { (1 - 2 * (y * y + z * z)) * s.x, 2 * (x * y - z * w) * s.y, 2 * (x * z + y * w) * s.z, pos.x },
                    { 2 * (x * y + z * w) * s.x, (1 - 2 * (x * x + z * z)) * s.y, 2 * (y * z - x * w) * s.z, pos.y },
                    { 2 * (x * z - y * w) * s.x, 2 * (y * z + x * w) * s.y, (1 - 2 * (x * x + y * y)) * s.z, pos.z },
                    { 0, 0, 0, 1 }
                }
            };
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            float[,] r = new float[4, 4];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        r[i, j] += a.m[i, k] * b.m[k, j];
                    }
                }
            }
            return new Matrix4x4 { m = r };
        }

        /// <summary>
        /// The inverse of an affine matrix: the inverted 3x3 part, then the translation undone.
        /// </summary>
        public Matrix4x4 inverse
        {
            get
            {
                float[,] r = new float[4, 4];
                float det = m[0, 0] * (m[1, 1] * m[2, 2] - m[1, 2] * m[2, 1])
                    - m[0, 1] * (m[1, 0] * m[2, 2] - m[1, 2] * m[2, 0])
                    + m[0, 2] * (m[1, 0] * m[2, 1] - m[1, 1] * m[2, 0]);
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        // The cofactor of (j, i), from the cyclic neighbours of each index.
                        int j1 = (j + 1) % 3, j2 = (j + 2) % 3, i1 = (i + 1) % 3, i2 = (i + 2) % 3;
                        r[i, j] = (m[j1, i1] * m[j2, i2] - m[j1, i2] * m[j2, i1]) / det;
                    }
                }
                for (int i = 0; i < 3; i++)
                {
                    r[i, 3] = -(r[i, 0] * m[0, 3] + r[i, 1] * m[1, 3] + r[i, 2] * m[2, 3]);
                }
                r[3, 3] = 1;
                return new Matrix4x4 { m = r };
            }
        }

        public Vector3 MultiplyPoint3x4(Vector3 p)
        {
            return new Vector3(
                m[0, 0] * p.x + m[0, 1] * p.y + m[0, 2] * p.z + m[0, 3],
                m[1, 0] * p.x + m[1, 1] * p.y + m[1, 2] * p.z + m[1, 3],
                m[2, 0] * p.x + m[2, 1] * p.y + m[2, 2] * p.z + m[2, 3]);
        }
    }
}
