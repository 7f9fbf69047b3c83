/*
 * Builds a search request for bus lines whose names match a query in one city, and parses the
 * binary reply into one page of results. AsyncRequest formats the URL from the static
 * RequestFormat and the Args. It then passes the URL, a new Result and the Parse method to the
 * base class's AsyncCallback. Parse yields null when the reply's result code is not success or the
 * reply holds no lines.
 */
using System;
using System.IO;
using Elnodor.WindowsPhone.IO;
using Elnodor.WindowsPhone.Net;

namespace Elnodor.LBS
{
    public class BusLineByFuzzyNameProtocol : CallbackNetProtocol
    {
        public struct Args
        {
            public string CityCode { get; set; }

            public string LineName { get; set; }

            public int PageStart { get; set; }

            public int PageCount { get; set; }

            public object State { get; set; }
        }

        public class Result : CallbackResult<PagedCollection<BusLineInfo>>
        {
        }

        /// <summary>
        /// This field is static and writable, so a change applies to every instance. A replacement
        /// must keep the placeholder order: {0} domain name, {1} port, {2} city code, {3} line
        /// name, {4} page start, {5} page count.
        /// </summary>
        public static string RequestFormat = DEFAULT_REQUEST_FORMAT;

        private const string DEFAULT_REQUEST_FORMAT =
            @"http://{0}:{1}/bottle_app_quavilor/script/cgi/busline.cgi?mode=search&admincode={2}&linename={3}&page={4}&limit={5}";

        public BusLineByFuzzyNameProtocol(string domainName, ushort port)
            : base(domainName, port)
        {
        }

        private string GenerateRequestURL(Args args)
        {
            return string.Format(RequestFormat, DomainName, Port, 
                args.CityCode, args.LineName, args.PageStart, args.PageCount);
        }
        private PagedCollection<BusLineInfo> Parse(Stream stream, Args args)
        {
            byte[] buffer = new byte[1024];
            stream.ToBuffer(ref buffer);

            BusReader reader = new BusReader();
            reader.Initiailize(buffer);

            // The reply is read in this order: result code, a 16-bit count of lines on this page,
            // a 32-bit total of matching lines, then the line records.
            ResultCode resultCode = reader.ReadResultCode();
            if (resultCode != ResultCode.Success)
            {
                return null;
            }
            int lineCount = reader.ReadUInt16();
            int totalLines = (int)reader.ReadUInt32();

            if (lineCount == 0)
            {
                return null;
            }

            BusLineInfo[] lines = reader.ReadBusLineInfoes(lineCount);

            // Page start and page count come from the request Args, not from the reply; only the
            // total comes from the server.
            return new PagedCollection<BusLineInfo>(lines, totalLines, args.PageStart, args.PageCount);
        }

        public void AsyncRequest(Args args, NetProtocolCallback<Args, Result> callback)
        {
            AsyncCallback(GenerateRequestURL(args), args, new Result(), callback, Parse);
        }
    }
}
