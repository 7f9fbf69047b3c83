using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone
{
    /// <summary>
    /// A 2D affine transform as a 3x3 matrix for row vectors (x, y, 1), composed left to right.
    /// </summary>
    public struct Matrix33
    {
        public float M11, M12, M13;
        public float M21, M22, M23;
        public float M31, M32, M33;

        public static Matrix33 CreateTranslation(Vector2 offset)
        {
            return new Matrix33 { M11 = 1, M22 = 1, M31 = offset.X, M32 = offset.Y, M33 = 1 };
        }

        /// <summary>
        /// Screen pixels (from the top-left, y down) of a width by height screen to 3D coordinates
        /// (from the centre, y up).
        /// </summary>
        public static Matrix33 Create2DTo3DTranslation(float width, float height)
        {
            return new Matrix33 { M11 = 1, M22 = -1, M31 = -width / 2, M32 = height / 2, M33 = 1 };
        }

        public static Matrix33 operator *(Matrix33 a, Matrix33 b)
        {
            return new Matrix33
            {
                M11 = a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31,
                M12 = a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32,
                M13 = a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33,
                M21 = a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31,
                M22 = a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32,
                M23 = a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33,
                M31 = a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31,
                M32 = a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32,
                M33 = a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33,
            };
        }
    }
}
