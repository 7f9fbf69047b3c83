/*
 * Widens a route's centre line the same way as RouteData, but with a looser mitre limit at bends.
 * MakeWideRoad and GetOffset are declared new, so they hide the base members rather than override
 * them. A call through a RouteData reference runs the base versions, while MakeWideRoad called on
 * this type uses this class's GetOffset. The vertex numbering and index list it writes match
 * RouteData's, so the base PrepareToDraw works on the result unchanged.
 */
using System;
using System.Collections.Generic;
using Elnodor.WindowsPhone.Draw;
using Microsoft.Xna.Framework;

namespace Elnodor.LBS
{
    public class WalkOrBusRouteData : RouteData
    {
        /// <summary>
        /// The preconditions match the base: InitializeRoadShape first, Points filled, every
        /// non-empty segment of at least two points, and counts summing to at most Points.Length.
        /// </summary>
        public new void MakeWideRoad(int[] countArray)
        {
            SegmentPointCountInfo = new int[countArray.Length];
            SegmentOffsetInfo = new int[countArray.Length];
            SegmentDrawIndexOffsetInfo = new int[countArray.Length];

            int radis = 1;

            Offsets = new Vector2[Points.Length];
            int vertexNum = 2 * Points.Length;
            WideRoadPoints = new VertexPosition[vertexNum];
            WideRoadDrawIndex = new short[DrawIndex.Length * 3];

            int widePointIndex = 0;//把boder和line区分开了
            int wideDrawIndex = 0;
            int vertexIndex = 0;

            // s2wPointIndex advances with widePointIndex, keeping Offsets aligned with Points,
            // while vertexIndex stays at twice that value.
            int s2wPointIndex = 0;
            for (int segIndex = 0; segIndex < countArray.Length; segIndex++)
            {
                if (countArray[segIndex] != 0)
                {
                    SegmentPointCountInfo[segIndex] = countArray[segIndex];
                    SegmentOffsetInfo[segIndex] = widePointIndex;
                    SegmentDrawIndexOffsetInfo[segIndex] = wideDrawIndex;
                    Vector2[] segPoints = new Vector2[countArray[segIndex]];
                    Array.Copy(Points, widePointIndex, segPoints, 0, countArray[segIndex]);
                    // The first argument is the point's index inside segPoints, which is 0 for the
                    // start point.
                    Vector2 offsetVector2 = GetOffset(widePointIndex - SegmentOffsetInfo[segIndex], segPoints, 1, PointPositionType.Start, EXTEND_DIS);
                    Offsets[s2wPointIndex++] = offsetVector2;
                    offsetVector2.X = offsetVector2.X * radis;
                    offsetVector2.Y = offsetVector2.Y * radis;
                    // The start point writes only its own vertex pair, v and v + 1; its triangles
                    // are completed by the next point.
                    WideRoadDrawIndex[wideDrawIndex++] = (short)vertexIndex;
                    ++vertexIndex;
                    WideRoadDrawIndex[wideDrawIndex++] = (short)vertexIndex;
                    ++widePointIndex;
                    ++vertexIndex;
                    for (int pointIndex = 1; pointIndex < countArray[segIndex] - 1; pointIndex++)
                    {
                        offsetVector2 = GetOffset(widePointIndex - SegmentOffsetInfo[segIndex], segPoints, 1, PointPositionType.Mid, EXTEND_DIS);
                        Offsets[s2wPointIndex++] = offsetVector2;
                        offsetVector2.X = offsetVector2.X * radis;
                        offsetVector2.Y = offsetVector2.Y * radis;

                        // For a middle point at vertex a + 2, this emits a + 2, a + 2, a + 1, a +
                        // 3, a + 2, a + 3. Together with the entries before it, this forms the
                        // triangles (a, a+1, a+2) and (a+2, a+1, a+3).
                        WideRoadDrawIndex[wideDrawIndex++] = (short)vertexIndex;
                        WideRoadDrawIndex[wideDrawIndex++] = (short)vertexIndex;
                        WideRoadDrawIndex[wideDrawIndex++] = (short)(vertexIndex - 1);
                        WideRoadDrawIndex[wideDrawIndex++] = (short)(vertexIndex + 1);
                        WideRoadDrawIndex[wideDrawIndex++] = (short)vertexIndex;

                        ++vertexIndex;
                        WideRoadDrawIndex[wideDrawIndex++] = (short)vertexIndex;

                        ++widePointIndex;
                        ++vertexIndex;
                    }
                    offsetVector2 = GetOffset(widePointIndex - SegmentOffsetInfo[segIndex], segPoints, 1, PointPositionType.End, EXTEND_DIS);
                    Offsets[s2wPointIndex++] = offsetVector2;
                    offsetVector2.X = offsetVector2.X * radis;
                    offsetVector2.Y = offsetVector2.Y * radis;

                    // The end point at vertex b adds b, b, b - 1, b + 1; the pre-increment on the
                    // fourth write yields b + 1, and the increment after it moves to the next
                    // segment's first pair. A segment of 3 points thus gets 2 + 6 + 4 = 12
                    // entries.
                    WideRoadDrawIndex[wideDrawIndex++] = (short)vertexIndex;
                    WideRoadDrawIndex[wideDrawIndex++] = (short)vertexIndex;
                    WideRoadDrawIndex[wideDrawIndex++] = (short)(vertexIndex - 1);

                    WideRoadDrawIndex[wideDrawIndex++] = (short)++vertexIndex;

                    ++widePointIndex;
                    ++vertexIndex;
                }
            }
        }

        /// <summary>
        /// This works the same as RouteData.GetOffset except at bends in the middle case, where the
        /// mitre cap is wider.
        /// </summary>
        public static new Vector2 GetOffset(int iIndex, IList<Vector2> lstPoint,
                                    double fRadii, PointPositionType type, int extendDis)
        {
            Vector2 vOffset = new Vector2();
            double fTheta = 0;

            // The Start and End cases turn a quarter turn from the direction of the first or last
            // stretch, as in the base.
            if (type == PointPositionType.Start)
            {
                Vector2 vPoint = lstPoint[iIndex];
                Vector2 vNextPoint = lstPoint[iIndex + 1];
                Vector2 vExtendPoint = new Vector2(vNextPoint.X + extendDis, vNextPoint.Y);
                fTheta = RouteData.CalcVectorAngle(vExtendPoint.X, vExtendPoint.Y, vNextPoint.X, vNextPoint.Y, vPoint.X, vPoint.Y) + PI_OVER_2;
            }
            else if (type == PointPositionType.End)
            {
                Vector2 vPoint = lstPoint[iIndex];
                Vector2 vLastPoint = lstPoint[iIndex - 1];
                Vector2 vExtendPoint = new Vector2(vLastPoint.X + extendDis, vLastPoint.Y);
                fTheta = RouteData.CalcVectorAngle(vExtendPoint.X, vExtendPoint.Y, vLastPoint.X, vLastPoint.Y, vPoint.X, vPoint.Y) - PI_OVER_2;
            }
            else
            {
                float fMinDistance = 1;
                Vector2 vLastPoint = lstPoint[iIndex - 1];
                Vector2 vPoint = lstPoint[iIndex];
                Vector2 vNextPoint;
                // Close neighbours and the early returns behave as in the base, including the zero
                // vector on a NaN angle in those returns.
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
                        if (!double.IsNaN(fTheta))
                        {
                            vOffset.X = (float)(fRadii * Math.Cos(fTheta));
                            vOffset.Y = (float)(fRadii * Math.Sin(fTheta));
                        }

                        return vOffset;
                    }
                }

                vNextPoint = lstPoint[iIndex + 1];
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

                // Half the angle between the previous and next points, giving the bend's bisector
                // relative to the previous point.
                double halfTheta = RouteData.CalcVectorAngle(vLastPoint.X, vLastPoint.Y, vPoint.X,
                                           vPoint.Y, vNextPoint.X, vNextPoint.Y) / 2;
                vNextPoint.X = vPoint.X + extendDis;
                vNextPoint.Y = vPoint.Y;
                double theta2 = RouteData.CalcVectorAngle(vLastPoint.X, vLastPoint.Y, vPoint.X, vPoint.Y, vNextPoint.X, vNextPoint.Y);

                fTheta = halfTheta - theta2;

                // The mitre length is used below six times fRadii, meaning angles over about 19°;
                // sharper bends get five times fRadii instead of the plain width. Example: a 30°
                // angle gives 1/sin 15° ≈ 3.86, kept here where the base would drop back to 1. A
                // 10° angle gives 11.5, which is replaced by 5.
                double hypotenuse = fRadii / Math.Abs(Math.Sin(halfTheta));
                if (hypotenuse < fRadii * 6)
                {
                    fRadii = hypotenuse;
                }
                else
                {
                    fRadii *= 5;
                }

            }
            if (!double.IsNaN(fTheta))
            {
                vOffset.X = (float)(fRadii * Math.Cos(fTheta));
                vOffset.Y = (float)(fRadii * Math.Sin(fTheta));
            }
            else
            {
                // With a NaN angle, the offset falls back to fRadii on both axes.
                vOffset.X = (float)fRadii;
                vOffset.Y = (float)fRadii;
            }
            return vOffset;
        }
    }
}
