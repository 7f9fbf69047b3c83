/*
 * Holds a geometry as an array of integer XNA points, with no checks on the array.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Elnodor.WindowsPhone;

namespace Elnodor.LBS
{
    public class GeomRec
    {
        public Point[] Coordinates{ get; set; }
    }
}
