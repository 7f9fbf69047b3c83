/*
 * Searches bus stops by partial name within one city over HTTP. AsyncRequest builds the URL from
 * Args and passes it to the base class's AsyncCallback together with the Args, an empty Result,
 * the caller's callback and Parse. Parse turns a response stream into a page of stations, or into
 * null when the server reports no usable result.
 */
using System;
using System.IO;

using Elnodor.WindowsPhone.Text;
using Elnodor.WindowsPhone.Net;
using Elnodor.WindowsPhone.IO;

namespace Elnodor.LBS
{
    /// <summary>
    /// 模糊查找公交站协议
    /// </summary>
    public class StationByFuzzyNameProtocol : CallbackNetProtocol
    {
        public struct Args
        {
            /// <summary>
            /// 1010计算出的行政区代码（用以代表城市）
            /// </summary>
            public string CityCode { get; set; }
            /// <summary>
            /// 公交站名称
            /// </summary>
            public string StationName { get; set; }
            

            /// <summary>
            /// 起始页码（以1为起始页）
            /// </summary>
            public int PageStart { get; set; }
            /// <summary>
            /// 每页条数
            /// </summary>
            public int PageCount { get; set; }

            public object State { get; set; }
        }

        public class Result:CallbackResult<PagedCollection<BusLineInfo.Station>>
        {

        }

        private const string DEFAULT_REQUEST_FORMAT
            = "http://{0}:{1}/bottle_app_quavilor/script/cgi/busstop.cgi?mode=search&admincode={2}&stopname={3}&page={4}&limit={5}";


        public StationByFuzzyNameProtocol(string domainName, ushort port)
            : base(domainName, port)
        {

        }

        /// <summary>
        /// Public and static, so a change here affects every instance. The placeholders are host,
        /// port, city code, station name, page start and page count, in that order.
        /// </summary>
        public static string RequestFormat
            = "http://{0}:{1}/bottle_app_quavilor/script/cgi/busstop.cgi?mode=search&admincode={2}&stopname={3}&page={4}&limit={5}";

        private string GenerateRequestURL(Args args)
        {
            return string.Format(RequestFormat, 
                DomainName,
                Port,
                args.CityCode,
                args.StationName,
                args.PageStart,
                args.PageCount);
        }



        private PagedCollection<BusLineInfo.Station> Parse(Stream stream, Args args)
        {
            byte[] buffer = new byte[1024];
            // The buffer is passed by ref, so ToBuffer can replace the initial 1024-byte array.
            stream.ToBuffer(ref buffer);
            BusReader reader=new BusReader();
            reader.Initiailize(buffer, 0);

            // The header is read before the code is checked: a result code byte, a 16-bit count of
            // stations on this page, and a 32-bit total.
            ResultCode resultCode = reader.ReadResultCode();
            int resultCountPerPage = reader.ReadUInt16();
            int totalResultCount = (int)reader.ReadUInt32();
            BusLineInfo.Station[] stations;
           
            // Only Success continues; every other code returns null, and so does a page of zero
            // stations.
            switch(resultCode)
            {
                case ResultCode.Success:
                    break;
                case ResultCode.NoResult:
                case ResultCode.Timeout:
                default:
                    return null;
            }
            if (resultCountPerPage == 0)
                return null;

            stations = reader.ReadStationsWithoutLocation(resultCountPerPage);


            // Paging numbers come from the request, not the response. With 10 stations read, a
            // total of 25, PageStart 1 and PageCount 10, the result holds 10 stations and reports
            // 25 in all.
            return new PagedCollection<BusLineInfo.Station>(stations, totalResultCount, args.PageStart, args.PageCount);
        }

        public void AsyncRequest(Args args, NetProtocolCallback<Args, Result> callback)
        {
            this.AsyncCallback(
                GenerateRequestURL(args),
                args,
                new Result(),
                callback,
                Parse);
        }

      

    }
}
