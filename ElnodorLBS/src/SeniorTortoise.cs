/*
 * Animates a marker along a bound route, advancing a fixed screen distance per Move call, looping
 * after the route's total length and skipping stretches outside the visible map. Bind supplies
 * block-indexed route data and per-level total lengths; Recalculate clips the route against the
 * view's corners into sorted (start, end) distance intervals on bind, on enabling and on each view
 * change. Move advances the distance, keeps it inside the current interval and resolves it to a
 * screen position and link index. The distance is held in screen units and rescaled on zoom;
 * LocateTortoise snaps it to a coordinate. Move and the map handlers act only while Enabled is
 * true.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Elnodor.WindowsPhone;
using Elnodor.LBS;

namespace Elnodor.LBS
{
    /// <summary>
    /// T's GeomDistance is read as the along-route distance of each point in GeomCoordinates,
    /// ascending within a block; SegmentOffsetInfo and SegmentPointCountInfo give each segment's
    /// first point and point count, and LinkStartInfo and LinkIdInfo map point indexes to links.
    /// </summary>
    public class SeniorTortoise<T> where T : RouteData
    {
        /// <summary>
        /// Current position along the route in screen units: grows by m_fSpeed per Move, wraps to 0
        /// once past m_dSumDistance, and is converted to geo distance with GetLongDistance when
        /// located.
        /// </summary>
        private double m_dDistance = 0.0f;

        /// <summary>
        /// Route total for the camera's current level, converted to screen units by
        /// UpdateScreenSumDis.
        /// </summary>
        private double m_dSumDistance = 0.0f;

        /// <summary>
        /// Per-level route totals in geo units, indexed by the camera level; null when nothing is
        /// bound.
        /// </summary>
        private double[] m_aSumDisInfo;

        /// <summary>
        /// Screen distance added to m_dDistance on each Move.
        /// </summary>
        private float m_fSpeed;

        private Screen m_screen;

        private Map m_map;

        private RegularCameristBase m_camerist;

        private bool m_bEnabled = false;

        /// <summary>
        /// Map scale at which m_dDistance was last expressed; the zoom handler and the Enabled
        /// setter multiply the distance by this old scale over the new one.
        /// </summary>
        private double m_dLastMapScale = 1;

        /// <summary>
        /// One dictionary per level, indexed by the camera level; an empty array means no route is
        /// bound, and Move, LocateTortoise and Recalculate return early on it.
        /// </summary>
        private Dictionary<BlockId, T>[] m_aDicRouteData = new Dictionary<BlockId, T>[0];

        private static readonly Dictionary<BlockId, T>[] s_aEmptyDicRouteData = new Dictionary<BlockId, T>[0];

        /// <summary>
        /// Each entry holds the start (X) and end (Y) geo distance of a stretch of route inside the
        /// view, sorted by start at the end of Recalculate.
        /// </summary>
        private List<Vector2> m_lstValidDistanceInfo = new List<Vector2>();

        /// <summary>
        /// Sentinel coordinate meaning "no intersection" in the edge intersection results.
        /// </summary>
        private const float EMPTY_VALUE = -1f;

        /// <summary>
        /// Index of the visible interval the marker is in; -1 means none chosen yet, and Move keeps
        /// incrementing it and reads it modulo the interval count.
        /// </summary>
        private int m_iDistanceIndex = -1;

        /// <summary>
        /// Orders intervals by start distance only; equal starts compare as 0, so their order after
        /// List.Sort is not fixed.
        /// </summary>
        private class Vector2Comparer : System.Collections.Generic.IComparer<Vector2>
        {
            public int Compare(Vector2 x, Vector2 y)
            {
                if (x.X > y.X)
                {
                    return 1;
                }
                else if (x.X < y.X)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Subscribes zoom and view handlers that do nothing until Enabled is set; the final
        /// Recalculate only clears the interval list because no route is bound yet.
        /// </summary>
        public SeniorTortoise(float speed, Map map, RegularCameristBase camerist)
        {
            this.Enabled = false;
            this.m_fSpeed = speed;
            this.m_screen = map.Screen;
            this.m_map = map;
            this.m_camerist = camerist;

            this.m_map.Zoomed += (o, e) =>
            {
                if (!this.Enabled)
                {
                    return;
                }
                // Rescales the distance by the scale ratio, e.g. last scale 1 and new scale 2
                // halve it, then records the new scale as the baseline.
                this.m_dDistance *= m_dLastMapScale / m_screen.MapScale;
                this.m_dLastMapScale = m_screen.MapScale;
                // The total must be reconverted at the new scale or the wrap test in Move would
                // use a stale length.
                UpdateScreenSumDis();

            };
            this.m_map.ViewChanged += (o, e) =>
            {
                if (!this.Enabled)
                {
                    return;
                }
                // A pan or rotation changes which route stretches are visible, so the intervals
                // are rebuilt and the interval index reset.
                this.Recalculate();
            };
            this.Recalculate();
        }

        /// <summary>
        /// Screen position set by the last Move that found a matching segment.
        /// </summary>
        public Vector2 Position2D { get; private set; }

        /// <summary>
        /// Link id taken from LinkIdInfo for the link that contains the marker's segment.
        /// </summary>
        public int LinkIndex { get; private set; }

        /// <summary>
        /// Reset to false at the start of each enabled Move and set true only when a position was
        /// found.
        /// </summary>
        public bool NeedDraw { get; private set; }

        /// <summary>
        /// Enabling rebuilds the intervals and brings the distance and total to the current scale;
        /// disabling only stores the flag.
        /// </summary>
        public bool Enabled
        {
            private get
            {
                return m_bEnabled;
            }
            set
            {
                m_bEnabled = value;
                if (m_bEnabled)
                {
                    this.Recalculate();
                    m_dDistance *= m_dLastMapScale / m_screen.MapScale;
                    m_dLastMapScale = m_screen.MapScale;

                    UpdateScreenSumDis();
                }
            }
        }

        /// <summary>
        /// Advances the marker one step and updates Position2D, LinkIndex and NeedDraw; while
        /// disabled it returns without touching them.
        /// </summary>
        public void Move()
        {
            if (!Enabled)
            {
                return;
            }
            this.NeedDraw = false;
            // Looping: once past the route total the distance restarts from 0 before the step is
            // added.
            if (m_dDistance > m_dSumDistance)
            {
                m_dDistance = 0;
            }
            m_dDistance += m_fSpeed;
            // Geo distance along the route, the unit used by the intervals and GeomDistance.
            double moveDistance = m_screen.GetLongDistance(m_dDistance);
            if (this.m_lstValidDistanceInfo.Count > 0)
            {
                bool isFind = false;
                // With no interval chosen, finds the first interval containing the distance, or
                // jumps to the start of the next one ahead.
                if (m_iDistanceIndex == -1)
                {
                    // 查看 是否经过在限定的范围内
                    int maxIndex = -1;
                    // maxIndex ends as the last interval lying entirely before the distance;
                    // because the list is sorted by start, maxIndex + 1 is the next interval
                    // ahead.
                    for (int i = 0; i < this.m_lstValidDistanceInfo.Count; i++)
                    {
                        Vector2 data = this.m_lstValidDistanceInfo[i];
                        if (data.X <= moveDistance &&
                        data.Y >= moveDistance)
                        {
                            m_iDistanceIndex = i;
                            isFind = true;
                            break;
                        }
                        if (moveDistance > data.X && moveDistance > data.Y)
                        {
                            maxIndex = i;
                        }
                    }
                    if (!isFind)
                    {
                        // Example: intervals (0,100) and (300,400) with distance 150 give maxIndex
                        // 0, so the marker jumps to 300; a distance past every interval wraps to
                        // interval 0.
                        if (maxIndex != -1 && maxIndex < this.m_lstValidDistanceInfo.Count - 1)
                        {
                            this.m_iDistanceIndex = maxIndex + 1;
                        }
                        else
                        {
                            this.m_iDistanceIndex = 0;
                        }
                        moveDistance = this.m_lstValidDistanceInfo[m_iDistanceIndex].X;
                    }
                }
                else
                {
                    // With an interval chosen, only the interval at index modulo count is tested,
                    // so the marker stays inside it until it leaves.
                    for (int i = 0; i < this.m_lstValidDistanceInfo.Count; i++)
                    {
                        Vector2 data = this.m_lstValidDistanceInfo[i];
                        if (data.X <= moveDistance &&
                        data.Y >= moveDistance &&
                        (i == (m_iDistanceIndex % m_lstValidDistanceInfo.Count)))
                        {
                            isFind = true;
                        }
                    }
                    if (!isFind)
                    {
                        // Leaving the current interval moves to the next one's start; the modulo
                        // wraps from the last interval back to the first.
                        this.m_iDistanceIndex++;
                        moveDistance = this.m_lstValidDistanceInfo[(this.m_iDistanceIndex) % m_lstValidDistanceInfo.Count].X;
                    }
                }
                // Any jump is written back in screen units so the next step continues from the new
                // place.
                this.m_dDistance = m_screen.GetScreenXDistance(moveDistance);
            }
           
            if (m_aDicRouteData.Length == 0)
            {
                return;
            }

            // Searches only blocks the camera currently shows at its level; without a match
            // NeedDraw stays false.
            Dictionary<BlockId, T> dic = m_aDicRouteData[m_camerist.Level];
            foreach (BlockId id in this.m_camerist.CameraBlocks)
            {
                T routeData;

                if (dic.TryGetValue(id, out routeData))
                {
                    double[] aGeomDistance = routeData.GeomDistance;
                    int[] aLinkStartInfo = routeData.LinkStartInfo;

                    // Skips blocks whose distance range does not include the marker.
                    if (aGeomDistance[0] > moveDistance || aGeomDistance[aGeomDistance.Length - 1] < moveDistance)
                    {
                        continue;
                    }
                    for (int pt = 0; pt < aGeomDistance.Length - 1; pt++)
                    {
                        double pdInterval = aGeomDistance[pt];
                        double pdIntervalNext = aGeomDistance[pt + 1];
                        if (pdInterval <= moveDistance && pdIntervalNext >= moveDistance)
                        {
                            bool bAccord = false;
                            // A segment whose end point begins a link in LinkStartInfo is skipped,
                            // and the search moves on to later segments.
                            for (int ps = 0; ps < routeData.LinkStartInfo.Length; ps++)
                            {
                                if (pt + 1 == routeData.LinkStartInfo[ps])
                                {
                                    bAccord = true;
                                }
                            }
                            if (!bAccord)
                            {
                                Vector2 geoP = routeData.GeomCoordinates[pt];
                                Vector2 geoP1 = routeData.GeomCoordinates[pt + 1];
                                float x = 0;
                                float y = 0;
                                m_screen.ConvertGeoCoordinateToScreen2DXY(geoP.X, geoP.Y, out x, out y, true);
                                Vector2 p2D = new Vector2(x, y);
                                m_screen.ConvertGeoCoordinateToScreen2DXY(geoP1.X, geoP1.Y, out x, out y, true);
                                Vector2 p2D1 = new Vector2(x, y);

                                // Both the distance into the segment and the segment length are
                                // converted to screen units to place the point between the two
                                // screen endpoints.
                                Position2D = RouteHelper.CalculatePointOnSegment(p2D, p2D1,
                                    (float)m_screen.GetScreenXDistance(moveDistance - pdInterval), (float)m_screen.GetScreenXDistance(pdIntervalNext - pdInterval));
                                int linkStartPtIndex = 0;
                                //定位点所在的Link
                                for (int ls = 0; ls < aLinkStartInfo.Length; ls++)
                                {
                                    if (aLinkStartInfo[ls] <= pt)
                                    {
                                        linkStartPtIndex = ls;
                                    }
                                }
                                LinkIndex = routeData.LinkIdInfo[linkStartPtIndex];
                                NeedDraw = true;

                                // The first matching segment in the first matching block wins.
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Installs route data for all levels with the per-level totals; sumDistance must have an
        /// entry for each level used. The current distance is kept, and the intervals are rebuilt
        /// for the new route.
        /// </summary>
        public void Bind(double[] sumDistance, Dictionary<BlockId, T>[] data)
        {
            if (data == null)
            {
                // Null data unbinds: the empty array makes Move, LocateTortoise and Recalculate
                // stop early.
                m_aDicRouteData = s_aEmptyDicRouteData;
                m_aSumDisInfo = null;
                return;
            }
            m_aSumDisInfo = sumDistance;
            m_aDicRouteData = data;
            // New data is taken as expressed at the current scale, so later zooms rescale from
            // here.
            m_dLastMapScale = m_screen.MapScale;
            UpdateScreenSumDis();
            this.Recalculate();
        }

        /// <summary>
        /// Moves the marker to the route point nearest the given longitude and latitude, searching
        /// only the block containing that coordinate at the current level.
        /// </summary>
        public void LocateTortoise(float longValue, float latValue)
        {
            if (m_aDicRouteData.Length == 0)
            {
                return;
            }
            // Tolerance of 3 screen units, in geo units, used to widen each segment's bounding
            // box.
            double dOffsetDis = this.m_screen.GetLongDistance(3);
            LevelInfo info = RouteDivideRule.Levels[this.m_camerist.Level];

            Dictionary<BlockId, T> dic = m_aDicRouteData[this.m_camerist.Level];
            BlockId id = LevelHelper.CalculateBlockId(longValue, latValue, info, this.m_camerist.Level);

            T routeData;

            if (dic.TryGetValue(id, out routeData))
            {
                for (int i = 0; i < routeData.SegmentPointCountInfo.Length; i++)
                {
                    int pointIndex = routeData.SegmentOffsetInfo[i];
                    for (int j = 0; j < routeData.SegmentPointCountInfo[i] - 1; j++)
                    {
                        Vector2 geoP0 = routeData.GeomCoordinates[pointIndex];
                        Vector2 geoP1 = routeData.GeomCoordinates[pointIndex + 1];
                        // The box spans min to max of both endpoints on each axis, widened by the
                        // tolerance, so nearly vertical or horizontal segments still accept nearby
                        // points.
                        bool leftSmaller = geoP0.X <= geoP1.X;
                        bool topSmaller = geoP0.Y >= geoP1.Y;
                        double dLeft = (leftSmaller ? (geoP0.X - dOffsetDis) : (geoP1.X - dOffsetDis));
                        double dRight = (leftSmaller ? (geoP1.X + dOffsetDis) : (geoP0.X + dOffsetDis));
                        double dTop = (topSmaller ? (geoP0.Y + dOffsetDis) : (geoP1.Y + dOffsetDis));
                        double dBottom = (topSmaller ? (geoP1.Y - dOffsetDis) : (geoP0.Y - dOffsetDis));
                        if (longValue >= dLeft && longValue <= dRight && latValue >= dBottom && latValue <= dTop)
                        {
                            // Cosine of the angle at P0 times the distance from P0 gives the
                            // projection onto the segment, added to P0's route distance.
                            double dCosValue = CalcCosValue(longValue, latValue, geoP0.X, geoP0.Y, geoP1.X, geoP1.Y);
                            double localDistance = RouteHelper.CalculateDistance(longValue, latValue, geoP0.X, geoP0.Y) * dCosValue;
                            this.m_dDistance = m_screen.GetScreenXDistance(routeData.GeomDistance[pointIndex] + localDistance);
                            // Resets the interval choice so the next Move searches for the
                            // interval containing the new position.
                            this.m_iDistanceIndex = -1;
                        }
                        // The loop does not stop at a match, so the last matching segment decides
                        // the position.
                        pointIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// Converts the geo total for the current level to screen units; with nothing bound the
        /// previous total remains.
        /// </summary>
        private void UpdateScreenSumDis()
        {
            if (m_aSumDisInfo != null)
            {
                m_dSumDistance = m_screen.GetScreenXDistance(m_aSumDisInfo[m_camerist.Level]);
            }
        }
        /// <summary>
        /// Rebuilds m_lstValidDistanceInfo by walking each segment's consecutive point pairs in the
        /// camera's blocks and recording where the route enters and leaves the view quadrangle,
        /// expressed as along-route geo distances.
        /// </summary>
        private void Recalculate()
        {
            float fLTLong = (float)m_screen.MapLTLong;
            float fRTLong = (float)m_screen.MapRTLong;
            float fRTLat = (float)m_screen.MapRTLat;
            float fLTLat = (float)m_screen.MapLTLat;
            float fLBLong = (float)m_screen.MapLBLong;
            float fRBLong = (float)m_screen.MapRBLong;
            float fRBLat = (float)m_screen.MapRBLat;
            float fLBLat = (float)m_screen.MapLBLat;

            // 地图显示范围四条边界的求交函数
            Func<Vector2, Vector2, Vector2> upIntersect = GenerateIntersectFunc(new Vector2(fLTLong, fLTLat), new Vector2(fRTLong, fRTLat));
            // Each closure intersects a route segment with one edge of the view and returns
            // (-1,-1) when they do not meet within both segments.
            Func<Vector2, Vector2, Vector2> downIntersect = GenerateIntersectFunc(new Vector2(fLBLong, fLBLat), new Vector2(fRBLong, fRBLat));
            Func<Vector2, Vector2, Vector2> leftIntersect = GenerateIntersectFunc(new Vector2(fLTLong, fLTLat), new Vector2(fLBLong, fLBLat));
            Func<Vector2, Vector2, Vector2> rightIntersect = GenerateIntersectFunc(new Vector2(fRTLong, fRTLat), new Vector2(fRBLong, fRBLat));

            //清除历史数据
            m_lstValidDistanceInfo.Clear();
            int iFullFlag = -1;
            // Run accumulator: X is the start distance of an open visible run, -1 meaning no run
            // is open; Y is filled when the run closes.
            Vector2 vector2Dis = new Vector2(iFullFlag, iFullFlag);
            // Clearing the index makes Move search the new intervals from scratch.
            m_iDistanceIndex = -1;
            //如果线路数据数量是空，不判断
            if (m_aDicRouteData.Length == 0)
            {
                return;
            }

            Dictionary<BlockId, T> dic = m_aDicRouteData[m_camerist.Level];
            foreach (BlockId id in this.m_camerist.CameraBlocks)
            {
                T routeData;

                if (dic.TryGetValue(id, out routeData))
                {
                    //遍历一个图块的每一个segment
                    for (int i = 0; i < routeData.SegmentPointCountInfo.Length; i++)
                    {
                        // First point of this segment in GeomCoordinates and GeomDistance;
                        // pointIndex advances with each pair.
                        int pointIndex = routeData.SegmentOffsetInfo[i];
                        //每个segment点计数
                        for (int originPointIndex = 0; originPointIndex < routeData.SegmentPointCountInfo[i] - 1; originPointIndex++)
                        {
                            // P0 inside the view with no run open starts a run at P0's distance.
                            Vector2 geoP0 = routeData.GeomCoordinates[pointIndex];
                            //界定循环遍历线段的开始
                            if (m_screen.JudgeGeoCoordinateWithinRange(geoP0.X, geoP0.Y) && vector2Dis.X == iFullFlag)
                            {
                                vector2Dis.X = (float)routeData.GeomDistance[pointIndex];
                            }
                            Vector2 geoP1 = routeData.GeomCoordinates[pointIndex + 1];
                            Vector2 pIn;
                            Vector2 pOut;
                            // P1 inside: with no run open the route enters between P0 and P1, so
                            // the entry point is computed from P1 toward P0.
                            if (m_screen.JudgeGeoCoordinateWithinRange(geoP1.X, geoP1.Y))
                            {
                                if (vector2Dis.X == iFullFlag)
                                {
                                    // 起点尚未确定，从区域内的 P1 向 P0 方向求交点
                                    pIn = geoP1;
                                    pOut = geoP0;
                                }
                                else
                                {
                                    //记录一条有效线段的长度
                                    if (originPointIndex == routeData.SegmentPointCountInfo[i] - 2)
                                    {
                                        // A run still open at the last pair of the segment closes
                                        // at P1's distance, so runs do not span segments there.
                                        double dTmp = routeData.GeomDistance[pointIndex + 1];
                                        vector2Dis.Y = (float)dTmp;
                                        m_lstValidDistanceInfo.Add(vector2Dis);
                                        vector2Dis = new Vector2(iFullFlag, iFullFlag);
                                    }
                                    // Both ends inside an open run: nothing to compute, the run
                                    // just extends.
                                    pointIndex++;
                                    //当两端点都可以取到的话，不需要计算，继续下一次循环
                                    continue;
                                }
                            }
                            else if (vector2Dis.X == iFullFlag)
                            {
                                //此处 P0 和 P1 都不在区域内

                                // 计算直线方程的 A  、B 系数
                                float fA;
                                float fB;
                                float fC;
                                // Both points outside with no run open: the segment may still
                                // cross the view, entering and leaving between its ends.
                                CalculateLineEquation(geoP0, geoP1, out fA, out fB, out fC);

                                // 对 直线方程  计算  使之  带入  图块的 4 个顶点  ，判断结果是否大于 0 
                                // 小于 0 则 有交点  否则  不存在 交点
                                if (!CalculateSegmentIntersectWithQuadrangle(geoP0.X, geoP0.Y, geoP1.X, geoP1.Y,
                                    fLBLong, fLBLat, fRBLong, fRBLat, fRTLong, fRTLat, fLTLong, fLTLat, fA, fB, fC))
                                {
                                    pointIndex++;
                                    continue;
                                }

                                // 判断 横纵坐标 是否相同
                                float fXDis = geoP0.X - geoP1.X;
                                float fYDis = geoP0.Y - geoP1.Y;
                                // A zero-length segment cannot give intersection ratios and is
                                // skipped.
                                if (fXDis == 0 && fYDis == 0)
                                {
                                    //如果坐标相同 则continue
                                    pointIndex++;
                                    continue;
                                }
                                // Collects the crossings with each of the four edges; a segment
                                // through a corner can hit two edges at nearly the same point.
                                List<Vector2> ValidTriangle = new List<Vector2>(2);
                                Vector2 result;

                                //与上方边界的交点
                                result = upIntersect(geoP0, geoP1);
                                if (result.X != -1f)
                                {
                                    ValidTriangle.Add(result);
                                }
                                //与下方边界的交点
                                result = downIntersect(geoP0, geoP1);
                                if (result.X != -1f)
                                {
                                    ValidTriangle.Add(result);
                                }
                                //与左方边界的交点
                                result = leftIntersect(geoP0, geoP1);
                                if (result.X != -1f)
                                {
                                    ValidTriangle.Add(result);
                                }
                                //与右方边界的交点
                                result = rightIntersect(geoP0, geoP1);
                                if (result.X != -1f)
                                {
                                    ValidTriangle.Add(result);
                                }
                                //当交点多于2个时，去除与其他交点距离最近的点
                                if (ValidTriangle.Count > 2)
                                {
                                    // Until two remain, the first index of the closest pair is
                                    // removed; e.g. (0,0), (0.01,0) and (5,5) drop (0,0), keeping
                                    // two distinct crossings.
                                    while (ValidTriangle.Count > 2)
                                    {
                                        float fMax = float.MaxValue;
                                        int iMax = 0;
                                        int j;
                                        int k;
                                        for (j = 0; j < ValidTriangle.Count; j++)
                                        {
                                            Vector2 TempValid0 = ValidTriangle[j];
                                            for (k = 0; k < ValidTriangle.Count; k++)
                                            {
                                                if (j != k)
                                                {
                                                    float fTemp = Vector2.DistanceSquared(TempValid0, ValidTriangle[k]);
                                                    if (fTemp < fMax)
                                                    {
                                                        fMax = fTemp;
                                                        iMax = j;
                                                    }
                                                }
                                            }
                                        }
                                        ValidTriangle.RemoveAt(iMax);
                                    }
                                }
                                //当交点数量为2时，可以确立OD的起始
                                if (ValidTriangle.Count == 2)
                                {
                                    // Each crossing's position is its offset from P0 over the
                                    // segment's extent along X, or along Y when X does not change.
                                    Vector2 vOne = ValidTriangle[0];
                                    Vector2 vTwo = ValidTriangle[1];
                                    //计算两交点在线段上的比例
                                    float fABRate = (geoP1.X - geoP0.X);
                                    float fAVTRate = (vOne.X - geoP0.X);
                                    float fAVORate = (vTwo.X - geoP0.X);
                                    if (fABRate == 0)
                                    {
                                        fABRate = (geoP1.Y - geoP0.Y);
                                        if (fABRate == 0)
                                        {
                                            //都是零的话是异常数据
                                            fABRate = 1;
                                            fAVTRate = 0;
                                            fAVORate = 0;
                                        }
                                        else
                                        {
                                            fAVTRate = (vOne.Y - geoP0.Y);
                                            fAVORate = (vTwo.Y - geoP0.Y);
                                        }
                                    }
                                    float fAATRate = fAVTRate / fABRate;
                                    float fAAORate = fAVORate / fABRate;
                                    double dTemp = routeData.GeomDistance[pointIndex];
                                    double dTemp1 = routeData.GeomDistance[pointIndex + 1];
                                    double dVerFloat = dTemp1 - dTemp;
                                    // Ratios are mapped onto the segment's distance span; e.g.
                                    // span 100 to 150 with ratios 0.2 and 0.8 gives the interval
                                    // (110, 140).
                                    float fAT = (float)(dTemp + fAATRate * dVerFloat);
                                    float fAO = (float)(dTemp + fAAORate * dVerFloat);
                                    // Crossings at the same distance add no interval.
                                    if(fAT > fAO)
                                    {
                                         m_lstValidDistanceInfo.Add(new Vector2(fAO, fAT));
                                    }
                                    else if(fAT < fAO)
                                    {
                                        m_lstValidDistanceInfo.Add(new Vector2(fAT, fAO));
                                    }
                                    
                                }
                                pointIndex++;
                                continue;
                            }
                            else
                            {
                                //起点已在区域内，P1 不在区域内
                                pIn = geoP0;
                                // P1 outside while a run is open: the route leaves between P0 and
                                // P1, so the exit point is computed from P0 toward P1.
                                pOut = geoP1;
                            }
                            //求离交点最近的点坐标
                            // 得四个交点坐标以及 直线的方程
                            Vector2 resultPoint;
                            // Finds where the pIn-to-pOut segment crosses the view boundary; a
                            // sentinel result skips the pair.
                            if (CalculateIntersectPoint(pIn, pOut, fLBLong, fLBLat, fRBLong, fRBLat, fRTLong, fRTLat, fLTLong, fLTLat,
                               upIntersect, downIntersect, leftIntersect, rightIntersect, m_screen.RollAngle, out resultPoint))
                            {

                                // 有交点  处理这个交点
                                if (resultPoint.X == -1f || resultPoint.Y == -1f)
                                {
                                    pointIndex++;
                                    continue;
                                }

                                // 此处是 求交点  在 p0 和 p1 之间的距离  其中 fXL  fYL 为线段长度 fXR fYR 为线段距离交点的距离  则比值就是  所求的值
                                float fXL = geoP1.X - geoP0.X;
                                float fXR = resultPoint.X - geoP0.X;

                                // 如果 fXL = 0 则 不能得到 正确的比例值 退而求其次选 Y方向
                                if (fXL == 0)
                                {
                                    float fYL = geoP1.Y - geoP0.Y;
                                    if (fYL == 0)
                                    {
                                        // fXL , fYL 都为 0  说明是异常数据  
                                        fXL = 1;
                                        fXR = 0;
                                    }
                                    else
                                    {
                                        fXL = fYL;
                                        fXR = resultPoint.Y - geoP0.Y;
                                    }
                                }
                                else if (fXL == fXR)
                                {
                                    // X 方向比例为 1 时，改用 Y 方向的比例
                                    float fYL = geoP1.Y - geoP0.Y;
                                    float fYR = resultPoint.Y - geoP0.Y;

                                    // An X ratio of 1 switches to the Y ratio when Y gives a
                                    // usable value other than 1; otherwise the rate is 1, i.e. P1.
                                    if (fYL != 0 && fYL != fYR)
                                    {
                                        fXL = fYL;
                                        fXR = fYR;
                                    }
                                    else
                                    {
                                        fXL = 1;
                                        fXR = 1;
                                    }
                                }
                                // 根据比例 计算 这个交点 到线段起始点的距离  在加上 线段起始点到这个线段首端的距离 就是交点到图块首端的总距离
                                float fRate = fXR / fXL;
                                double dPointA = routeData.GeomDistance[pointIndex];
                                double dPointB = routeData.GeomDistance[pointIndex + 1];
                                double dSegDistance = dPointB - dPointA;
                                float fCurr = (float)(dPointA + (fRate) * dSegDistance);
                                // With no run open the crossing is an entry and opens a run;
                                // otherwise it is an exit and closes the open run.
                                if (vector2Dis.X == iFullFlag)
                                {
                                    vector2Dis.X = fCurr;
                                    //线段集的尾部交点
                                    if (originPointIndex == routeData.SegmentPointCountInfo[i] - 2)
                                    {
                                        // An entry on the segment's last pair closes at once at
                                        // P1's distance, since P1 is inside.
                                        vector2Dis.Y = (float)dPointB;
                                        m_lstValidDistanceInfo.Add(vector2Dis);
                                        vector2Dis = new Vector2(iFullFlag, iFullFlag);
                                    }
                                }
                                else
                                {
                                    vector2Dis.Y = fCurr;
                                    m_lstValidDistanceInfo.Add(vector2Dis);
                                    vector2Dis = new Vector2(iFullFlag, iFullFlag);
                                }
                            }
                            else
                            {
                                pointIndex++;
                                continue;
                            }
                            pointIndex++;
                        }
                    }
                }
            }
            // Move relies on ascending starts to pick the next interval ahead.
            m_lstValidDistanceInfo.Sort(new Vector2Comparer());
        }

        /// <summary>
        /// Cosine of the angle at vertex (px,py) between the directions to (sx,sy) and (ex,ey), by
        /// the law of cosines.
        /// </summary>
        private static double CalcCosValue(double sx, double sy, double px, double py, double ex, double ey)
        {
            double dx = 0;
            double dy = 0;
            dx = sx - px;
            dy = sy - py;
            double dsProjection = Math.Sqrt(dx * dx + dy * dy);
            dx = ex - px;
            dy = ey - py;
            double dpProjection = Math.Sqrt(dx * dx + dy * dy);
            dx = ex - sx;
            dy = ey - sy;
            double dspProjection = Math.Sqrt(dx * dx + dy * dy);
            double result = 0;
            if ((dsProjection == 0 && dpProjection == 0) || (dsProjection == 0 && dspProjection == 0) || (dpProjection != 0 || dspProjection != 0))
            {
                // Example: p (0,0), s (3,4), e (10,0) give sides 5, 10 and √65, so (25 + 100 − 65)
                // / 100 = 0.6, and 5 × 0.6 = 3 is s projected onto p→e.
                result = dsProjection * dsProjection + dpProjection * dpProjection - dspProjection * dspProjection;
                double dResult = result / (2 * dsProjection * dpProjection);
                // Only the lower bound is clamped; values above 1 pass through.
                dResult = dResult < -1 ? -1 : dResult;
                return dResult;
            }
            return 0;
        }

        // 计算直线方程  已知 直线上两点 pA pB  求公式 //fA = y1 - y2;//fB = X2 - X1;//fC = -fA * x1 - fB * y1;
        private static void CalculateLineEquation(Vector2 pA, Vector2 pB, out float fA, out float fB, out float fC)
        {
            // Gives A·x + B·y + C = 0 through both points; e.g. (0,0) and (2,2) give A = −2, B =
            // 2, C = 0.
            fA = pA.Y - pB.Y;
            fB = pB.X - pA.X;
            fC = -fA * pA.X - fB * pA.Y;
        }
        // 根据两点之间的值 生成 直线方程
        private static Func<Vector2, Vector2, Vector2> GenerateIntersectFunc(Vector2 pA, Vector2 pB)
        {
            // Precomputes one boundary line from pA and pB and returns a closure intersecting any
            // segment with the boundary segment pA–pB.
            float A;
            float B;
            float C;

            CalculateLineEquation(pA, pB, out A, out B, out C);
            // 水平或垂直的边界，C 保存固定的坐标值
            if (A == 0)
            {
                // For a horizontal boundary C holds its fixed Y, for a vertical one its fixed X;
                // other boundaries keep the true C.
                C = pA.Y;
            }
            else if (B == 0)
            {
                C = pA.X;
            }
            return (p1, p2) =>
            {
                float fA;
                float fB;
                float fC;

                CalculateLineEquation(p1, p2, out fA, out fB, out fC);

                Vector2 Pout;

                // Horizontal boundary: a horizontal segment never meets it, a vertical segment
                // meets it at its own X, and any other solves the segment's equation at y = C.
                if (A == 0)
                {
                    //如果为0则两线平行，无交点
                    if (fA == 0)
                    {
                        return new Vector2(EMPTY_VALUE, EMPTY_VALUE);
                    }
                    if (fB == 0)
                    {
                        // These axis-aligned shortcuts return before the within-segment check at
                        // the end.
                        return new Vector2(p1.X, C);
                    }
                    else
                    {
                        float fY = C;
                        float fX = (-fC - fB * fY) / fA;
                        Pout = new Vector2(fX, fY);
                    }
                }
                else if (B == 0)
                {
                    if (fA == 0)
                    {
                        return new Vector2(C, p1.Y);
                    }
                    else if (fB == 0)
                    {
                        return new Vector2(EMPTY_VALUE, EMPTY_VALUE);
                    }
                    else
                    {
                        float fX = C;
                        float fY = (-fC - fA * fX) / fB;
                        Pout = new Vector2(fX, fY);
                    }
                }
                else
                {
                    //求D
                    float fD = A * fB - fA * B;
                    // D is the determinant of the two line equations; zero means parallel lines
                    // and no single crossing.
                    if (fD == 0)
                    {
                        return new Vector2(EMPTY_VALUE, EMPTY_VALUE);
                    }
                    else
                    {
                        // Cramer's rule: y = (fA·C − A·fC) / D, then x comes from the boundary's
                        // equation A·x + B·y + C = 0.
                        float fDTemp = fA * C - A * fC;
                        float fX = (-B * (fDTemp / fD) - C) / A;
                        float fY = fDTemp / fD;
                        Pout = new Vector2(fX, fY);
                    }
                }

                // The crossing of the two infinite lines counts only if it lies within the ranges
                // of both segments.
                if (JudgeWithinSegment(Pout, pA, pB) && JudgeWithinSegment(Pout, p1, p2))
                {
                    return Pout;
                }

                return new Vector2(EMPTY_VALUE, EMPTY_VALUE);
            };
        }

        /// <summary>
        /// 返回判定点是否在线段范围内
        /// </summary>
        /// <param name="judgePoint">判断点</param>
        /// <param name="pointA">线段起点</param>
        /// <param name="pointB">线段终点</param>
        /// <returns>是否在线段范围内的布尔值</returns>
        private static bool JudgeWithinSegment(Vector2 judgePoint, Vector2 pointA, Vector2 pointB)
        {
            // Tests that the point lies inside the closed bounding box of the segment: the XOR is
            // true when the coordinate is between the endpoints, and equality covers a coordinate
            // equal to either one.
            bool resultLX = (judgePoint.X > pointA.X) ^ (judgePoint.X > pointB.X);
            bool resultLY = (judgePoint.X == pointA.X) || (judgePoint.X == pointB.X);
            bool resultRX = (judgePoint.Y > pointA.Y) ^ (judgePoint.Y > pointB.Y);
            bool resultRY = (judgePoint.Y == pointA.Y) || (judgePoint.Y == pointB.Y);
            if (resultLX)
            {
                if (resultRX || resultRY)
                {
                    return true;
                }
                return false;
            }
            else if (resultLY)
            {
                if (resultRX)
                {
                    return true;
                }
                else
                {
                    return resultRY;
                }
            }
            return false;
        }

        /// <summary>
        /// 计算线段与显示范围边界的交点
        /// </summary>
        /// <param name="pIn">进入点</param>
        /// <param name="pOut">出去点</param>
        /// <param name="fLBLong">左下角经度</param>
        /// <param name="fLBLat">左下角纬度</param>
        /// <param name="fRBLong">右下角经度</param>
        /// <param name="fRBLat">右下角纬度</param>
        /// <param name="fRTLong">右上角经度</param>
        /// <param name="fRTLat">右上角纬度</param>
        /// <param name="fLTLong">左上角经度</param>
        /// <param name="fLTLat">左上角纬度</param>
        /// <param name="upIntersect">上边界求交函数</param>
        /// <param name="downIntersect">下边界求交函数</param>
        /// <param name="leftIntersect">左边界求交函数</param>
        /// <param name="rightIntersect">右边界求交函数</param>
        /// <param name="fYawAngle">旋转角度</param>
        /// <param name="intersectPoint">返回交点</param>
        /// <returns>是否返回交点</returns>
        private static bool CalculateIntersectPoint(Vector2 pIn, Vector2 pOut,
            float fLBLong, float fLBLat, float fRBLong, float fRBLat, float fRTLong, float fRTLat, float fLTLong, float fLTLat,
            Func<Vector2, Vector2, Vector2> upIntersect, Func<Vector2, Vector2, Vector2> downIntersect,
            Func<Vector2, Vector2, Vector2> leftIntersect, Func<Vector2, Vector2, Vector2> rightIntersect,
            float fYawAngle, out Vector2 intersectPoint)
        {
            // 计算斜率用于比较
            float fXDis = pOut.X - pIn.X;
            // Returns false only when pIn equals pOut; otherwise returns true, with the sentinel
            // point when no edge was hit, so callers also test for -1.
            float fYDis = pOut.Y - pIn.Y;

            if (fXDis == 0 && fYDis == 0)
            {
                // 两个坐标相等  异常数据
                intersectPoint = new Vector2(EMPTY_VALUE, EMPTY_VALUE);
                return false;
            }
            // With no roll the view's edges are assumed axis-aligned and the exit edge is chosen
            // by slope; with roll every edge is tried.
            if (fYawAngle == 0)
            {
                // Slopes from pIn to each corner; e.g. pIn (0,0) and top-right (10,5) give 0.5, so
                // a step to (4,4) with slope 1 leaves through the top, and one to (4,1) through
                // the right.
                float fUpRatio = (fRTLat - pIn.Y) / (fRTLong - pIn.X);
                float fUpRatio1 = (fRTLat - pIn.Y) / (pIn.X - fLTLong);
                float fDownRatio = (pIn.Y - fRBLat) / (fRBLong - pIn.X);
                float fDownRatio1 = (pIn.Y - fRBLat) / (pIn.X - fLBLong);
                // 如果 X 的值不发生变化 则  交点交点为X值相同Y值在边界内最大值或最小值的那个值确定的点
                if (fXDis == 0)
                {
                    // A vertical segment leaves at the top latitude when moving up, otherwise at
                    // the bottom latitude.
                    if (fYDis > 0)
                    {
                        intersectPoint = new Vector2(pIn.X, fRTLat);
                    }
                    else
                    {
                        intersectPoint = new Vector2(pIn.X, fRBLat);
                    }
                }
                // 如果 Y 的值不发生变化  则  交点为 X方向离边界最近的点
                else if (fYDis == 0)
                {

                    // A horizontal segment leaves through the right edge when moving right and
                    // through the left edge otherwise.
                    if (fXDis > 0)
                    {
                        // 右方 越界：RB 和 RT 经度相同则直接取边界值，否则利用公式计算交点值
                        if (fRTLong == fRBLong)
                        {
                            intersectPoint = new Vector2(fRTLong, pIn.Y);
                        }
                        else
                        {
                            // The right edge is slanted here, so the segment's own line is
                            // intersected with the edge's two corners.
                            intersectPoint = GenerateIntersectFunc(pIn, pOut)(new Vector2(fRTLong, fRTLat), new Vector2(fRBLong, fRBLat));
                        }
                    }
                    else
                    {
                        // 左方 越界：LB 和 LT 经度相同则直接取边界值，否则利用公式计算交点值
                        if (fLBLong == fLTLong)
                        {
                            intersectPoint = new Vector2(fLBLong, pIn.Y);
                        }
                        else
                        {
                            intersectPoint = GenerateIntersectFunc(pIn, pOut)(new Vector2(fLTLong, fRTLat), new Vector2(fLBLong, fRBLat));
                        }
                    }
                }
                else
                {
                    // 这里已经肯定X Y 都不为0 可以直接计算斜率了
                    float fCurrRatio = (fYDis / fXDis);

                    // Rightward and upward: steeper than the slope to the top-right corner means
                    // the top edge, shallower means the right edge.
                    if (fXDis > 0)
                    {
                        if (fYDis > 0)
                        {

                            if (fCurrRatio >= fUpRatio)
                            {
                                // 上方 出去
                                intersectPoint = upIntersect(pIn, pOut);
                            }
                            else
                            {
                                //右方
                                intersectPoint = rightIntersect(pIn, pOut);
                            }
                        }
                        else // 负
                        {
                            // Rightward and downward: the slope is negated to compare with the
                            // positive slope to the bottom-right corner.
                            fCurrRatio = -fCurrRatio;
                            if (fCurrRatio >= fDownRatio)
                            {
                                // 下方
                                intersectPoint = downIntersect(pIn, pOut);
                            }
                            else
                            {
                                //右方
                                intersectPoint = rightIntersect(pIn, pOut);
                            }
                        }
                    }
                    else // 负
                    {
                        // X<0  则判断 P1在P0的左方
                        if (fYDis > 0)
                        {
                            // Leftward and upward: negating makes the slope comparable with the
                            // slope to the top-left corner.
                            fCurrRatio = -fCurrRatio;
                            if (fCurrRatio >= fUpRatio1)
                            {
                                // 上方
                                intersectPoint = upIntersect(pIn, pOut);
                            }
                            else
                            {
                                //左方
                                intersectPoint = leftIntersect(pIn, pOut);
                            }
                        }
                        else
                        {
                            // Leftward and downward: both differences are negative, so the slope
                            // is already positive and is compared with the slope to the
                            // bottom-left corner.
                            if (fCurrRatio >= fDownRatio1)
                            {
                                //下方
                                intersectPoint = downIntersect(pIn, pOut);
                            }
                            else
                            {
                                //左方
                                intersectPoint = leftIntersect(pIn, pOut);
                            }
                        }
                    }
                }
            }
            else
            {
                // 此时 需要穷举计算
                Vector2 fTempResult;
                // The first edge with a real crossing is taken, in the order left, right, top,
                // bottom.
                fTempResult = leftIntersect(pIn, pOut);
                if (fTempResult.X != EMPTY_VALUE && fTempResult.Y != EMPTY_VALUE)
                {
                    intersectPoint = fTempResult;
                    return true;
                }
                fTempResult = rightIntersect(pIn, pOut);
                if (fTempResult.X != EMPTY_VALUE && fTempResult.Y != EMPTY_VALUE)
                {
                    intersectPoint = fTempResult;
                    return true;
                }
                fTempResult = upIntersect(pIn, pOut);
                if (fTempResult.X != EMPTY_VALUE && fTempResult.Y != EMPTY_VALUE)
                {
                    intersectPoint = fTempResult;
                    return true;
                }
                fTempResult = downIntersect(pIn, pOut);
                if (fTempResult.X != EMPTY_VALUE && fTempResult.Y != EMPTY_VALUE)
                {
                    intersectPoint = fTempResult;
                    return true;
                }
                intersectPoint = new Vector2(EMPTY_VALUE, EMPTY_VALUE);
            }
            return true;
        }

        //计算点的结果
        private static float CalculateLineExpressionValue(float x, float y, float a, float b, float c)
        {
            // Sign of a·x + b·y + c tells which side of the line the point lies on; zero means on
            // it.
            return a * x + b * y + c;
        }

        /// <summary>
        /// 计算一条线段，與 一個四边形是否相交，fLBLong 左下角经度 fLBLat 左下角纬度 fAx, fAy, fBx, fBy 开始点 和 结尾点 ax by c 直线方程的系数
        /// </summary> 
        private static bool CalculateSegmentIntersectWithQuadrangle(float fAx, float fAy, float fBx, float fBy, float fLBLong, float fLBLat, float fRBLong, float fRBLat, float fRTLong, float fRTLat, float fLTLong, float fLTLat, float a, float b, float c)
        {
            //如果线段两端点值和四边形的四个顶点同在一侧，直接判定未相交
            if ((fAx < fLBLong) ^ (fAx < fLTLong) || (fAx < fLTLong) ^ (fAx < fRBLong) || (fAx < fRBLong) ^ (fAx < fRTLong) || (fBx < fLBLong) ^ (fBx < fLTLong) || (fBx < fLTLong) ^ (fBx < fRBLong) || (fBx < fRBLong) ^ (fBx < fRTLong) || (fAx < fLBLong) ^ (fBx < fLBLong))
            {
                // Each XOR chain is false only when all its comparisons agree, i.e. both endpoints
                // lie on the same side of every corner on that axis; only when neither axis
                // excludes the segment are the corners tested against its line.
                if ((fAy < fLBLat) ^ (fAy < fLTLat) || (fAy < fLTLat) ^ (fAy < fRBLat) || (fAy < fRBLat) ^ (fAy < fRTLat) || (fBy < fLBLat) ^ (fBy < fLTLat) || (fBy < fLTLat) ^ (fBy < fRBLat) || (fBy < fRBLat) ^ (fBy < fRTLat) || (fAy < fLTLat) ^ (fBy < fLTLat))
                {
                    //对四边形的四个顶点带入直线方程，得出值
                    float fLBResult = CalculateLineExpressionValue(fLBLong, fLBLat, a, b, c);
                    // Opposite signs at two adjacent corners mean the line passes between them, so
                    // it crosses that edge of the quadrangle.
                    float fLTResult = CalculateLineExpressionValue(fLTLong, fLTLat, a, b, c);
                    float fRBResult = CalculateLineExpressionValue(fRBLong, fRBLat, a, b, c);
                    float fRTResult = CalculateLineExpressionValue(fRTLong, fRTLat, a, b, c);

                    // 带入 图块的四个坐标  如果结果小于 0 则 线和块相交  否则则不相交
                    return fLBResult * fLTResult < 0 || fLTResult * fRTResult < 0 || fRTResult * fRBResult < 0 || fRBResult * fLBResult < 0;
                }
            }
            // Both endpoints on one side of all corners in X or in Y means no crossing.
            return false;
        }
    }
}
