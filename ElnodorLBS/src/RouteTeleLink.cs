/*
 * One route link: its id, flags for holding the start or end, point lists and per-geometry
 * distances. The lists start empty, never null.
 */
using System.Collections.Generic;
namespace Elnodor.LBS
{
    public class RouteTeleLink
    {
        public int LinkId;
        public bool ContainStart = false;
        public bool ContainEnd = false;
        public List<Coordinate<float>> Points = new List<Coordinate<float>>();
        public List<Coordinate<float>> GeomCoordinates = new List<Coordinate<float>>();
        public List<double> GeomDistance = new List<double>();
        public RouteTeleLink(int linkIndex)
        {
            this.LinkId = linkIndex;
        }
    }
}
