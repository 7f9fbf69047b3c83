/*
 * Route drawing helpers: a camera that takes route zoom levels, a data holder for one public
 * transport line, and static geometry routines. RouteHelper turns route geometry from geo points
 * into screen-3D points. It also thins a polyline and widens it into two vertex sets, a road and a
 * narrower figure, that share one triangle index list. Finally, it measures a polyline's
 * cumulative lengths so that a point a given distance along it can be mapped to 2D screen
 * coordinates.
 */
using System;


using System.IO.IsolatedStorage;

using Elnodor.WindowsPhone;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone.Draw;

namespace Elnodor.LBS
{
    public class RouteCamerist : RegularCameristBase
    {
        public RouteCamerist(Map map)
            : base(map)
        {

        }

        /// <summary>
        /// Zoom levels come from RouteDivideRule.Levels.
        /// </summary>
        public override LevelInfo[] GetLevels()
        {
            return RouteDivideRule.Levels;
        }
    }

    public sealed class BusLineInfo
    {
        public PublicTransportMode PublicTransportMode { get; set; }
        public SubwayLineType SubwayLineType { get; set; }
        public BusLineType BusLineType { get; set; }
        public LineDirection LineDirection { get; set; }
        public uint RouteLength { get; set; }

        /// <summary>
        /// RouteLength divided by 1000; for example, 12345 gives 12.345.
        /// </summary>
        public float RouteKilometer
        {
            get
            {
                return (float)(this.RouteLength / 1000.0);
            }
        }

        public ushort StationCount { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public uint IntervalTime { get; set; }
        public uint Guid { get; set; }
        public string Name { get; set; }
        public uint TotalTime { get; set; }


        public uint MinPrice { get; set; }
        /// <summary>
        /// Both YUAN properties divide the stored integer by 10; for example, 25 gives 2.5.
        /// </summary>
        public float MinPriceYUAN { get { return (float)this.MinPrice / 10f; } }
        public uint TotalPrice { get; set; }
        public float TotalPriceYUAN { get { return (float)this.TotalPrice / 10f; } }
        public TicketingType TicketingType { get; set; }

        public Point[] Polyline { get; set; }
        public Station[] Stations { get; set; }


        public sealed class Station
        {
            public uint Guid { get; set; }
            public string Name { get; set; }
            public Point Location { get; set; }
            public int Number { get; set; }
            public bool HasNext { get; set; }

            public override string ToString()
            {
                return string.Format("name = {0},  id = {1}, location = {2}", this.Name, this.Guid, this.Location);
            }
        }


        public override string ToString()
        {
            return string.Format("name = {0}, guid = {1}, pt = {2}, tc = {3}, st = {4}, et = {5}",
                this.Name, this.Guid, this.PublicTransportMode,
                 this.StationCount, this.StartTime, this.EndTime);
        }
    }

    public static class RouteHelper
    {
        /// <summary>
        /// Called with a radius of 1 and EXTEND_DIS. The returned vector is multiplied by a width
        /// in CalculateDrawData, so it should give the offset for a width of one at point iIndex.
        /// </summary>
        public delegate Vector2 GetOffset(int iIndex, IList<Vector2> lstPoint, double fRadii, PointPositionType type, int extendDis);

        /// <summary>
        /// Points closer than s_iMinDis to the last kept point are dropped. For example, (0,0),
        /// (1,0), (3,0) keeps only (0,0) and (3,0). If fewer than two points remain, all three
        /// outputs are empty arrays.
        /// </summary>
        public static void CalculateDrawData(IList<Vector2> Points, float roadWidth, float figureWidth, 
            GetOffset GetOffset, out Elnodor.WindowsPhone.Draw.VertexPosition[] wideRoad, 
            out Elnodor.WindowsPhone.Draw.VertexPosition[] figure, out short[] drawIndex)
        {
            //去除Point中间距离过近的点 
            List<Vector2> mPoints = new List<Vector2>(Points.Count);
            if(Points.Count < 2)
            {
                wideRoad = new Elnodor.WindowsPhone.Draw.VertexPosition[0] ;
                figure = new Elnodor.WindowsPhone.Draw.VertexPosition[0] ;
                drawIndex = new short[0];
                return ;
            }
            mPoints.Add(Points[0]);
            for (int i = 1; i < Points.Count; i++)
            {
                if (CalculateDistance(Points[i].X, Points[i].Y, mPoints[mPoints.Count - 1].X, mPoints[mPoints.Count - 1].Y) >= s_iMinDis)
                {
                    mPoints.Add(Points[i]);
                }
            }

            int count = mPoints.Count;
            if (count < 2)
            {
                wideRoad = new Elnodor.WindowsPhone.Draw.VertexPosition[0] ;
                figure = new Elnodor.WindowsPhone.Draw.VertexPosition[0] ;
                drawIndex = new short[0];
                return;
            }

            Vector2[] extended = new Vector2[count];

            // Each kept point yields two vertices: index 2i on the plus side of its offset and
            // 2i+1 on the minus side.
            wideRoad = new Elnodor.WindowsPhone.Draw.VertexPosition[count * 2];
            figure = new Elnodor.WindowsPhone.Draw.VertexPosition[count * 2];
            // Each segment becomes two triangles, so there are (count - 1) * 6 indices.
            drawIndex = new short[(count - 1) * 3 * 2];


            int iIndexCount = 0;
            short iPointCount = 0;
            extended[0] = GetOffset(0, mPoints, 1, PointPositionType.Start, EXTEND_DIS);
            // Trace with three points: the start adds 0,1,2; the middle point adds 2,1,3 and
            // 2,3,4; the end adds 4,3,5. That is 12 indices over vertices 0 to 5, and each pair of
            // triangles fills the quad between consecutive point pairs.
            drawIndex[iIndexCount++] = iPointCount;
            drawIndex[iIndexCount++] = ++iPointCount;
            drawIndex[iIndexCount++] = ++iPointCount;

            for (int i = 1; i < count - 1; ++i)
            {
                extended[i] = GetOffset(i, mPoints, 1, PointPositionType.Mid, EXTEND_DIS);

                drawIndex[iIndexCount++] = iPointCount;
                drawIndex[iIndexCount++] = (short)(iPointCount - 1);
                drawIndex[iIndexCount++] = (short)(iPointCount + 1);
                drawIndex[iIndexCount++] = iPointCount;
                drawIndex[iIndexCount++] = ++iPointCount;
                drawIndex[iIndexCount++] = ++iPointCount;
            }

            extended[count - 1] = GetOffset(count - 1, mPoints, 1, PointPositionType.End, EXTEND_DIS);
            drawIndex[iIndexCount++] = iPointCount;
            drawIndex[iIndexCount++] = (short)(iPointCount - 1);
            drawIndex[iIndexCount++] = (short)(iPointCount + 1);
            iPointCount = 0;
            // The road and the figure use the same direction scaled by their own widths. For
            // example, point (10,10) with offset (0,1) and roadWidth 4 gives road vertices (10,14)
            // and (10,6).
            for (int i = 0; i < count; ++i)
            {
                var ex = extended[i];
                ex.X *= roadWidth;
                ex.Y *= roadWidth;
                var ex2 = extended[i];
                ex2.X *= figureWidth;
                ex2.Y *= figureWidth;
                wideRoad[iPointCount].Position.X = mPoints[i].X + ex.X;
                wideRoad[iPointCount].Position.Y = mPoints[i].Y + ex.Y;
                figure[iPointCount].Position.X = mPoints[i].X + ex2.X;
                figure[iPointCount].Position.Y = mPoints[i].Y + ex2.Y;
                iPointCount++;
                wideRoad[iPointCount].Position.X = mPoints[i].X - ex.X;
                wideRoad[iPointCount].Position.Y = mPoints[i].Y - ex.Y;
                figure[iPointCount].Position.X = mPoints[i].X - ex2.X;
                figure[iPointCount].Position.Y = mPoints[i].Y - ex2.Y;
                iPointCount++;
            }
        }

        /// <summary>
        /// Builds one list per route by joining every link's geometry in order, without removing
        /// the repeated point where links meet.
        /// </summary>
        public static List<Vector2>[] GetScreenPoints(WalkOrBusRoute[] routes, Screen screen)
        {
            List<Vector2>[] pathPoints = new List<Vector2>[routes.Length];
            for (int i = 0; i < routes.Length; ++i)
            {
                pathPoints[i] = new List<Vector2>();
                for (int j = 0; j < routes[i].Links.Length; j++)
                {
                    WalkOrBusLink link = routes[i].Links[j];
                    for (int k = 0; k < link.LinkGeom.Length; k++)
                    {
                        Point point = link.LinkGeom[k];
                        double screenX = screen.LongToScreen3DX(point.X);
                        double screenY = screen.LatToScreen3DY(point.Y);
                        pathPoints[i].Add(new Vector2((float)screenX, (float)screenY));
                    }
                }
            }
            return pathPoints;
        }

        public static List<Vector2> GetScreenPoints(this Point[] link, Screen screen)
        {
            List<Vector2> pathPoints = new List<Vector2>();
            for (int j = 0; j < link.Length; j++)
            {
                double screenX = screen.LongToScreen3DX(link[j].X);
                double screenY = screen.LatToScreen3DY(link[j].Y);
                pathPoints.Add(new Vector2((float)screenX, (float)screenY));
            }
            return pathPoints;
        }

        /// <summary>
        /// All links are merged into one list and returned as a one-element array, matching the
        /// multi-route overloads.
        /// </summary>
        public static List<Vector2>[] GetScreenPoints(RGRoute rgRoute, Screen screen)
        {
            List<Vector2> resultPathPoints = new List<Vector2>();
            for (int j = 0; j < rgRoute.Links.Length; j++)
            {
                for (int k = 0; k < rgRoute.Links[j].LinkGeom.Length; k++)
                {
                    Point point = rgRoute.Links[j].LinkGeom[k];
                    double screenX = screen.LongToScreen3DX(point.X);
                    double screenY = screen.LatToScreen3DY(point.Y);
                    resultPathPoints.Add(new Vector2((float)screenX, (float)screenY));
                }
            }

            return new List<Vector2>[] { resultPathPoints };
        }

        public static List<Vector2>[] GetScreenPoints(IEnumerable<PublicTransportStationInfo> busRoutes, Screen screen)
        {
            // Count() walks the sequence once, and the foreach walks it again.
            int count = busRoutes.Count();
            List<Vector2>[] pathPoints = new List<Vector2>[count];
            int index = 0;
            foreach (var route in busRoutes)
            {
                pathPoints[index] = new List<Vector2>();
                for (int j = 0; j < route.RoutePolyline.Length; j++)
                {
                    Point point = route.RoutePolyline[j];
                    double screenX = screen.LongToScreen3DX(point.X);
                    double screenY = screen.LatToScreen3DY(point.Y);
                    pathPoints[index].Add(new Vector2((float)screenX, (float)screenY));
                }
                index++;
            }
            return pathPoints;
        }

        /// <summary>
        /// disInfo and polylineLength must come from GetPolylineDisInfo on the same polyline. With
        /// fewer than two points, or a length of zero, the result is (-1000, -1000).
        /// </summary>
        public static Vector2 GetScreen2DPosition(IList<Vector2> lstPolyline, IList<float> disInfo, float distance, float polylineLength, Screen screen)
        {
            Vector2 result = new Vector2(-1000, -1000);
            if (lstPolyline != null && lstPolyline.Count > 1 && polylineLength > 0)
            {
                // Example: with length 100, a distance of 250 becomes 50.
                distance %= polylineLength;      // 溢出循环处理
                float offDistance = 0;
                int index = 1;
                // Finds the first point whose cumulative distance reaches the target. With disInfo
                // [0, 30, 100] and distance 50, this gives index 2 and offDistance 20, so the
                // position lies 20/70 of the way along the second segment.
                for (; index < lstPolyline.Count; ++index)
                {
                    if (disInfo[index] >= distance)
                    {
                        offDistance = distance - disInfo[index - 1];
                        break;
                    }
                }

                var posOnSegment = CalculatePointOnSegment(lstPolyline[index - 1], lstPolyline[index], offDistance, disInfo[index] - disInfo[index - 1]);
                float screenX, screenY;
                // The interpolation is done in screen-3D space and only the result is converted to
                // 2D.
                screen.ConvertScreen3DToScreen2D(posOnSegment.X, posOnSegment.Y, out screenX, out screenY);
                result.X = screenX;
                result.Y = screenY;
            }
            return result;
        }

        /// <summary>
        /// disInfo[i] is the length from the start to point i. For example, (0,0), (3,4), (3,10)
        /// gives [0, 5, 11] and returns 11. A null list or one with fewer than two points gives an
        /// empty array and 0.
        /// </summary>
        public static float GetPolylineDisInfo(IList<Vector2> lstPolyline, out float[] disInfo)
        {
            float polylineLength = 0f;
            if(lstPolyline != null && lstPolyline.Count > 1)
            {
                disInfo = new float[lstPolyline.Count];
                for(int i = 0; i < lstPolyline.Count - 1; ++i)
                {
                     disInfo[i] = polylineLength;
                     polylineLength += (float)CalculateDistance(lstPolyline[i].X, lstPolyline[i].Y, lstPolyline[i+1].X, lstPolyline[i+1].Y);
                }
                disInfo[lstPolyline.Count-1] = polylineLength;
            }
            else
            {
                disInfo = new float[0];
            }
            return polylineLength;
        }

        /// <summary>
        /// Linear interpolation by distance / segmentDis. For example, (0,0) to (10,0) with
        /// distance 3 and segmentDis 10 gives (3,0).
        /// </summary>
        public static Vector2 CalculatePointOnSegment(Vector2 first, Vector2 second, float distance, float segmentDis)
        {
            Vector2 vec = second - first;
            double factor = distance / segmentDis;
            return first + (vec * (float)factor);
        }

        public static double CalculateDistance(float aX, float aY, float bX, float bY)
        {
            float diffX = aX - bX;
            float diffY = aY - bY;
            return Math.Sqrt(diffX * diffX + diffY * diffY);
        }

        /// <summary>
        /// The same ten colours as Colors, as Vector3. The fixed size ColorCount means the
        /// initializer must have exactly that many entries or it will not compile.
        /// </summary>
        public static readonly Vector3[] ColorSchemes = new Vector3[ColorCount]
        { 
            Color.Blue.ToVector3(), 
            Color.Brown.ToVector3(),
            Color.Green.ToVector3(),
            Color.Pink.ToVector3(),
            Color.Purple.ToVector3(),
            Color.Red.ToVector3(),
            Color.Teal.ToVector3(),
            Color.Lime.ToVector3(),
            Color.Magenta.ToVector3(),
            Color.Orange.ToVector3(),
        };

        public const int ColorCount = 10;
        
        /// <summary>
        /// This array's length comes from its initializer alone and is not tied to ColorCount.
        /// </summary>
        public static readonly Color[] Colors = new Color[]{
            Color.Blue,
            Color.Brown,
            Color.Green,
            Color.Pink,
            Color.Purple,
            Color.Red,
            Color.Teal,
            Color.Lime,
            Color.Magenta,
            Color.Orange
        };

        /// <summary>
        /// Minimum spacing, in screen-3D units, between points kept by CalculateDrawData.
        /// </summary>
        private static readonly int s_iMinDis = 2;
        private const int EXTEND_DIS = 5;
    }
}
