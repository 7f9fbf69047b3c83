using System;

namespace Elnodor.WindowsPhone
{
    /// <summary>
    /// A 2D vector of doubles, for geo coordinates that a float would round.
    /// </summary>
    public struct DVector2
    {
        public double X;
        public double Y;

        public DVector2(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double Length()
        {
            return Math.Sqrt(X * X + Y * Y);
        }

        public static DVector2 operator +(DVector2 a, DVector2 b)
        {
            return new DVector2(a.X + b.X, a.Y + b.Y);
        }

        public static DVector2 operator -(DVector2 a, DVector2 b)
        {
            return new DVector2(a.X - b.X, a.Y - b.Y);
        }

        public static DVector2 operator *(DVector2 a, double b)
        {
            return new DVector2(a.X * b, a.Y * b);
        }

        public static DVector2 operator /(DVector2 a, double b)
        {
            return new DVector2(a.X / b, a.Y / b);
        }
    }
}
