/*
 * Small geometry helpers: the direction of a delta in degrees, the distance between two points,
 * and a Vector2-to-Point conversion.
 */
using System;
using System.Windows;
using Microsoft.Xna.Framework;
using Point = System.Windows.Point;

namespace Rendarix.View.Common
{
    internal static class MathHelpers
    {
        private const double two_pi = 6.283185307179586;

        public static double GetAngle(double deltaX, double deltaY)
        {
            double angle = Math.Atan2(deltaY, deltaX);
            if (angle < 0)
            {
                angle = two_pi + angle;
            }
            // Negative Atan2 results are shifted by a full turn, so the result lies in [0, 360);
            // for example deltaX 0 and deltaY -1 give -π/2, then 3π/2, then 270.
            return angle * 360 / two_pi;
        }

        public static double GetDistance(Point p0, Point p1)
        {
            double deltaX = p0.X - p1.X;
            double deltaY = p0.Y - p1.Y;
            return Math.Sqrt((deltaX * deltaX) + (deltaY * deltaY));
        }

        public static Point ToPoint(this Vector2 v)
        {
            return new Point(v.X, v.Y);
        }
    }
}
