/*
 * Requests a route from an HTTP route-guidance service and decodes its binary reply into an
 * RGRoute wrapped in a DividedRGRoute. AsyncRequest builds the query URL from Args and hands it,
 * together with Parse as the decoder, to the base class's AsyncCallback. ParseRC reads a result
 * code and, on 成功, a fixed header, then a shared string table, then whole-route data and finally
 * the per-link records. Every later name field is an index into that table, read at a width chosen
 * from the table's size. Any other result code yields null, so no route is produced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Elnodor.LBS;
using Elnodor.WindowsPhone.IO;
using Elnodor.WindowsPhone.Net;

namespace Elnodor.LBS
{
    public class RGProtocol : CallbackNetProtocol
    {
        /// <summary>
        /// Values of the leading 2-byte result code. ParseRC builds a route only for 成功.
        /// </summary>
        enum RGResultType
        {
            成功 = 0x0,
            服务器忙 = 0x100 + 0x1,
            未知错误 = 0xffff,
        }

        /// <summary>
        /// Parsing state shared by the Parse helpers for one response: the string table, the index
        /// reader that matches its size, and a running distance total across links.
        /// </summary>
        private class ReadInfo
        {
            public String[] Words;
            public Func<int> ReadNameIndexFunc;
            /// <summary>
            /// Sum of the lengths of all links before the one being read. Each link copies this
            /// value before adding its own length.
            /// </summary>
            public int AccumulativeDis;
        }

        public class Args
        {
            public int StartLong;
            public int StartLat;
            public int EndLong;
            public int EndLat;
            public RGType RgType;
            public string SourceName;
            /// <summary>
            /// NaN means no heading is sent. GenerateRequestURL tests it with float.IsNaN because
            /// NaN never compares equal to itself.
            /// </summary>
            public float Direction = float.NaN;
        }
        /// <summary>
        /// Callback result specialised to a divided route carrying route data of type T. It adds no
        /// members.
        /// </summary>
        public class Result<T> : CallbackResult<DividedRGRoute<T>> where T : RouteData
        { }

        /// <summary>
        /// The assembled query string goes into {2}; host and port come from the base protocol.
        /// </summary>
        const string REQUEST_URL_FORMAT = "http://{0}:{1}/bottle_app_quavilor/rg.cgi?{2}";
        /// <summary>
        /// Each parameter is written as name=value followed by '&amp;', which leaves a trailing
        /// separator for GenerateRequestURL to strip.
        /// </summary>
        const string SUB_CONDITION_SEGMENT_FORMAT = "{0}={1}&";

        public RGProtocol(string domainName, ushort port)
            : base(domainName, port)
        {
        }

        /// <summary>
        /// Builds the query in a fixed order: the fixed uid and reroute flags, start and goal
        /// coordinates, the optional dest, the route condition, and the optional heading.
        /// </summary>
        private String GenerateRequestURL(int startLong, int startLat, int endLong, int endLat, String destName, RGType condition, float direction)
        {
            var sb = new StringBuilder();
            sb.Append("uid=YOUR_UID&reroute=1&");
            sb.Append(String.Format(SUB_CONDITION_SEGMENT_FORMAT, "start_x", startLong));
            sb.Append(String.Format(SUB_CONDITION_SEGMENT_FORMAT, "start_y", startLat));
            sb.Append(String.Format(SUB_CONDITION_SEGMENT_FORMAT, "goal_x", endLong));
            sb.Append(String.Format(SUB_CONDITION_SEGMENT_FORMAT, "goal_y", endLat));
            if (destName != null)
            {
                sb.Append(String.Format(SUB_CONDITION_SEGMENT_FORMAT, "dest", destName));
            }
            // The RGType is cast to byte, so its numeric value is sent rather than its name.
            sb.Append(String.Format(SUB_CONDITION_SEGMENT_FORMAT, "condition", (byte)condition));

            if (!float.IsNaN(direction))
            {
                // The heading in degrees is shifted by 360, reduced mod 360 and scaled to
                // 0..65535. For example, -90 becomes 270, and 270/360*65535 = 49151.25, which is
                // formatted as a float without rounding. C# % keeps the dividend's sign, so inputs
                // below -360 stay negative.
                sb.Append(String.Format(SUB_CONDITION_SEGMENT_FORMAT, "ufodir", (direction + 360f) % 360 / 360 * ushort.MaxValue));
            }

            // Drops the final '&'. The start and goal segments are always appended, so the builder
            // is never empty at this point.
            sb.Remove(sb.Length - 1, 1);
            return String.Format(REQUEST_URL_FORMAT, DomainName, Port, sb.ToString());
        }

        /// <summary>
        /// Passes null as destName, so this path never sends the dest parameter. Parse&lt;T&gt; is
        /// supplied as the decoder for the response stream.
        /// </summary>
        public void AsyncRequest<T>(Args condition, NetProtocolCallback<Args, Result<T>> callBack) where T : RouteData
        {
            AsyncCallback(GenerateRequestURL(condition.StartLong, condition.StartLat, condition.EndLong, condition.EndLat, null, condition.RgType, condition.Direction), condition, new Result<T>(), callBack, Parse<T>);
        }

        /// <summary>
        /// Returns null for any non-success reply. Otherwise it wraps the route, with the other two
        /// DividedRGRoute constructor arguments set to null.
        /// </summary>
        private DividedRGRoute<T> Parse<T>(Stream stream, Args args) where T : RouteData
        {
            RGRoute rgRoute = ParseRC(stream, args);
            if (rgRoute == null) return null;
            return new DividedRGRoute<T>(null, null, rgRoute);
        }

        /// <summary>
        /// Copies the stream into a buffer and walks it with a RouteReader. The field order is
        /// fixed, so every read must match the byte layout exactly, or all later fields shift.
        /// </summary>
        private RGRoute ParseRC(Stream stream, Args args)
        {
            byte[] recBuf = new byte[1024];
            // readLength, not the array size, tells the reader how many bytes are valid.
            int readLength = stream.ToBuffer(ref recBuf);
            RouteReader rr = new RouteReader();
            rr.SetData(recBuf, readLength);

            switch ((RGResultType)rr.Read2Byte())
            {
                case RGResultType.成功:
                    RGRoute rgRoute = new RGRoute();
                    // Skips 9 header bytes (version, uid and reroute flag), whose values are not
                    // used.
                    rr.GoForward(4);//version
                    rr.GoForward(4);//uid
                    rr.GoForward(1);//reroute
                    // rc_length, crossfigure_center_length and roundabout_length are read only to
                    // advance past them. route_length is kept so the whole-route block can be
                    // jumped over.
                    rr.Read4Byte();//rc_length
                    int routeLength = rr.Read4Byte();//route_length
                    rr.Read4Byte();//crossfigure_center_length
                    rr.Read4Byte();//roundabout_length

                    //words
                    var ri = new ReadInfo();
                    ParseWords(rr, ri);

                    // Saving the position before the whole-route block lets Locate land at its end
                    // using route_length, so bytes that ParseWholeRouteData does not consume are
                    // skipped.
                    int currentPos = rr.GetCurrentPosition();
                    ParseWholeRouteData(rgRoute, ri, rr);//start_name,dest_name,start_guid,dest_guid,dest_distance,link_length,link_duration, lp_x,lp_y,rp_x,rp_y
                    rr.Locate(currentPos + routeLength);

                    ParseBaseRouteData(rgRoute, ri, rr);
                    rgRoute.RouteHeader = String.Format("出发地: {0},    目的地: {1}", rgRoute.StartName, rgRoute.DestName);
                    return rgRoute;

                // Busy, unknown and unlisted codes all produce null in the same way.
                case RGResultType.服务器忙:
                case RGResultType.未知错误:
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Reads a 2-byte count, then each string as a 1-byte value passed to ReadGBKString as its
        /// length. The index width then follows from the table size: with up to 256 entries every
        /// index fits in one byte, while 300 entries need 2-byte indices. All later name lookups go
        /// through ReadNameIndexFunc, so this must run before them.
        /// </summary>
        private void ParseWords(RouteReader routeReader, ReadInfo readInfo)
        {
            readInfo.Words = new String[routeReader.Read2Byte()];
            for (int i = 0; i < readInfo.Words.Length; ++i)
            {
                readInfo.Words[i] = routeReader.ReadGBKString(routeReader.ReadByte());
            }
            if (readInfo.Words.Length <= 256)
            {
                // The lambdas capture routeReader, so each call reads from the reader's current
                // position.
                readInfo.ReadNameIndexFunc = () => routeReader.ReadByte();
            }
            else
            {
                readInfo.ReadNameIndexFunc = () => routeReader.Read2Byte();
            }
        }

        /// <summary>
        /// Per group, reads a 4-byte level, a 2-byte scale, an 8-byte absolute first point and a
        /// 4-byte point count, then scaled deltas that are each added to the previous point. For
        /// example, shift 10, first point (1000,2000) and delta (3,-1) give (1030,1990).
        /// </summary>
        private RouteGeom[] ParseRouteGeom(int routeGeomCnt, RouteReader routeReader)
        {
            var ret = new RouteGeom[routeGeomCnt];
            for (int i = 0; i < routeGeomCnt; ++i)
            {
                var rg = ret[i] = new RouteGeom();
                rg.Level = (uint)(routeReader.Read4Byte());
                var shift = routeReader.Read2Byte();
                var firstPoint = routeReader.Read8ByteXY();
                var geomCnt = routeReader.Read4Byte();
                rg.Coordinates = new Point[geomCnt + 1];
                rg.Coordinates[0] = firstPoint;
                for (int j = 1; j < geomCnt; ++j)
                {
                    var nextPoint = routeReader.Read4ByteXY();
                    rg.Coordinates[j] = new Point((nextPoint.X * shift + rg.Coordinates[j - 1].X), (nextPoint.Y * shift + rg.Coordinates[j - 1].Y));
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads four name indices in the order start name, dest name, start guid, dest guid. It
        /// then reads a 2-byte distance, a 4-byte total length, a 4-byte total duration, and two
        /// 8-byte points stored as LBPoint and RTPoint.
        /// </summary>
        private void ParseWholeRouteData(RGRoute rgRoute, ReadInfo readInfo, RouteReader routeReader)
        {
            //route
            rgRoute.StartName = readInfo.Words[readInfo.ReadNameIndexFunc()];
            rgRoute.DestName = readInfo.Words[readInfo.ReadNameIndexFunc()];
            rgRoute.StartGuid = readInfo.Words[readInfo.ReadNameIndexFunc()];
            rgRoute.DestGuid = readInfo.Words[readInfo.ReadNameIndexFunc()];
            rgRoute.DestDistance = (ushort)routeReader.Read2Byte();
            rgRoute.LinkLength = (uint)routeReader.Read4Byte();
            rgRoute.LinkDuration = (uint)routeReader.Read4Byte();
            
            rgRoute.LBPoint = routeReader.Read8ByteXY();
            rgRoute.RTPoint = routeReader.Read8ByteXY();
        }

        /// <summary>
        /// Reads geomRecCnt records, each a 2-byte point count followed by raw 2-byte X and Y
        /// values per point. The values are stored exactly as read, so callers must resolve them
        /// against the reference points described in the comments.
        /// </summary>
        private GeomRec[] ParseGeomRecs(byte geomRecCnt, Point centerPoint, RouteReader reader)
        {
            GeomRec[] ret = new GeomRec[geomRecCnt];
            for (int i = 0; i < geomRecCnt; ++i)
            {
                GeomRec geomRec = ret[i] = new GeomRec();
                //参考点为上一个几何点或中心点，注意不是从交叉口中心点开始的。
                int pointCnt = (ushort)reader.Read2Byte();
                geomRec.Coordinates = new Point[pointCnt];
                for (int j = 0; j < pointCnt; ++j)
                {
                    geomRec.Coordinates[j] = new Point();
                    geomRec.Coordinates[j].X = reader.Read2Byte();
                    geomRec.Coordinates[j].Y = reader.Read2Byte();
                }
            }
            return ret;
        }

        /// <summary>
        /// Each exit is centerPoint plus a 2-byte offset multiplied by 32. For example, center
        /// (5000,8000) with offset (2,-3) gives (5064,7904).
        /// </summary>
        private Point[] ParseRoundAboutExitCoordinates(byte coordinateCnt, Point centerPoint, RouteReader reader)
        {
            Point[] ret = new Point[coordinateCnt];
            for (int i = 0; i < coordinateCnt; ++i)
            {
                ret[i] = new Point();
                ret[i].X = centerPoint.X + reader.Read2Byte() * 32;
                ret[i].Y = centerPoint.Y + reader.Read2Byte() * 32;
            }
            return ret;
        }

        /// <summary>
        /// Reads the link count and one 2-byte scale shared by every link's geometry, then one
        /// variable-length record per link. Each record starts with 2 skipped bytes and its own
        /// 2-byte length. Flag bits select the optional sections in this order: 0x80 sound
        /// guidance, 0x40 detail, 0x20 cross figure, 0x10 facility guidance, 0x08 road names. The
        /// low two bits give a count of relation indices.
        /// </summary>
        private void ParseBaseRouteData(RGRoute rgRoute, ReadInfo readInfo, RouteReader routeReader)
        {
            //link
            int linkCnt = routeReader.Read4Byte();
            rgRoute.Links = new RGLink[linkCnt];
            
            int shift = routeReader.Read2Byte();
            // Carries state between facility items, even across links: after a 環岛-coded item, the
            // next facility item sets its link to 出环岛 instead of its own converted code.
            bool bRingRoad = false;
            
            // Running totals across links. DistanceFromAllRouteStart includes the link's own
            // length; AccumulativeDistance excludes it. With lengths 100 and 250, the first link
            // gets 100 and 0, the second 350 and 100.
            uint accumulateLinkLength = 0;
            uint accumulateLinkDuration = 0;
            //读取Links
            for (int i = 0; i < linkCnt; ++i)
            {
                var link = rgRoute.Links[i] = new RGLink();
                link.LinkIndex = i + 1;     //第几个Link：1开始
                link.HasNext = !(i == linkCnt - 1);    //是否有下一条link：false为最后一个link
                // The record start, taken before the 2 skipped bytes, is the base for the length
                // jump at the end of the loop.
                int orgPos = routeReader.GetCurrentPosition();
                routeReader.GoForward(2);
                int length = routeReader.Read2Byte();
                Byte flag = (Byte)routeReader.ReadByte();
                uint ll = link.LinkLength = (uint)routeReader.Read4Byte();
                accumulateLinkLength += link.LinkLength;
                link.DistanceFromAllRouteStart = accumulateLinkLength;  //到起点的距离
                link.AccumulativeDistance = readInfo.AccumulativeDis;
                readInfo.AccumulativeDis += (int)ll;

                // Duration is read as 2 bytes and kept as ushort, both in the link and in the
                // running total.
                ushort ld = link.LinkDuration = (ushort)routeReader.Read2Byte();
                accumulateLinkDuration += ld;
                link.DurationFromAllRouteStart = accumulateLinkDuration;
                link.Grade = (byte)routeReader.ReadByte();//网络等级
                int firstPointXValue = routeReader.Read4Byte();
                int firstPointYValue = routeReader.Read4Byte();
                int geomCnt = routeReader.Read2Byte();
                // geomCnt counts the deltas after the absolute first point, so the array holds
                // geomCnt+1 points. For example, shift 4, first point (100,200) and delta (5,-2)
                // give (120,192).
                link.LinkGeom = new Point[geomCnt + 1];
                link.LinkGeom[0] = new Point(firstPointXValue, firstPointYValue);
                for (int j = 1; j < geomCnt + 1; ++j)
                {
                    var lastPoint = link.LinkGeom[j - 1];
                    int xShiftValue = routeReader.Read2Byte();
                    int yShiftValue = routeReader.Read2Byte();
                    //计算几何实际点
                    link.LinkGeom[j] = new Point(xShiftValue * shift + lastPoint.X, yShiftValue * shift + lastPoint.Y);
                }

                //link->SoundGuidData
                if ((flag & SoundGuidItem.DATA_FLAG) != 0)
                {
                    var soundGuidCnt = routeReader.ReadByte();    //语音guid数量
                    link.SoundGuidData = new SoundGuidItem[soundGuidCnt];
                    for (int j = 0; j < soundGuidCnt; ++j)
                    {
                        link.SoundGuidData[j] = new SoundGuidItem();
                        var soundGuidItem = link.SoundGuidData[j];

                        soundGuidItem.SoundType = (RGEEyeType)routeReader.ReadByte();
                        // Distances on the wire are in units of 5, so a stored 40 becomes 200.
                        // DistanceFromStart is the link's end distance minus this lead and is
                        // signed: a link ending at 150 with a lead of 200 gives -50.
                        soundGuidItem.DistanceAhead = routeReader.Read2Byte() * 5;//提前距离
                        soundGuidItem.WordCountAhead = routeReader.ReadByte();
                        soundGuidItem.DistanceFromStart = (long)(link.DistanceFromAllRouteStart - soundGuidItem.DistanceAhead);

                        // Express in/out and region broadcast items carry no warning distance,
                        // disappear distance or limit bytes, so those fields are read only for
                        // other types.
                        if (soundGuidItem.SoundType != RGEEyeType.RG_EEYE_TYPE_EXPRESS_IN_OUT && soundGuidItem.SoundType != RGEEyeType.RG_EEYE_TYPE_REGION_BROADCAST)
                        {
                            //非出口前进1km和区域播报类型所需的属性  
                            soundGuidItem.DistanceFromWarningToGuide = routeReader.Read2Byte() * 5;
                            soundGuidItem.DistanceDisappear = routeReader.ReadByte() * 5;
                            soundGuidItem.LimitValue = (byte)routeReader.ReadByte();
                        }

                        //每个语音播报要素数量（<32）读取每一个名词的【名称Index】
                        var guidCnt = routeReader.ReadByte() & SoundGuidItem.GUID_COUNT_FLAG;
                        soundGuidItem.SoundGuid = new string[guidCnt];
                        for (int k = 0; k < guidCnt; ++k)
                        {
                            soundGuidItem.SoundGuid[k] = readInfo.Words[readInfo.ReadNameIndexFunc()];
                        }
                        // When the last name contains 进入 or 去往, that name's full length is
                        // subtracted. For example, WordCountAhead 10 with a last name of 4
                        // characters gives 6. The result can go negative.
                        soundGuidItem.ActualWordCountAhead = soundGuidItem.WordCountAhead;
                        if (soundGuidItem.WordCountAhead != 0 && guidCnt > 0 && (soundGuidItem.SoundGuid[guidCnt - 1].Contains("进入") || soundGuidItem.SoundGuid[guidCnt - 1].Contains("去往")))
                        {
                            soundGuidItem.ActualWordCountAhead = soundGuidItem.WordCountAhead - soundGuidItem.SoundGuid[guidCnt - 1].Length;
                        }
                    }
                }

                //link->LinkDetail
                if ((flag & 0x40) != 0)
                {
                    //[路名数量] 1-byte（<32）
                    var cnt = routeReader.ReadByte() & 0x1F;
                    //[link内起始geometry编号]
                    link.LinkDetail = new RGLinkDetail();
                    link.LinkDetail.StartMarkIndex = (byte)routeReader.ReadByte();
                    //[link内终止geometry编号]
                    link.LinkDetail.EndMarkIndex = (byte)routeReader.ReadByte();
                    //[buffer reserve]
                    routeReader.GoForward(2);
                    link.LinkDetail.Guids = new string[cnt];
                    for (int j = 0; j < cnt; ++j)
                    {
                        link.LinkDetail.Guids[j] = readInfo.Words[readInfo.ReadNameIndexFunc()];
                    }
                }

                //link->CrossFingureGuidItem
                if ((flag & 0x20) != 0)
                {
                    // Lead and disappear distances in this section also use units of 5.
                    // DistanceFromStart is the link's end distance minus the lead.
                    rgRoute.Links[i].CrossFingureGuidItem = new CrossFigureGuideItem();
                    //bufferReserve
                    routeReader.Read2Byte();
                    //crossFingureType
                    link.CrossFingureGuidItem.CrossFingureType = (CrossFingureType)routeReader.ReadByte();
                    //提前播报距离 = 与上一Link的Geom之间的距离
                    link.CrossFingureGuidItem.GuidAheadDistance = (ushort)(routeReader.Read2Byte() * 5);
                    //消失距离
                    link.CrossFingureGuidItem.GuidDisapperDistance = (short)(routeReader.Read2Byte() * 5);
                    //GuiApear到Link端点的距离
                    link.CrossFingureGuidItem.DistanceFromStart = rgRoute.Links[i].DistanceFromAllRouteStart - (link.CrossFingureGuidItem.GuidAheadDistance);
                    //交叉该中心点
                    link.CrossFingureGuidItem.CenterCoordinate = routeReader.ReadPoint();
                    //长和宽都使用米单位1 Value = 8 CM
                    link.CrossFingureGuidItem.Length = (ushort)routeReader.Read2Byte();
                    link.CrossFingureGuidItem.Width = (ushort)routeReader.Read2Byte();

                    //几何点ABC
                    // 注意： Geom里的Coordite是相对坐标，第一个Coordiant是以解析图中心点为参考的，其余的以其上一个点为参考
                    byte geomRecCnt = (byte)routeReader.ReadByte();
                    link.CrossFingureGuidItem.CrossFingureGeomRecs = ParseGeomRecs(geomRecCnt, rgRoute.Links[i].CrossFingureGuidItem.CenterCoordinate, routeReader);

                    link.CrossFingureGuidItem.RoundAboutExitCount = (byte)routeReader.ReadByte();
                    link.CrossFingureGuidItem.ExitNum = (byte)routeReader.ReadByte();

                    //如果为环岛，则读取环岛出口点
                    if (link.CrossFingureGuidItem.CrossFingureType == CrossFingureType.环岛)
                    {
                        //每一个环岛出口点的坐标都是在前一个基础上计算的。
                        link.CrossFingureGuidItem.RoundAboutExitCoordinates = ParseRoundAboutExitCoordinates(rgRoute.Links[i].CrossFingureGuidItem.RoundAboutExitCount,
                            rgRoute.Links[i].CrossFingureGuidItem.CenterCoordinate, routeReader);
                    }

                    //buff reserve
                    routeReader.GoForward(2 * 5);
                }

                //Convert GuideCode to RoadGuideCode
                //link->FacilityGuidData
                if ((flag & 0x10) != 0)
                {
                    //多个箭头诱导
                    var facilityGuidCnt = routeReader.ReadByte();
                    link.FacilityGuidData = new FacilityGuidItem[facilityGuidCnt];
                    for (int j = 0; j < facilityGuidCnt; ++j)
                    {
                        link.FacilityGuidData[j] = new FacilityGuidItem();
                        link.FacilityGuidData[j].GuideAheadDistance = (ushort)(routeReader.Read2Byte() * 5);
                        link.FacilityGuidData[j].GuidDisapperDistance = (short)(routeReader.Read2Byte() * 5);
                        link.FacilityGuidData[j].DistanceFromStart = link.DistanceFromAllRouteStart - link.FacilityGuidData[j].GuideAheadDistance;

                        GuideCode guideCode = (GuideCode)routeReader.ReadByte();
                        link.FacilityGuidData[j].GuideCode = guideCode;

                        //转盘进出诱导：进环岛使用出入环岛诱导
                        if (bRingRoad)
                        {
                            bRingRoad = false;
                            link.RGGuideCode = RGGuideCode.出环岛;
                        }
                        else
                        {
                            link.RGGuideCode = ConvertGuideCode(guideCode);
                        }
                        if (guideCode == GuideCode.环岛) bRingRoad = true;
                        //额外方向诱导文字
                        var facilityGuidContentCnt = routeReader.ReadByte();
                        link.FacilityGuidData[j].GuideContent = new string[facilityGuidContentCnt];
                        for (int k = 0; k < facilityGuidContentCnt; ++k)
                        {
                            link.FacilityGuidData[j].GuideContent[k] = readInfo.Words[readInfo.ReadNameIndexFunc()];
                        }
                    }
                }
                else
                {
                    // Links without facility data get NoGuide. bRingRoad is left as it was, so a
                    // pending 出环岛 carries over to the next link that has facility data.
                    link.RGGuideCode = RGGuideCode.NoGuide;
                }

                //link->RoadNamesGuidData
                if ((flag & 0x8) != 0)
                {
                    link.CurrentRoadName = readInfo.Words[readInfo.ReadNameIndexFunc()];
                    link.NextRoadName = readInfo.Words[readInfo.ReadNameIndexFunc()];

                    //buffer reserver
                    routeReader.Read2Byte();
                }

                //求该段Link与下一段Link的结合点对应的几何点编号
                var gCnt = (byte)(flag & 0x3);
                link.RelationGuidePointIndex = new byte[gCnt];
                for (int j = 0; j < gCnt; ++j)
                {
                    link.RelationGuidePointIndex[j] = (byte)routeReader.ReadByte();
                }

                //link->WarningGuidData
                var warningGuidCnt = routeReader.ReadByte();
                link.WarningGuidData = new WarningGuidItem[warningGuidCnt];
                for (int j = 0; j < warningGuidCnt; ++j)
                {
                    var warningGuidItem = new WarningGuidItem();
                    link.WarningGuidData[j] = warningGuidItem;
                    warningGuidItem.GuidAheadDistance = (ushort)(routeReader.Read2Byte() * 5);
                    // Computed as an int: the link's end distance minus the lead, which may be
                    // negative.
                    warningGuidItem.DistanceFromStart = (int)link.DistanceFromAllRouteStart - warningGuidItem.GuidAheadDistance;
                    warningGuidItem.GuidDisapperDistance = (short)(routeReader.Read2Byte() * 5);
                    warningGuidItem.IconType = (EEyeEEyeType)routeReader.ReadByte();
                    warningGuidItem.X = routeReader.Read4Byte();
                    warningGuidItem.Y = routeReader.Read4Byte();
                }

                // Jumping by the declared length keeps the next record aligned even when this one
                // holds bytes not read above.
                routeReader.Locate(orgPos + length);
            }
        }

        /// <summary>
        /// Maps wire guide codes onto RGGuideCode. All three U-turn variants collapse to Uturn,
        /// LeftStraight joins GoForwardPass, and any unlisted code becomes NoGuide.
        /// </summary>
        private RGGuideCode ConvertGuideCode(GuideCode guideCode)
        {
            switch (guideCode)
            {
                case GuideCode.Right: return RGGuideCode.Right;
                case GuideCode.Left: return RGGuideCode.Left;
                case GuideCode.RightGoForwordPass: return RGGuideCode.RightGoForwordPass;
                case GuideCode.LeftGoForwordPass: return RGGuideCode.LeftGoForwordPass;
                case GuideCode.RightBehind: return RGGuideCode.RightBehind;
                case GuideCode.LeftBehind: return RGGuideCode.LeftBehind;
                case GuideCode.RightUturn:
                case GuideCode.LeftUturn:
                case GuideCode.Uturn: return RGGuideCode.Uturn;
                case GuideCode.LeftStraight:
                case GuideCode.GoForwardPass: return RGGuideCode.GoForwardPass;
                case GuideCode.环岛: return RGGuideCode.环岛;
                default: return RGGuideCode.NoGuide;
            }
        }
    }
}
