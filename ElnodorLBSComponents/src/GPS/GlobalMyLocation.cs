using Microsoft.Xna.Framework;
using System;

namespace Elnodor.LBS.Components.GPS
{
    /// <summary>
    /// Global variable registry of GPS information
    /// </summary>
    public static class GlobalMyLocation
    {
        /// <summary>
        /// Sync the current location
        /// </summary>
        public static Func<Action<Point, float>, bool> SyncLocationFunction;

        /// <summary>
        /// Try Get the location location and if you had not sync it,
        /// the result is the last syncing location
        /// </summary>
        /// <param name="longitude"></param>
        /// <param name="latitude"></param>
        /// <returns></returns>
        public static bool TryGetMyLocation(out int longitude, out int latitude)
        {
            float angle;
            return TryGetMyLocation(out longitude, out latitude, out angle);
        }

        /// <summary>
        ///  Try Get the location location and if you had not sync it,
        /// the result is the last syncing location
        /// </summary>
        /// <param name="longitude"></param>
        /// <param name="latitude"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        public static bool TryGetMyLocation(out int longitude, out int latitude, out float angle)
        {
            // These defaults are returned when the callback never runs: point (0, 0) and angle 0.
            Point location = new Point();
            float direction = 0;

            // SyncLocationFunction must be assigned first. Its return value only picks the result.
            // Either way, the outputs hold whatever the callback last passed.
            if (SyncLocationFunction(
                new Action<Point, float>((Point l, float a) =>
            {
                location = l;
                direction = a;
            })))
            {
                longitude = location.X;
                latitude = location.Y;
                angle = direction;
                return true;
            }
            else
            {
                longitude = location.X;
                latitude = location.Y;
                angle = direction;
                return false;
            }
        }
    }
}
