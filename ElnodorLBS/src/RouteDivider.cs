/*
 * Clips route polylines against each level's block grid and turns the pieces in every block into
 * drawable route data. Divide calls DivideLevelData once per entry of RouteDivideRule.Levels.
 * DivideLevelData walks each polyline and drops points that project closer than MIN_DIS to the
 * last kept point. It cuts segments where they cross a block border and files the pieces per block
 * under a running piece number, with a cumulative distance on every point. Both DivideAndConvert
 * overloads count those pieces, size a route data object per block, copy the points in, group them
 * into ways, then call MakeWideRoad and PrepareToDraw. The walk-or-bus overload also starts a new
 * way wherever a link's membership in the companion list changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Elnodor.WindowsPhone;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Point = Microsoft.Xna.Framework.Point;

namespace Elnodor.LBS
{
    public class RouteDivider
    {
        /// <summary>
        /// Threshold on projected distance. A point closer than this to the last kept point is not
        /// stored, and a polyline's final point is appended only if it is at least this far from
        /// the point before it.
        /// </summary>
        private const float MIN_DIS = 1f;

        /// <summary>
        /// Result index k matches RouteDivideRule.Levels[k]. Each block that ends up with drawable
        /// points gets one T, and each piece list inside that block becomes one way whose point
        /// count is passed to MakeWideRoad. sumDistanceInfo[k] receives the level's final
        /// cumulative distance from Divide.
        /// </summary>
        public static Dictionary<BlockId, T>[] DivideAndConvert<T>(
            IList<List<Point>> oriLinks, float lineWidth, float figureWidth,
            double zoomRatio, out double[] sumDistanceInfo)
            where T : RouteData, new()
        {
            Dictionary<BlockId, T>[] retDic = new Dictionary<BlockId, T>[RouteDivideRule.Levels.Length];
            RouteTeleData routeData = Divide(oriLinks);

            sumDistanceInfo = new double[retDic.Length];
            // Divide fills exactly RouteDivideRule.Levels.Length levels, so k stays within retDic
            // and sumDistanceInfo.
            for (int k = 0; k < routeData.LevelData.Length; k++)
            {
                Dictionary<BlockId, RouteTeleLevelData> levelData = routeData.LevelData[k];
                retDic[k] = new Dictionary<BlockId, T>();
                sumDistanceInfo[k] = routeData.SumGeomDistance[k];
                foreach (var kvp in levelData)
                {
                    #region create route display data object

                    var rd = new T();
                    // First pass only counts, so InitializeRoadShape can size the arrays before
                    // anything is written. pointCount is the total number of stored points,
                    // linkCount the number of ways, and blockLinkCount the number of pieces with
                    // at least two points.
                    int pointCount = 0, blockLinkCount = 0, linkCount = 0;
                    foreach (var linkKvp in kvp.Value.Links)
                    {
                        int subCount = 0;
                        foreach (var link in linkKvp.Value)
                        {
                            // A piece with one point or none cannot be drawn, so it adds nothing
                            // to any count and is skipped again in the second pass.
                            if (link.Points.Count > 1)
                            {   
                                subCount += link.Points.Count;
                                blockLinkCount++;
                            }
                        }
                        // All pieces in one list are merged into a single way. For example, pieces
                        // of 3 and 2 points give subCount 5, one way, and a blockLinkCount of 2.
                        if (subCount > 1)
                        {
                            pointCount += subCount;
                            linkCount++;
                        }
                    }

                    // Called before the empty check below, so an object is prepared even for a
                    // block that is then dropped.
                    rd.InitializeRoadShape(pointCount, linkCount, blockLinkCount);


                    #endregion

                    // A block with no drawable piece is not added to retDic[k], so callers can't
                    // assume every block from Divide has an entry.
                    if (pointCount == 0)
                        continue;

                    int[] wayWidthInfo = new int[linkCount];
                    int wayWidthIndex = 0;

                    // This second pass has to apply the same filters as the first. startIndex,
                    // linkCntr and wayWidthIndex are then written exactly pointCount,
                    // blockLinkCount and linkCount times, which are the sizes allocated above.
                    int startIndex = 0, linkCntr = 0;
                    foreach (var linkKvp in kvp.Value.Links)
                    {
                        int subPointCount = 0;
                        foreach (var link in linkKvp.Value)
                        {
                            if (link.Points.Count > 1)
                            {

                                subPointCount += link.Points.Count;

                                // linkCntr counts drawable pieces, so LinkIdInfo and LinkStartInfo
                                // hold one entry per piece. The entry records where the piece's
                                // points begin in the flat Points array.
                                rd.LinkIdInfo[linkCntr] = link.LinkId;
                                rd.LinkStartInfo[linkCntr] = startIndex;

                                // ContainStart is set only on the piece holding a polyline's first
                                // point, so this records the route start's index in Points.
                                if (link.ContainStart)
                                {
                                    rd.LinkStartPointInfo.Add(new LinkPointInfo(startIndex, link.LinkId));
                                }

                                for (int i = 0; i < link.Points.Count; i++)
                                {
                                    Coordinate<float> prjCor = link.Points[i];
                                    // Only the drawn Y is multiplied by a fixed factor.
                                    // GeomCoordinates below keep the unscaled values.
                                    rd.Points[startIndex] = new Vector2(prjCor.X, (float)(prjCor.Y * 0.8673014681739293));

                                    prjCor = link.GeomCoordinates[i];
                                    rd.GeomCoordinates[startIndex] = new Vector2(prjCor.X, prjCor.Y);

                                    // GeomDistance is the cumulative distance computed in
                                    // DivideLevelData, so it grows along the route. startIndex
                                    // moves once per point, which keeps Points, GeomCoordinates
                                    // and GeomDistance aligned.
                                    rd.GeomDistance[startIndex++] = link.GeomDistance[i];
                                }
                                if (link.ContainEnd)
                                {
                                    // startIndex has already been advanced past the last point, so
                                    // startIndex - 1 is the index of the piece's final point.
                                    rd.LinkEndPointInfo.Add(new LinkPointInfo(startIndex - 1, link.LinkId));
                                }
                                linkCntr++;
                            }
                        }
                        if (subPointCount > 1)
                        {
                            // One entry per way, holding its point count, in the same order the
                            // points were written.
                            wayWidthInfo[wayWidthIndex++] = subPointCount;
                        }
                    }

                    // The order is required: MakeWideRoad needs the filled points and the way
                    // sizes, and PrepareToDraw runs on the result before the object is stored.
                    rd.MakeWideRoad(wayWidthInfo);
                    rd.PrepareToDraw(lineWidth, figureWidth, zoomRatio);
                    retDic[k].Add(kvp.Key, rd);
                }
            }

            return retDic;
        }

        /// <summary>
        /// Same flow as the generic overload, except for one rule. Inside each piece list, a new
        /// way begins whenever a link's LinkId switches between being in lstCompanion and not being
        /// in it, so companion sections and other sections are drawn as separate ways.
        /// </summary>
        public static Dictionary<BlockId, WalkOrBusRouteData>[] DivideAndConvert(
            IList<List<Point>> oriLinks, float lineWidth, float figureWidth,
            double zoomRatio, List<int> lstCompanion, out double[] sumDistanceInfo)
        {
            var retDic = new Dictionary<BlockId, WalkOrBusRouteData>[RouteDivideRule.Levels.Length];
            RouteTeleData routeData = Divide(oriLinks);

            sumDistanceInfo = new double[retDic.Length];
            for (int k = 0; k < routeData.LevelData.Length; k++)
            {
                Dictionary<BlockId, RouteTeleLevelData> levelData = routeData.LevelData[k];
                retDic[k] = new Dictionary<BlockId, WalkOrBusRouteData>();
                sumDistanceInfo[k] = routeData.SumGeomDistance[k];
                foreach (var kvp in levelData)
                {
                    #region create route display data object

                    var rd = new WalkOrBusRouteData();
                    int pointCount = 0, blockLinkCount = 0, linkCount = 0;
                    foreach (var linkKvp in kvp.Value.Links)
                    {
                        int subCount = 0;
                        // isBefore starts false, so the first drawable link flips the state when
                        // it is a companion link. isFirst stops that first flip from closing an
                        // empty way.
                        bool isBefore = false, isFirst = true;
                        foreach (var link in linkKvp.Value)
                        {
                            if (link.Points.Count > 1)
                            {
                                bool isCur = lstCompanion.Contains(link.LinkId);
                                // XOR is true when membership changes. For example, pieces of 3
                                // (not listed), 4 (listed), 2 (listed) and 2 (not listed) points
                                // give ways of 3, 6 and 2 points, so linkCount is 3 and pointCount
                                // is 11.
                                if (isCur ^ isBefore)
                                {
                                    if (!isFirst)
                                    {
                                        // Closes the running way at the change, then starts
                                        // counting the next one from zero.
                                        pointCount += subCount;
                                        linkCount++;
                                        subCount = 0;
                                    }

                                    isBefore = isCur;
                                }

                                subCount += link.Points.Count;
                                isFirst = false;
                                blockLinkCount++;
                            }
                        }
                        // Adds the last open way of the list. It only counts if it holds more than
                        // one point.
                        if (subCount > 1)
                        {
                            pointCount += subCount;
                            linkCount++;
                        }
                    }

                    rd.InitializeRoadShape(pointCount, linkCount, blockLinkCount);

                    #endregion

                    if (pointCount == 0)
                        continue;

                    // The second pass below repeats the split decisions of the first pass exactly.
                    // If the two passes disagree, wayWidthIndex runs past linkCount or leaves
                    // entries at zero.
                    int[] wayWidthInfo = new int[linkCount];
                    int startIndex = 0, wayWidthIndex = 0, linkCntr = 0;
                    foreach (var linkKvp in kvp.Value.Links)
                    {
                        int subPointCount = 0;
                        bool isBefore = false, isFirst = true;
                        foreach (var link in linkKvp.Value)
                        {
                            if (link.Points.Count > 1)
                            {

                                bool isCur = lstCompanion.Contains(link.LinkId);
                                if (isCur ^ isBefore)
                                {
                                    if (!isFirst)
                                    {
                                        // Stores the size of the way that the membership change
                                        // just closed, matching the count taken at the same point
                                        // in the first pass.
                                        wayWidthInfo[wayWidthIndex++] = subPointCount;
                                        subPointCount = 0;
                                    }

                                    isBefore = isCur;
                                }

                                subPointCount += link.Points.Count;

                                rd.LinkIdInfo[linkCntr] = link.LinkId;
                                rd.LinkStartInfo[linkCntr] = startIndex;

                                if (link.ContainStart)
                                {
                                    rd.LinkStartPointInfo.Add(new LinkPointInfo(startIndex, link.LinkId));
                                }

                                for (int i = 0; i < link.Points.Count; i++)
                                {
                                    Coordinate<float> prjCor = link.Points[i];
                                    rd.Points[startIndex] = new Vector2(prjCor.X, (float)(prjCor.Y * 0.8673014681739293));

                                    prjCor = link.GeomCoordinates[i];
                                    rd.GeomCoordinates[startIndex] = new Vector2(prjCor.X, prjCor.Y);

                                    rd.GeomDistance[startIndex++] = link.GeomDistance[i];
                                }

                                if (link.ContainEnd)
                                {
                                    rd.LinkEndPointInfo.Add(new LinkPointInfo(startIndex - 1, link.LinkId));
                                }
                                isFirst = false;
                                linkCntr++;
                            }
                        }
                        // Stores the size of the list's last way, under the same subCount > 1 rule
                        // as the first pass.
                        if (subPointCount > 1)
                        {
                            wayWidthInfo[wayWidthIndex++] = subPointCount;
                        }
                    }

                    rd.MakeWideRoad(wayWidthInfo);
                    rd.PrepareToDraw(lineWidth, figureWidth, zoomRatio);
                    retDic[k].Add(kvp.Key, rd);
                }
            }

            return retDic;
        }

        /// <summary>
        /// Builds one block dictionary per level, plus the matching total distance, by running
        /// DivideLevelData on the same input with each level index in turn.
        /// </summary>
        private static RouteTeleData Divide(IList<List<Point>> links)
        {
            var retData = new RouteTeleData();
            retData.LevelData = new Dictionary<BlockId, RouteTeleLevelData>[RouteDivideRule.Levels.Length];
            retData.SumGeomDistance = new double[RouteDivideRule.Levels.Length];

            var watch = new Stopwatch();
            var timeSpans = new long[RouteDivideRule.Levels.Length];
            for (int levelCntr = 0; levelCntr < RouteDivideRule.Levels.Length; levelCntr++)
            {
                watch.Reset();
                watch.Start();
                double sumDistance;
                // Each level is divided independently from the raw polylines, so one level's
                // pieces and distances never affect another's.
                retData.LevelData[levelCntr] = DivideLevelData(links, levelCntr, out sumDistance);
                retData.SumGeomDistance[levelCntr] = sumDistance;
                watch.Stop();
                timeSpans[levelCntr] = watch.ElapsedMilliseconds;
            }

            return retData;
        }

        /// <summary>
        /// Returns block -&gt; (piece number -&gt; pieces) for one level. sumDistance comes out as
        /// the cumulative distance after the last polyline, adding every kept segment and every
        /// clipped part at block borders.
        /// </summary>
        private static Dictionary<BlockId, RouteTeleLevelData> DivideLevelData(
            IList<List<Point>> links, int level, out double sumDistance)
        {
            Dictionary<BlockId, RouteTeleLevelData> retData
                = new Dictionary<BlockId, RouteTeleLevelData>();
            // The level's grid settings; LongBlockWidth and LatBlockWidth below come from here.
            LevelInfo info = RouteDivideRule.Levels[level];

            #region divide

            // Piece number, used as the key inside each block. It grows by one at every border
            // crossing and is not reset between polylines. A polyline that starts in the block
            // where the previous one ended, without a crossing, therefore joins that block's
            // existing list instead of starting a new one.
            int count = 0;
            // Shared by all polylines in this level, so every stored distance is measured from the
            // start of the first polyline.
            sumDistance = 0D;
            for (int i = 0; i < links.Count; i++)
            {
                var link = links[i];
                // Polylines with fewer than two points produce no piece and leave count and
                // sumDistance unchanged.
                if (link.Count >= 2)
                {
                    float preX = 0, preY = 0;
                    // A point's X is used as longitude and Y as latitude. postLng and postLat
                    // track the last kept or clipped position in those units.
                    double postLng = link[0].X, postLat = link[0].Y;
                    // Returns the block holding the first point and writes its projected
                    // coordinates into preX and preY.
                    BlockId preBlock = LevelHelper.GeoCoordinateToRegularCoordinate(
                        postLng, postLat, ref preX, ref preY, info, level);
                    float lastX = 0f, lastY = 0f;
                    // True while preX and preY hold a point that has not been stored yet. A
                    // skipped segment end sets it false, so the kept point is not stored twice on
                    // the next pass.
                    bool isLastValid = true;
                    // Every piece cut from this polyline is created with the same index i.
                    RouteTeleLink curLink = new RouteTeleLink(i);

                    // Whether the current link still has to be added to the block's list.
                    bool isAddTag = true;
                    // Each pass handles the segment from the last kept point to point k + 1.
                    for (int k = 0; k < link.Count - 1; k++)
                    {
                        RouteTeleLevelData curLevelData = null;
                        List<RouteTeleLink> curLevelList = null;
                        // Stores the segment's start point in its block, creating the block entry
                        // and the list for the current count if needed.
                        if (isLastValid)
                        {
                            if (!retData.TryGetValue(preBlock, out curLevelData))
                            {
                                curLevelData = new RouteTeleLevelData();
                                retData.Add(preBlock, curLevelData);
                            }

                            // A missing list means this piece is the first one with this number in
                            // the block. The piece is added here, and clearing isAddTag stops it
                            // from being added a second time.
                            if (!curLevelData.Links.TryGetValue(count, out curLevelList))
                            {
                                curLevelList = new List<RouteTeleLink>();
                                curLevelList.Add(curLink);
                                isAddTag = false;
                                curLevelData.Links.Add(count, curLevelList);
                            }
                            
                            if (isAddTag)
                            {
                                curLevelList.Add(curLink);
                                isAddTag = false;
                            }

                            curLink.Points.Add(new Coordinate<float>(preX, preY));
                            curLink.GeomCoordinates.Add(new Coordinate<float>((float)postLng, (float)postLat));
                            // The start point's distance is the total before this segment, because
                            // the segment itself is added only after it is accepted.
                            curLink.GeomDistance.Add(sumDistance);

                            // Only the first point of the polyline marks its piece as the route
                            // start.
                            if (k == 0)
                            {
                                curLink.ContainStart = true;
                            }
                        }

                        float curX = 0, curY = 0;
                        double curLng = link[k + 1].X, curLat = link[k + 1].Y;
                        BlockId curBlock = LevelHelper.GeoCoordinateToRegularCoordinate(
                            curLng, curLat, ref curX, ref curY, info, level);

                        // Compares the projected positions. Below MIN_DIS the new point is ignored
                        // and the earlier point stays the anchor, so the next point is measured
                        // from it and no distance is added yet.
                        if (RouteHelper.CalculateDistance(preX, preY, curX, curY) < MIN_DIS)
                        {
                            isLastValid = false;
                            lastX = preX;
                            lastY = preY;
                        }
                        else
                        {
                            isLastValid = true;

                            // Walks block by block from preBlock to curBlock. Each pass clips the
                            // segment at one border, ends the current piece there and starts a new
                            // piece in the neighbouring block at the same place.
                            while (preBlock.CompareTo(curBlock) != 0)
                            {
                                float prjX = 0, prjY = 0;
                                int blockX = 0, blockY = 0;
                                // Gets the current block's origin; adding the level's block widths
                                // gives the opposite borders bdrX and bdrY.
                                LevelHelper.LocateBlock(preBlock.X, preBlock.Y, info,
                                    ref blockX, ref blockY);
                                int bdrX = blockX + info.LongBlockWidth;
                                int bdrY = blockY + info.LatBlockWidth;

                                // The direction is taken from the current position, which moves to
                                // each border point in turn, toward the segment end.
                                double lngDiff = curLng - postLng;
                                double latDiff = curLat - postLat;
                                double intLng = 0d, intLat = 0d;
                                int blockMoveLng = 0, blockMoveLat = 0;

                                // find the intersection coordinate
                                if (lngDiff != 0D && latDiff != 0D)
                                {
                                    float intDiffLng = 0f, intDiffLat = 0f;
                                    // For a diagonal move, each quadrant picks the two borders the
                                    // segment heads toward and the block step that crossing each
                                    // would cause.
                                    if (lngDiff > 0 && latDiff > 0)
                                    {
                                        intDiffLng = (float)(bdrX - postLng);
                                        intDiffLat = (float)(bdrY - postLat);
                                        blockMoveLng = 1;
                                        blockMoveLat = 1;
                                    }
                                    else if (lngDiff < 0 && latDiff > 0)
                                    {
                                        intDiffLng = (float)(blockX - postLng);
                                        intDiffLat = (float)(bdrY - postLat);
                                        blockMoveLng = -1;
                                        blockMoveLat = 1;
                                    }
                                    else if (lngDiff < 0 && latDiff < 0)
                                    {
                                        intDiffLng = (float)(blockX - postLng);
                                        intDiffLat = (float)(blockY - postLat);
                                        blockMoveLng = -1;
                                        blockMoveLat = -1;
                                    }
                                    else if (lngDiff > 0 && latDiff < 0)
                                    {
                                        intDiffLng = (float)(bdrX - postLng);
                                        intDiffLat = (float)(blockY - postLat);
                                        blockMoveLng = 1;
                                        blockMoveLat = -1;
                                    }

                                    // If the position already lies on the longitude border it
                                    // heads toward, no new point is computed and only the
                                    // longitude block index steps. The next branch does the same
                                    // for latitude.
                                    if (intDiffLng == 0)
                                    {
                                        intLng = postLng;
                                        intLat = postLat;
                                        blockMoveLat = 0;
                                    }
                                    else if (intDiffLat == 0)
                                    {
                                        intLng = postLng;
                                        intLat = postLat;
                                        blockMoveLng = 0;
                                    }
                                    else
                                    {
                                        // Compares the segment's slope with the slope toward the
                                        // target corner to see which border comes first. Example:
                                        // block 0..8 by 0..8, from (2,2) to (12,7). The slope is
                                        // 0.5 and the corner slope is 6/6 = 1, so the longitude
                                        // border is hit first, at (8, 2 + 5*6/10 = 5), and the
                                        // block steps +1 in longitude.
                                        double tmpLatDiff = Math.Abs(latDiff / lngDiff);
                                        float tmpIntDiff = Math.Abs(intDiffLat / intDiffLng);

                                        // On a tie the segment passes exactly through the corner,
                                        // and the latitude border is taken first.
                                        if (tmpLatDiff >= tmpIntDiff)
                                        {
                                            intLng = postLng + lngDiff * intDiffLat / latDiff;
                                            intLat = latDiff > 0 ? bdrY : blockY;
                                            blockMoveLng = 0;
                                        }
                                        else
                                        {
                                            intLng = lngDiff > 0 ? bdrX : blockX;
                                            intLat = postLat + latDiff * intDiffLng / lngDiff;
                                            blockMoveLat = 0;
                                        }
                                    }

                                    // Projects the border point in the coordinates of the block
                                    // being left, so the closing point lines up with that block's
                                    // other points.
                                    LevelHelper.GeoCoordinateToRegularCoordinate(
                                        intLng, intLat, info, preBlock.X, preBlock.Y, ref prjX, ref prjY);

                                    if (!retData.TryGetValue(preBlock, out curLevelData))
                                    {
                                        curLevelData = new RouteTeleLevelData();
                                        retData.Add(preBlock, curLevelData);
                                    }

                                    if (!curLevelData.Links.TryGetValue(count, out curLevelList))
                                    {
                                        curLevelList = new List<RouteTeleLink>();
                                        curLevelList.Add(curLink);
                                        curLevelData.Links.Add(count, curLevelList);
                                    }

                                    // Adds only the part of the segment up to the border, so
                                    // distances stay cumulative along the clipped path.
                                    sumDistance += RouteHelper.CalculateDistance(
                                        (float)postLng, (float)postLat, (float)intLng, (float)intLat);

                                    curLink.Points.Add(new Coordinate<float>(prjX, prjY));
                                    curLink.GeomCoordinates.Add(new Coordinate<float>((float)intLng, (float)intLat));
                                    curLink.GeomDistance.Add(sumDistance);
                                    // Closes the piece. Every point stored after this in the next
                                    // block goes under a new piece number.
                                    ++count;

                                    // Steps into the neighbouring block by the chosen move. For a
                                    // diagonal move only one of the two steps is non-zero.
                                    preBlock = new BlockId(preBlock.Level, preBlock.X + blockMoveLng, preBlock.Y + blockMoveLat);
                                    curLink = new RouteTeleLink(i);

                                    // The same border point is projected again for the block being
                                    // entered, because projected coordinates are relative to a
                                    // block.
                                    LevelHelper.GeoCoordinateToRegularCoordinate(
                                        intLng, intLat, info, preBlock.X, preBlock.Y, ref prjX, ref prjY);

                                    if (!retData.TryGetValue(preBlock, out curLevelData))
                                    {
                                        curLevelData = new RouteTeleLevelData();
                                        retData.Add(preBlock, curLevelData);
                                    }

                                    if (!curLevelData.Links.TryGetValue(count, out curLevelList))
                                    {
                                        curLevelList = new List<RouteTeleLink>();
                                        curLevelList.Add(curLink);
                                        curLevelData.Links.Add(count, curLevelList);
                                    }

                                    // The new piece starts with the border point at the same
                                    // cumulative distance, so the gap between blocks adds nothing.
                                    curLink.Points.Add(new Coordinate<float>(prjX, prjY));
                                    curLink.GeomCoordinates.Add(new Coordinate<float>((float)intLng, (float)intLat));
                                    curLink.GeomDistance.Add(sumDistance);
                                }
                                else if (latDiff != 0D)
                                {
                                    // Go up or down
                                    blockMoveLat = latDiff > 0 ? 1 : -1;
                                    // With no longitude change only a latitude border can be
                                    // crossed, at the same longitude.
                                    intLat = latDiff > 0 ? bdrY : blockY;
                                    intLng = postLng;
                                    LevelHelper.GeoCoordinateToRegularCoordinate(
                                        intLng, intLat, info, preBlock.X, preBlock.Y, ref prjX, ref prjY);

                                    if (!retData.TryGetValue(preBlock, out curLevelData))
                                    {
                                        curLevelData = new RouteTeleLevelData();
                                        retData.Add(preBlock, curLevelData);
                                    }

                                    if (!curLevelData.Links.TryGetValue(count, out curLevelList))
                                    {
                                        curLevelList = new List<RouteTeleLink>();
                                        curLevelList.Add(curLink);
                                        curLevelData.Links.Add(count, curLevelList);
                                    }

                                    sumDistance += RouteHelper.CalculateDistance(
                                        (float)postLng, (float)postLat, (float)intLng, (float)intLat);

                                    curLink.Points.Add(new Coordinate<float>(prjX, prjY));
                                    curLink.GeomCoordinates.Add(new Coordinate<float>((float)intLng, (float)intLat));
                                    curLink.GeomDistance.Add(sumDistance);
                                    // As in the diagonal case, this closes the piece in the block
                                    // being left before moving up or down.
                                    ++count;

                                    preBlock = new BlockId(preBlock.Level, preBlock.X, preBlock.Y + blockMoveLat);
                                    curLink = new RouteTeleLink(i);

                                    LevelHelper.GeoCoordinateToRegularCoordinate(
                                        intLng, intLat, info, preBlock.X, preBlock.Y, ref prjX, ref prjY);

                                    if (!retData.TryGetValue(preBlock, out curLevelData))
                                    {
                                        curLevelData = new RouteTeleLevelData();
                                        retData.Add(preBlock, curLevelData);
                                    }

                                    if (!curLevelData.Links.TryGetValue(count, out curLevelList))
                                    {
                                        curLevelList = new List<RouteTeleLink>();
                                        curLevelList.Add(curLink);
                                        curLevelData.Links.Add(count, curLevelList);
                                    }

                                    curLink.Points.Add(new Coordinate<float>(prjX, prjY));
                                    curLink.GeomCoordinates.Add(new Coordinate<float>((float)intLng, (float)intLat));
                                    curLink.GeomDistance.Add(sumDistance);
                                }
                                else
                                {
                                    // Go left or right
                                    if (lngDiff == 0D)
                                    {
                                        // Both differences are zero, so the blocks differ but
                                        // there is no segment to clip. The loop stops rather than
                                        // run forever.
                                        break;
                                    }

                                    blockMoveLng = lngDiff > 0 ? 1 : -1;
                                    // With no latitude change only a longitude border can be
                                    // crossed, at the same latitude.
                                    intLng = lngDiff > 0 ? bdrX : blockX;
                                    intLat = postLat;
                                    LevelHelper.GeoCoordinateToRegularCoordinate(
                                        intLng, intLat, info, preBlock.X, preBlock.Y, ref prjX, ref prjY);

                                    if (!retData.TryGetValue(preBlock, out curLevelData))
                                    {
                                        curLevelData = new RouteTeleLevelData();
                                        retData.Add(preBlock, curLevelData);
                                    }

                                    if (!curLevelData.Links.TryGetValue(count, out curLevelList))
                                    {
                                        curLevelList = new List<RouteTeleLink>();
                                        curLevelList.Add(curLink);
                                        curLevelData.Links.Add(count, curLevelList);
                                    }

                                    sumDistance += RouteHelper.CalculateDistance(
                                        (float)postLng, (float)postLat, (float)intLng, (float)intLat);

                                    curLink.Points.Add(new Coordinate<float>(prjX, prjY));
                                    curLink.GeomCoordinates.Add(new Coordinate<float>((float)intLng, (float)intLat));
                                    curLink.GeomDistance.Add(sumDistance);
                                    ++count;

                                    preBlock = new BlockId(preBlock.Level, preBlock.X + blockMoveLng, preBlock.Y);
                                    curLink = new RouteTeleLink(i);

                                    LevelHelper.GeoCoordinateToRegularCoordinate(
                                        intLng, intLat, info, preBlock.X, preBlock.Y, ref prjX, ref prjY);

                                    if (!retData.TryGetValue(preBlock, out curLevelData))
                                    {
                                        curLevelData = new RouteTeleLevelData();
                                        retData.Add(preBlock, curLevelData);
                                    }

                                    if (!curLevelData.Links.TryGetValue(count, out curLevelList))
                                    {
                                        curLevelList = new List<RouteTeleLink>();
                                        curLevelList.Add(curLink);
                                        curLevelData.Links.Add(count, curLevelList);
                                    }

                                    curLink.Points.Add(new Coordinate<float>(prjX, prjY));
                                    curLink.GeomCoordinates.Add(new Coordinate<float>((float)intLng, (float)intLat));
                                    curLink.GeomDistance.Add(sumDistance);
                                }

                                // The next pass clips from this border point, and preX and preY
                                // now hold its projection in the new block.
                                postLng = intLng;
                                postLat = intLat;
                                preX = prjX;
                                preY = prjY;
                            }

                            // Adds what is left of the segment, from the last border point, or the
                            // segment start if there was no crossing, to the new point.
                            sumDistance += RouteHelper.CalculateDistance(
                                (float)postLng, (float)postLat, (float)curLng, (float)curLat);

                            // lastX and lastY keep the point stored before the new end. The final
                            // check after the loop measures against them.
                            lastX = preX;
                            lastY = preY;
                            preX = curX;
                            preY = curY;
                            postLng = curLng;
                            postLat = curLat;
                            // The accepted point becomes the start of the next segment. It is
                            // stored at the top of the next pass, or after the loop if it was the
                            // last one.
                            preBlock = curBlock;
                        }
                    }

                    // After the last segment, makes sure the block of the final kept point has an
                    // entry under the current count, even when no point was stored there during
                    // the loop.
                    RouteTeleLevelData theLevelData = null;
                    if (!retData.TryGetValue(preBlock, out theLevelData))
                    {
                        theLevelData = new RouteTeleLevelData();
                        retData.Add(preBlock, theLevelData);
                    }

                    List<RouteTeleLink> theLevelList = null;
                    if (!theLevelData.Links.TryGetValue(count, out theLevelList))
                    {
                        theLevelList = new List<RouteTeleLink>();
                        theLevelList.Add(curLink);
                        theLevelData.Links.Add(count, theLevelList);
                    }

                    // Appends the final point only if it is at least MIN_DIS from the point before
                    // it. When the last point was skipped, lastX equals preX, so nothing is added
                    // and ContainEnd stays false.
                    if (RouteHelper.CalculateDistance(lastX, lastY, preX, preY) >= MIN_DIS)
                    {
                        curLink.Points.Add(new Coordinate<float>(preX, preY));
                        curLink.GeomCoordinates.Add(new Coordinate<float>((float)postLng, (float)postLat));
                        curLink.GeomDistance.Add(sumDistance);
                        // Marks this piece as holding the polyline's end, which DivideAndConvert
                        // records in LinkEndPointInfo.
                        curLink.ContainEnd = true;
                    }
                }
            }

            #endregion

            return retData;
        }
    }
}
