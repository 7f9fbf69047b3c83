/*
 * Turns a road's centre-line points into vertices and triangle indices so the road can be drawn
 * with a width. InitializeRoadShape sizes the arrays, and Points must be filled before
 * MakeWideRoad runs. MakeWideRoad computes a unit-width offset across the road for each point and
 * writes the index list. PrepareToDraw then places two vertices per point at that offset times
 * half the line width, and can run again for a new zoom. GetOffset derives each offset from angles
 * that CalcVectorAngle measures against a horizontal reference ray. Point i owns Offsets[i] and
 * vertices 2i and 2i+1.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Draw;

namespace Elnodor.LBS
{
    public class RouteData
    {
        /// <summary>
        /// Length of the horizontal reference ray built from a point in GetOffset. Only its
        /// direction matters, but a zero length would make the measured angle NaN.
        /// </summary>
        protected const int EXTEND_DIS = 10;

        protected const float PI_MUL_2 = (float)Math.PI * 2;
        protected const float PI_OVER_2 = (float)Math.PI / 2;

        public Vector2[] Points = null;//道路的经纬度

        public Vector2[] GeomCoordinates;

        public List<LinkPointInfo> LinkStartPointInfo = new List<LinkPointInfo>();//道路的开始点信息

        public List<LinkPointInfo> LinkEndPointInfo = new List<LinkPointInfo>();//道路的结束点信息

        public double[] GeomDistance;

        /// <summary>
        /// Its length, (count - shapeCount) * 2, is what MakeWideRoad multiplies by three to size
        /// WideRoadDrawIndex.
        /// </summary>
        public short[] DrawIndex;

        public VertexPosition[] WideRoadPoints;

        public short[] WideRoadDrawIndex;

        /// <summary>
        /// Holds one offset per point at unit road width; PrepareToDraw scales copies of these and
        /// never the stored values.
        /// </summary>
        public Vector2[] Offsets;

        /// <summary>
        /// These hold the zoom-scaled widths from the last PrepareToDraw call.
        /// </summary>
        public double BorderWidth = 0;

        public double LineWidth = 0;

        /// <summary>
        /// Per segment, these hold the first index into Points, the number of points, and the first
        /// index into WideRoadDrawIndex. Empty segments are skipped and keep zeros.
        /// </summary>
        public int[] SegmentOffsetInfo;
        public int[] SegmentPointCountInfo;
        public int[] SegmentDrawIndexOffsetInfo;

        public int[] LinkIdInfo;
        public int[] LinkStartInfo;

        public ulong UpdatedCount = 0;

        public void InitializeRoadShape(int count, int shapeCount, int linkCount)
        {
            Points = new Vector2[count];
            GeomCoordinates = new Vector2[count];
            GeomDistance = new double[count];
            // A segment of n points needs 6(n - 1) widened indices. With shapeCount equal to the
            // segment count, this gives 2 × (points − segments): 10 points in 2 segments give 16
            // here and 48 in WideRoadDrawIndex. With no spare points the array stays null and
            // MakeWideRoad cannot run.
            int drawIndex = (count - shapeCount) * 2;
            if (drawIndex > 0)
            {
                DrawIndex = new short[drawIndex];
            }
            LinkIdInfo = new int[linkCount];
            LinkStartInfo = new int[linkCount];
        }

        /// <summary>
        /// Needs InitializeRoadShape first and Points filled. countArray lists each segment's point
        /// count in order, and the counts must sum to at most Points.Length. Each non-empty segment
        /// needs at least two points, because the start offset reads the next point. Vertex numbers
        /// are cast to short, so they fit only while Points has fewer than 16384 entries.
        /// </summary>
        public virtual void MakeWideRoad(int[] countArray)
        {
            SegmentPointCountInfo = new int[countArray.Length];
            SegmentOffsetInfo = new int[countArray.Length];
            SegmentDrawIndexOffsetInfo = new int[countArray.Length];

            Offsets = new Vector2[Points.Length];
            WideRoadPoints = new VertexPosition[2 * Points.Length];
            WideRoadDrawIndex = new short[DrawIndex.Length * 3];

            int widePointIndex = 0;
            int wideDrawIndex = 0;
            int vertexIndex = 0;
            int offsetIndex = 0;

            //从路段的第一个点开始
            for (int segIndex = 0; segIndex < countArray.Length; segIndex++)
            {
                int segPointCount = countArray[segIndex];
                if (segPointCount == 0)
                {
                    continue;
                }

                SegmentPointCountInfo[segIndex] = segPointCount;
                // offsetIndex and widePointIndex advance together, and vertexIndex stays at twice
                // widePointIndex.
                SegmentOffsetInfo[segIndex] = widePointIndex;
                SegmentDrawIndexOffsetInfo[segIndex] = wideDrawIndex;
                // GetOffset gets only this segment's points, so its index is local: widePointIndex
                // minus the segment's first index, which is 0 for the first point.
                Vector2[] segPoints = new Vector2[segPointCount];
                Array.Copy(Points, widePointIndex, segPoints, 0, segPointCount);

                Offsets[offsetIndex++] = GetOffset(widePointIndex++ - SegmentOffsetInfo[segIndex], segPoints, 1, PointPositionType.Start, EXTEND_DIS);
                // The start point contributes only its own vertex pair; the triangles that use it
                // are written together with the next point.
                WideRoadDrawIndex[wideDrawIndex++] = (short)vertexIndex++;
                WideRoadDrawIndex[wideDrawIndex++] = (short)vertexIndex++;

                for (int pointIndex = 1; pointIndex < segPointCount - 1; pointIndex++)
                {
                    Offsets[offsetIndex++] = GetOffset(widePointIndex++ - SegmentOffsetInfo[segIndex], segPoints, 1, PointPositionType.Mid, EXTEND_DIS);
                    // For a middle point at vertex a+2, this writes a+2, a+2, a+1, a+3, a+2, a+3.
                    // Read in threes after the start pair, the entries give two triangles per pair
                    // of neighbouring points, such as (a, a+1, a+2) and (a+2, a+1, a+3).
                    WideRoadDrawIndex[wideDrawIndex++] = (short)vertexIndex;
                    WideRoadDrawIndex[wideDrawIndex++] = (short)vertexIndex;
                    WideRoadDrawIndex[wideDrawIndex++] = (short)(vertexIndex - 1);
                    WideRoadDrawIndex[wideDrawIndex++] = (short)(vertexIndex + 1);
                    WideRoadDrawIndex[wideDrawIndex++] = (short)vertexIndex++;
                    WideRoadDrawIndex[wideDrawIndex++] = (short)vertexIndex++;
                }

                Offsets[offsetIndex++] = GetOffset(widePointIndex++ - SegmentOffsetInfo[segIndex], segPoints, 1, PointPositionType.End, EXTEND_DIS);
                // The end point at vertex b closes the last quad with b, b, b-1, b+1. A segment of
                // n points therefore gets 2 + 6(n - 2) + 4 = 6(n - 1) entries.
                WideRoadDrawIndex[wideDrawIndex++] = (short)vertexIndex;
                WideRoadDrawIndex[wideDrawIndex++] = (short)vertexIndex;
                WideRoadDrawIndex[wideDrawIndex++] = (short)(vertexIndex - 1);
                WideRoadDrawIndex[wideDrawIndex++] = (short)(vertexIndex + 1);
                // Steps past the end point's pair so the next segment starts at vertex 2 ×
                // widePointIndex.
                vertexIndex += 2;
            }
        }

        /// <summary>
        /// Requires MakeWideRoad to have run. Vector2 is a struct, so outOffset below is a scaled
        /// copy, and repeated calls at new zooms do not compound.
        /// </summary>
        public void PrepareToDraw(double lineWidth, double borderWidth, double zoomRatio)
        {
            //当前引导线按照居中进行缩放，不按照线宽计算底色宽度
            lineWidth *= zoomRatio;
            borderWidth *= zoomRatio;

            BorderWidth = borderWidth;
            LineWidth = lineWidth;

            // Example: lineWidth 8 at zoomRatio 0.5 gives 4, so the half width is 2. With offset
            // (0, 1) at point (10, 10), the two vertices go to (10, 12) and (10, 8).
            float outLineHalfWidth = (float)lineWidth / 2;
            float intLineHalfWidth = (float)borderWidth / 2;

            for (int offsetIndex = 0; offsetIndex < Offsets.Length; offsetIndex++)
            {
                Vector2 outOffset = Offsets[offsetIndex];
                outOffset.X *= outLineHalfWidth;
                outOffset.Y *= outLineHalfWidth;

                Vector2 inOffset = Offsets[offsetIndex];
                inOffset.X *= intLineHalfWidth;
                inOffset.Y *= intLineHalfWidth;

                // Only the Position of each vertex is written; vertex 2i goes on one side of the
                // centre line and 2i+1 on the other.
                int pointIndex = 2 * offsetIndex;
                WideRoadPoints[pointIndex].Position.X = Points[offsetIndex].X + outOffset.X;
                WideRoadPoints[pointIndex].Position.Y = Points[offsetIndex].Y + outOffset.Y;

                WideRoadPoints[++pointIndex].Position.X = Points[offsetIndex].X - outOffset.X;
                WideRoadPoints[pointIndex].Position.Y = Points[offsetIndex].Y - outOffset.Y;
            }
        }

		/// <summary>
        /// 计算道路中一个分段上的类型点的下标信息
        /// </summary>
        public static void CalculateIndexInfo(int segmentIndex, int pointIndex, out int widePointDrawIndexIndex)
        {
            //以第一段的第二点开始，算出在widePointIndex和widePointDrawIndexIndex中的下标
            widePointDrawIndexIndex = (pointIndex - segmentIndex) * 6;
        }


        /// <summary>
        /// 获得非中心线点在屏幕的偏移值
        /// </summary>
        /// <param name="iIndex">该非中心线点在非中心线点集中的下标</param>
        /// <param name="fRadii">当前缩放比例下的路宽</param>
        /// <returns>非中心线点在屏幕的偏移值</returns>
        public static Vector2 GetOffset(int iIndex, IList<Vector2> lstPoint,
                                    double fRadii, PointPositionType type, int extendDis)
        {
            // Returns a vector across the road at lstPoint[iIndex]. Its length is fRadii at
            // segment ends and can reach three times fRadii at a bend; iIndex counts within
            // lstPoint.
            Vector2 vOffset = new Vector2();
            double fTheta = 0;

            if (type == PointPositionType.Start)
            {
                Vector2 vPoint = lstPoint[iIndex];
                Vector2 vNextPoint = lstPoint[iIndex + 1];
                Vector2 vExtendPoint = new Vector2(vNextPoint.X + extendDis, vNextPoint.Y);
                // The angle is the direction from the next point back to this one, measured
                // against the horizontal ray. It is then turned a quarter turn so the offset is
                // perpendicular to the first stretch.
                fTheta = RouteData.CalcVectorAngle(vExtendPoint.X, vExtendPoint.Y, vNextPoint.X, vNextPoint.Y, vPoint.X, vPoint.Y) + PI_OVER_2;
            }
            else if (type == PointPositionType.End)
            {
                Vector2 vPoint = lstPoint[iIndex];
                Vector2 vLastPoint = lstPoint[iIndex - 1];
                Vector2 vExtendPoint = new Vector2(vLastPoint.X + extendDis, vLastPoint.Y);
                // The last point works the same way, using the direction from the previous point
                // and turning the other way.
                fTheta = RouteData.CalcVectorAngle(vExtendPoint.X, vExtendPoint.Y, vLastPoint.X, vLastPoint.Y, vPoint.X, vPoint.Y) - PI_OVER_2;
            }
            else
            {

                float fMinDistance = 1;
                Vector2 vLastPoint = lstPoint[iIndex - 1];
                Vector2 vPoint = lstPoint[iIndex];
                Vector2 vNextPoint;
                // A neighbour closer than fMinDistance gives an unreliable angle, so the point
                // before it is used instead. At the second point there is none, so the offset is
                // computed as the Start case would compute it for this point, and the method
                // returns early.
                if (RouteHelper.CalculateDistance(vLastPoint.X, vLastPoint.Y, vPoint.X, vPoint.Y) < fMinDistance)
                {
                    if (iIndex > 1)
                    {
                        vLastPoint = lstPoint[iIndex - 2];
                    }
                    else
                    {
                        vLastPoint = lstPoint[iIndex];
                        vPoint = lstPoint[iIndex + 1];

                        vNextPoint = new Vector2(vPoint.X + extendDis, vPoint.Y);
                        fTheta = RouteData.CalcVectorAngle(vNextPoint.X, vNextPoint.Y, vPoint.X, vPoint.Y, vLastPoint.X, vLastPoint.Y) + PI_OVER_2;
                        // These early returns leave a zero vector when the angle is NaN, unlike
                        // the (fRadii, fRadii) fallback at the end.
                        if (!double.IsNaN(fTheta))
                        {
                            vOffset.X = (float)(fRadii * Math.Cos(fTheta));
                            vOffset.Y = (float)(fRadii * Math.Sin(fTheta));
                        }

                        return vOffset;
                    }
                }

                vNextPoint = lstPoint[iIndex + 1];
                // A next point that is too close is handled the same way: use the point one
                // further on, or at the second-to-last point fall back to the End case for this
                // point.
                if (RouteHelper.CalculateDistance(vNextPoint.X, vNextPoint.Y, vPoint.X, vPoint.Y) < fMinDistance)
                {
                    if (iIndex < lstPoint.Count - 2)
                    {
                        vNextPoint = lstPoint[iIndex + 2];
                    }
                    else
                    {
                        vLastPoint = lstPoint[iIndex];
                        vPoint = lstPoint[iIndex - 1];
                        vNextPoint = new Vector2(vPoint.X + extendDis, vPoint.Y);
                        fTheta = RouteData.CalcVectorAngle(vNextPoint.X, vNextPoint.Y, vPoint.X, vPoint.Y, vLastPoint.X, vLastPoint.Y) - PI_OVER_2;
                        if (!double.IsNaN(fTheta))
                        {
                            vOffset.X = (float)(fRadii * Math.Cos(fTheta));
                            vOffset.Y = (float)(fRadii * Math.Sin(fTheta));
                        }

                        return vOffset;
                    }
                }

                // Half the angle at this point between the previous and next points, which is the
                // direction of the bend's bisector relative to the previous point.
                double halfTheta = RouteData.CalcVectorAngle(vLastPoint.X, vLastPoint.Y, vPoint.X,
                                           vPoint.Y, vNextPoint.X, vNextPoint.Y) / 2;
                vNextPoint.X = vPoint.X + extendDis;
                vNextPoint.Y = vPoint.Y;
                double theta2 = RouteData.CalcVectorAngle(vLastPoint.X, vLastPoint.Y, vPoint.X,
                    vPoint.Y, vNextPoint.X, vNextPoint.Y);

                // theta2 is the previous point's direction against the horizontal ray, so
                // subtracting it turns the bisector into an absolute angle.
                fTheta = halfTheta - theta2;

                // This is the mitre length that keeps both edges fRadii from the centre line. A
                // straight line gives 1/sin(π/2) = 1, and a right angle gives 1/sin(π/4) ≈ 1.41.
                // At or beyond three times fRadii, meaning angles under about 39°, the plain width
                // is kept; a 10° angle would otherwise give 11.5.
                double hypotenuse = fRadii / Math.Abs(Math.Sin(halfTheta));
                if (hypotenuse < fRadii * 3)
                {
                    fRadii = hypotenuse;
                }
            }
            if (!double.IsNaN(fTheta))
            {
                vOffset.X = (float)(fRadii * Math.Cos(fTheta));
                vOffset.Y = (float)(fRadii * Math.Sin(fTheta));
            }
            else
            {
                // With no usable angle, the offset falls back to fRadii on both axes.
                vOffset.X = (float)fRadii;
                vOffset.Y = (float)fRadii;
            }

            return vOffset;
        }

        //驴头坐标看地理坐标计算出的余弦函数有些奇怪，所以这里还得反过来算正弦
        //返回角度范围：0~2PI
        public static double CalcVectorAngle(double sx, double sy, double px, double py, double ex, double ey)
        {
            // Returns the angle at p from ray p→s round to ray p→e, in the range 0 to 2π. Example:
            // s (1, 0), p (0, 0), e (0, 1) gives cosine 0 and π/2. With e (0, -1), the orientation
            // test below is negative and the result is 3π/2.
            double dAngle = 0;
            double x = 0;
            double y = 0;
            double dist1;
            double dist2;
            double dist3;
            //起点到中间点，中间点到终点
            x = sx - px;
            y = sy - py;

            dist1 = System.Math.Sqrt(x * x + y * y);

            x = ex - px;
            y = ey - py;

            dist2 = System.Math.Sqrt(x * x + y * y);

            //起点到终点距离
            x = ex - sx;
            y = ey - sy;
            dist3 = System.Math.Sqrt(x * x + y * y);

            double dCosAngle = 0;
            if ((dist1 == 0 && dist2 == 0) || (dist1 == 0 && dist3 == 0) ||
                (dist2 != 0 || dist3 != 0))
            {
                // Law of cosines for the angle at p between s and e. A zero distance makes this
                // 0/0 or infinite; values past either bound are clamped, but 0/0 still makes Acos
                // return NaN. GetOffset tests for this.
                dCosAngle = (dist1 * dist1 + dist2 * dist2 - dist3 * dist3) / (2 * dist1 * dist2);
                dAngle = System.Math.Acos(dCosAngle < -1.0 ? -1.0 : (dCosAngle > 1.0 ? 1.0 : dCosAngle));
            }

            double uRst = 0;
            // dist1 to dist3 are reused here as the three terms of twice the signed area of
            // triangle p, s, e. A negative sum means e lies on the other side of p→s, so the angle
            // is taken the long way round.
            dist1 = px * (sy - ey);
            dist2 = sx * (ey - py);
            dist3 = ex * (py - sy);
            uRst = dist1 + dist2 + dist3;
            if (uRst < 0.0)
            {
                dAngle = PI_MUL_2 - dAngle;
            }

            return dAngle;
        }

        public static double CalculateMinDistance(double aX, double aY, double bX, double bY, double cX, double cY)
        {
            // Returns the shorter of the distances from b to a and from b to c. For example, a (3,
            // 4), b (0, 0), c (0, 2) gives 2; on a tie the a-side distance is returned.
            double x = aX - bX;
            double y = aY - bY;

            double dist1 = System.Math.Sqrt(x * x + y * y);

            x = cX - bX;
            y = cY - bY;

            double dist2 = System.Math.Sqrt(x * x + y * y);

            if (dist1 > dist2)
            {
                return dist2;
            }

            return dist1;
        }

    }
}
