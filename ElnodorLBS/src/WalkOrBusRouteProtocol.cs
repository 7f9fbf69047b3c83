/*
 * Requests walking or bus routes from a CGI endpoint and decodes the binary reply into a
 * WalkOrBusRouteCollection. AsyncRequest builds a query URL from the Args and hands the request to
 * the base class with ProcessWalkOrBusRoute as the decoder. The Walk flag sets the URL's use value
 * and also picks the parser. Both parsers share ParseWOrBHeader, which reads the reply header and
 * route counts and calls back for each link. The links add their length and duration into the
 * route they belong to. Every read is sequential, so fields must be consumed in exact wire order.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;

using Microsoft.Xna.Framework;

using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Net;
using Elnodor.WindowsPhone.IO;

namespace Elnodor.LBS
{
    public class WalkOrBusRouteProtocol : CallbackNetProtocol
    {
        /// <summary>
        /// Placeholders are host, port and the query string built by GenerateRequestURL.
        /// </summary>
        const string REQUEST_URL_FORMAT = "http://{0}:{1}/bottle_app_quavilor/script/cgi/walk-or-bus.cgi?{2}";
        const string SUB_CONDITION_SEGMENT_FORMAT = "{0}={1}&";

        public WalkOrBusRouteProtocol(string domainName, ushort port)
            : base(domainName, port)
        {
        }

        private string GenerateRequestURL(
            int startLong,
            int startLat,
            int endLong,
            int endLat,
            int limit,
            BusRouteType type,
            bool needDestName,
            bool walk)
        {
            // Each segment ends in '&'. Start (1,2), end (3,4) with walk true gives
            // start_lon=1&start_lat=2&end_lon=3&end_lat=4&limit=10&use=walk once the trailing '&'
            // is cut.
            StringBuilder sbCondition = new StringBuilder();
            sbCondition.Append(string.Format(SUB_CONDITION_SEGMENT_FORMAT, "start_lon", startLong));//长
            sbCondition.Append(string.Format(SUB_CONDITION_SEGMENT_FORMAT, "start_lat", startLat));//纬
            sbCondition.Append(string.Format(SUB_CONDITION_SEGMENT_FORMAT, "end_lon", endLong));
            sbCondition.Append(string.Format(SUB_CONDITION_SEGMENT_FORMAT, "end_lat", endLat));
            sbCondition.Append(string.Format(SUB_CONDITION_SEGMENT_FORMAT, "limit", 10));
            // dest=0 is sent only when the destination name is not wanted.
            if (!needDestName)
            {
                sbCondition.Append(string.Format(SUB_CONDITION_SEGMENT_FORMAT, "dest", 0));
            }
            if (walk)
            {
                sbCondition.Append(string.Format(SUB_CONDITION_SEGMENT_FORMAT, "use", "walk"));
            }
            else
            {
                sbCondition.Append(string.Format(SUB_CONDITION_SEGMENT_FORMAT, "use", "bus"));
                // The route type is sent as its byte value and only for bus queries.
                sbCondition.Append(string.Format(SUB_CONDITION_SEGMENT_FORMAT, "type", (byte)type));
            }
            // This drops the '&' left by the last segment. At least five segments are always
            // appended, so the builder is never empty here.
            sbCondition.Remove(sbCondition.Length - 1, 1);
            string requestURL = string.Format(REQUEST_URL_FORMAT, this.DomainName, this.Port, sbCondition);

            return requestURL;
        }

        public void AsyncRequest(Args condition, NetProtocolCallback<Args, Result> callBack)
        {
            // The same Args object supplies the URL values and is passed along to the base call.
            // ProcessWalkOrBusRoute takes Args, so it can check Walk to choose the parser that
            // matches the query.
            this.AsyncCallback(
                GenerateRequestURL(condition.StartLong,
                condition.StartLat,
                condition.EndLong,
                condition.EndLat,
                int.MaxValue,
                condition.BusRouteType,
                true,
                condition.Walk),
                condition,
                new Result(),
                callBack,
                ProcessWalkOrBusRoute);
        }

        #region Parser

        /// <summary>
        /// In walk mode every link is decoded as a walking link with whatever type code was read,
        /// with no check on that type.
        /// </summary>
        private WalkOrBusRouteCollection ParseWRoute(RouteReader routeReader)
        {
            return this.ParseWOrBHeader(
                (route) =>
                {
                    return this.ParseWLink(routeReader.ReadLinkType(), route, routeReader);
                },
                routeReader);
        }

        private WalkOrBusRouteCollection ParseBRoute(RouteReader routeReader)
        {
            return this.ParseWOrBHeader(
                (route) =>
                {
                    LinkType type=routeReader.ReadLinkType();

                    // W and V links share the walking layout, while B, M and U share the bus
                    // layout. Any other code throws, because each link body is read field by field
                    // and an unknown layout cannot be stepped over to reach the next link.
                    switch(type)
                    {
                        case LinkType.W:
                        case LinkType.V:
                            {
                                return this.ParseWLink(type, route, routeReader);
                            }
                        case LinkType.B:
                        case LinkType.M:
                        case LinkType.U:
                            {
                                return this.ParseBLink(type, route, routeReader);
                            }
                        default:
                            {
                                throw new NotImplementedException("遇到未知Link类型");
                            }
                    }
                },
                routeReader);
        }

        /// <summary>
        /// Wire order is result code, then a 2-byte length and GBK destination address, then a
        /// 2-byte length and GBK destination name. A 1-byte route count follows, and each route
        /// gives a 1-byte link count and then its links. Any result code other than Success returns
        /// null, so callers must treat null as no routes.
        /// </summary>
        private WalkOrBusRouteCollection ParseWOrBHeader(Func<WalkOrBusRoute ,WalkOrBusLink> parseMethod, RouteReader routeReader)
        {
            switch (routeReader.ReadResultCode())
            {
                case ResultCode.Success:
                    {
                        WalkOrBusRouteCollection result = new WalkOrBusRouteCollection();

                        //步行终点地址
                        int strLen = routeReader.Read2Byte();
                        result.DestinationAddress = routeReader.ReadGBKString(strLen);

                        //步行终点名
                        strLen = routeReader.Read2Byte();
                        result.DestinationName = routeReader.ReadGBKString(strLen); ;


                        //路线数
                        int routeNum = routeReader.ReadByte();
                        result.Routes = new WalkOrBusRoute[routeNum];
                        for (int routeIndex = 0; routeIndex < routeNum; routeIndex++)
                        {
                            result.Routes[routeIndex] = new WalkOrBusRoute();

                            //路线连数
                            int routeLinkNum = routeReader.ReadByte();
                            result.Routes[routeIndex].Links = new WalkOrBusLink[routeLinkNum];
                            for (int linkIndex = 0; linkIndex < routeLinkNum; linkIndex++)
                            {
                                // The route is passed in so the link parser can add its length,
                                // duration and header text to it as it goes.
                                result.Routes[routeIndex].Links[linkIndex] = parseMethod(result.Routes[routeIndex]);

                                #region 处理显示 和 IsLord
                                // A non-walking link is always a lead link. If the link before it
                                // has a type that ExpressSame does not match, that earlier link is
                                // marked as a lead too.
                                if (result.Routes[routeIndex].Links[linkIndex].LinkType != LinkType.W &&
                                    result.Routes[routeIndex].Links[linkIndex].LinkType != LinkType.V )
                                {
                                    result.Routes[routeIndex].Links[linkIndex].IsLord = true;
                                    if (linkIndex > 0)
                                    {
                                        if (!LinkTypeHelper.ExpressSame(
                                            result.Routes[routeIndex].Links[linkIndex].LinkType,
                                            result.Routes[routeIndex].Links[linkIndex - 1].LinkType))
                                        {
                                            result.Routes[routeIndex].Links[linkIndex - 1].IsLord = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // Walking links are marked as leads when they are the first or
                                    // last link. A middle walking link is marked only when
                                    // ExpressSame says its type differs from the previous link's.
                                    if (linkIndex == 0)
                                    {
                                        result.Routes[routeIndex].Links[linkIndex].IsLord = true;
                                    }
                                    else if (linkIndex == routeLinkNum - 1)
                                    {
                                        result.Routes[routeIndex].Links[linkIndex].IsLord = true;
                                    }
                                    else if(!LinkTypeHelper.ExpressSame(
                                        result.Routes[routeIndex].Links[linkIndex].LinkType,
                                        result.Routes[routeIndex].Links[linkIndex - 1].LinkType))
                                    {
                                        result.Routes[routeIndex].Links[linkIndex].IsLord = true;
                                    }
                                }

                                // LinkIndex is 1-based, and HasNext is false only on the last
                                // link. Three links get indexes 1, 2, 3 and HasNext true, true,
                                // false.
                                result.Routes[routeIndex].Links[linkIndex].LinkIndex = linkIndex + 1;
                                result.Routes[routeIndex].Links[linkIndex].HasNext = linkIndex != routeLinkNum - 1;

                                #endregion
                            }

                            // This runs after all links are parsed, so it shows the route's summed
                            // walking metres and seconds.
                            result.Routes[routeIndex].RouteInfo = string.Format("步行距离: {0}米,    预计时间: {1}秒", 
                                result.Routes[routeIndex].RouteWalkLength, result.Routes[routeIndex].RouteDuration);

                            // Only bus links set RouteHeader, so a route with none falls back to
                            // the walking-route caption.
                            if (result.Routes[routeIndex].RouteHeader == null)
                            {
                                result.Routes[routeIndex].RouteHeader = "步行路线";
                            }
                        }
                        return result;
                    }
                case ResultCode.NoResult:
                case ResultCode.Timeout:
                default:
                    {
                        return null;
                    }
            }
        }

        /// <summary>
        /// Wire order is a 2-byte guide count and the guide entries, then 4-byte length, 4-byte
        /// duration, start and end points, and a 4-byte shape count with its deltas. A
        /// 1-byte-length GBK name comes last.
        /// </summary>
        private WLink ParseWLink(LinkType type ,WalkOrBusRoute route,RouteReader routeReader)
        {
            WLink result = new WLink(type);

            //指引信息
            int guidInfoNum = routeReader.Read2Byte();
            result.GuidInfoList = new GuidInfo[guidInfoNum];
            for (int guidInfoIndex = 0; guidInfoIndex < guidInfoNum; guidInfoIndex++)
            {
                result.GuidInfoList[guidInfoIndex] = ParseGuidInfo(routeReader);
            }
            //行走距离
            result.LinkLength = (uint)routeReader.Read4Byte();
            // Walking length and duration both add into the route totals.
            route.RouteWalkLength += result.LinkLength;

            //预计时间
            result.LinkDuration = (uint)routeReader.Read4Byte();
            route.RouteDuration += result.LinkDuration;

            //起点经纬度
            Point startGeo = routeReader.Read8ByteXY();
            //终点经纬度
            Point endGeo = routeReader.Read8ByteXY();

            //形状点个数
            int geomPointNum = routeReader.Read4Byte();
            //形状点[1接收的数值为形状点2]
            result.LinkGeom = ReadLinkGeom(routeReader, geomPointNum, startGeo, endGeo);
            //路段名称
            result.LinkName = routeReader.ReadGBKString(routeReader.ReadByte());

            return result;
        }
        
        /// <summary>
        /// Wire order is a 1-byte-length GUID, a 1-byte station count, a 2-byte guide count, and a
        /// 2-byte-length name. Length and duration follow, then the stations, the guide entries,
        /// the start and end points, and the shape data. The counts arrive before the bodies they
        /// size, so the arrays are allocated early and filled later.
        /// </summary>
        private BLink ParseBLink(LinkType type,WalkOrBusRoute route, RouteReader routeReader)
        {
            BLink result = new BLink(type);

            //公交GUID
            result.BusGuid = routeReader.ReadGBKString(routeReader.ReadByte());
            //站点数目
            result.BusStations = new Station[routeReader.ReadByte()];
            //指引信息数目
            result.GuidInfoList = new GuidInfo[routeReader.Read2Byte()];

            //路段名称
            string linkName = routeReader.ReadGBKString(routeReader.Read2Byte());
            result.LinkName = linkName;//公交名称(公交线路名+方向)

            
            int brackIndex = linkName.IndexOf('(');
            string routeHeader = linkName.Remove(brackIndex);

            if (route.RouteHeader == null)
            {
                route.RouteHeader = routeHeader;
            }
            else
            {
                route.RouteHeader = route.RouteHeader + ">" + routeHeader;
            }

            //行走距离
            result.LinkLength =(uint) routeReader.Read4Byte();

            //预计时间
            result.LinkDuration = (uint)routeReader.Read4Byte();
            // Only the duration adds into the route. The ride length stays out of RouteWalkLength,
            // so that total counts walking links alone.
            route.RouteDuration += result.LinkDuration;

            //站点
            for (int stationIndex = 0; stationIndex < result.BusStations.Length; stationIndex++)
            {
                result.BusStations[stationIndex] = new Station();

                result.BusStations[stationIndex].StationGuid =
                    routeReader.ReadGBKString(routeReader.ReadByte());

                result.BusStations[stationIndex].StationName =
                    routeReader.ReadGBKString(routeReader.Read2Byte());
                //站点坐标
                result.BusStations[stationIndex].Position = routeReader.Read8ByteXY();
            }

            //指引信息
            for (int guidInfoIndex = 0; guidInfoIndex < result.GuidInfoList.Length; guidInfoIndex++)
            {
                result.GuidInfoList[guidInfoIndex] = ParseGuidInfo(routeReader);
            }

            //起点
            Point startGeo = routeReader.Read8ByteXY();

            //终点
            Point endGeo = routeReader.Read8ByteXY();


            //形状点个数
            int geomPointNum = routeReader.Read4Byte();

            //形状点[1接收的数值为形状点2]
            result.LinkGeom = ReadLinkGeom(routeReader, geomPointNum, startGeo, endGeo);

            return result;
        }

        /// <summary>
        /// The geometry is the start point, one point per delta pair, then the end point, so it
        /// holds geomPointNum + 2 points. Each delta is the read value times 32, added to the
        /// previous point. From (1000,2000), deltas (1,2) and (3,0) give (1032,2064) and then
        /// (1128,2064). A count of 0 yields just start and end.
        /// </summary>
        private static Point[] ReadLinkGeom(RouteReader routeReader, int geomPointNum, Point startGeo, Point endGeo)
        {
            if (geomPointNum < 0)
            {
                throw new FormatException("形状点个数无效");
            }

            List<Point> geom = new List<Point>();
            geom.Add(startGeo);
            Point lastPoint = startGeo;
            for (int geomIndex = 0; geomIndex < geomPointNum; geomIndex++)
            {
                int cX = routeReader.Read2Byte() * 32;
                int cY = routeReader.Read2Byte() * 32;

                lastPoint = new Point(lastPoint.X + cX, lastPoint.Y + cY);
                geom.Add(lastPoint);
            }
            geom.Add(endGeo);

            return geom.ToArray();
        }

        /// <summary>
        /// Object initializers assign in the order written, which matches the wire order: point,
        /// direction, code, then a 2-byte-length GBK message.
        /// </summary>
        private GuidInfo ParseGuidInfo(RouteReader reader)
        {
            return new GuidInfo
            {
                GuidPoint = reader.Read8ByteXY(),
                GuidDirection = reader.ReadGuidDirectionType(),
                GuidCode = reader.ReadGuidCodeType(),
                GuidMessage = reader.ReadGBKString(reader.Read2Byte())
            };
        }

       #endregion 

        private WalkOrBusRouteCollection ProcessWalkOrBusRoute(Stream stream, Args condition)
        {
            // The buffer goes in by ref, so ToBuffer may hand back a different array. The length
            // it returns goes with that array into SetData.
            byte[] data = new byte[1024];
            int dataLen = IOExtension.ToBuffer(stream, ref data);
            RouteReader routeReader = new RouteReader();
            routeReader.SetData(data, dataLen);
            if (condition.Walk)
            {
                return ParseWRoute(routeReader);
            }
            else
            {
                return ParseBRoute(routeReader);
            }
        }

        /// <summary>
        /// Coordinates are integers in the units the server expects. BusRouteType is sent only when
        /// Walk is false.
        /// </summary>
        public class Args
        {
            public int StartLong;
            public int StartLat;
            public int EndLong;
            public int EndLat;
            public BusRouteType BusRouteType;
            public bool Walk;
        }

        /// <summary>
        /// An empty subclass that fixes the callback result type to WalkOrBusRouteCollection.
        /// </summary>
        public class Result : CallbackNetProtocol.CallbackResult<WalkOrBusRouteCollection>
        {
        }
    }
}
