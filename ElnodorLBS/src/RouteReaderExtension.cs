/*
 * Adds ReadPoint, which reads X and then Y as two consecutive 4-byte integers from a RouteReader.
 */
using Microsoft.Xna.Framework;

namespace Elnodor.LBS
{
    public static class RouteReaderExtension
    {
        public static Point ReadPoint(this RouteReader routeReader)
        {
            return new Point
            {
                X = routeReader.Read4Byte(),
                Y = routeReader.Read4Byte()
            };
        }
    }
}
