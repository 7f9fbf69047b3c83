/*
 * Requests a page of bus lines that stop at a named station in a given city, then parses the
 * binary reply. AsyncRequest fills the URL template from the Args. It hands the URL, the args, a
 * fresh Result and Parse to the base class, which later passes the response stream and the same
 * args to Parse. Parse returns a PagedCollection, or null when nothing usable came back.
 */
using System;
using Elnodor.WindowsPhone.Net;
using Elnodor.WindowsPhone.IO;
using System.IO;

namespace Elnodor.LBS
{
    public class BusLineByStationProtocol : CallbackNetProtocol
    {
        /// <summary>
        /// Public and static, so a change applies to every instance. Placeholders 0 to 5 are host,
        /// port, city code, station name, page start and page count, in the order
        /// GenerateRequestURL passes them.
        /// </summary>
        public static string RequestFormat = "http://{0}:{1}/bottle_app_quavilor/script/cgi/busline.cgi?mode=search&admincode={2}&stopname={3}&page={4}&limit={5}";
        private const string DEFAULT_REQUEST_FORMAT = "http://{0}:{1}/bottle_app_quavilor/script/cgi/busline.cgi?mode=search&admincode={2}&stopname={3}&page={4}&limit={5}";
        public struct Args
        {
            public string CityCode { get; set; }
            public string StationName { get; set; }
            public int PageStart { get; set; }
            public int PageCount { get; set; }
            public object State { get; set; }
        }

        public class Result : CallbackResult<PagedCollection<BusLineInfo>>
        {

        }

        public BusLineByStationProtocol(string domainName, ushort port)
            : base(domainName, port)
        {

        }

        private string GenerateRequestURL(Args args)
        {
            return string.Format(RequestFormat, DomainName, Port, args.CityCode, args.StationName, args.PageStart, args.PageCount);
        }

        private PagedCollection<BusLineInfo> Parse(System.IO.Stream stream, Args args)
        {
            byte[] buffer = new byte[1024];
            IOExtension.ToBuffer(stream, ref buffer);
            BusReader reader = new BusReader();
            reader.Initiailize(buffer, 0);

            // The header is read in this order before the code is checked: result code, a 16-bit
            // count of records in this reply, then a 32-bit total across all pages.
            ResultCode code = reader.ReadResultCode();
            int resultCount = (int)reader.ReadUInt16();
            int totalCount = (int)reader.ReadUInt32();

            switch(code)
            {
                case ResultCode.Success:
                {
                    // A success with zero records yields null, the same as NoResult, Timeout or
                    // any other code.
                    if(resultCount == 0)
                        return null;
                    var busLines = reader.ReadBusLineInfoes(resultCount);
                    return new PagedCollection<BusLineInfo>(busLines, totalCount, args.PageStart, args.PageCount);
                }
                case ResultCode.NoResult:
                case ResultCode.Timeout:
                    break;
            }
            return null;
        }

        public void AsyncRequest(Args args, NetProtocolCallback<Args, Result> callback)
        {
            base.AsyncCallback(GenerateRequestURL(args), args, new Result(), callback, Parse);
        }
    }
}
