/*
 * Fetches one bus line by its identifier and parses the binary reply into a BusLineInfo with its
 * polyline and stations attached. The reply starts with the same header as the name search: result
 * code, line count and total. A failed code or a zero count gives null. AsyncRequest formats the
 * URL from the static RequestFormat and passes it, with the Args, a new Result and Parse, to the
 * base AsyncCallback.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Elnodor.WindowsPhone.IO;
using Elnodor.WindowsPhone.Net;

namespace Elnodor.LBS
{
    public class BusLineByGuidProtocol : CallbackNetProtocol
    {
        public struct Args
        {
            public string Guid { get; set; }

            public object State { get; set; }
        }

        public class Result : CallbackResult<BusLineInfo>
        { 
        }

        /// <summary>
        /// This field is shared by all instances. Its placeholders are {0} domain name, {1} port
        /// and {2} line id.
        /// </summary>
        public static string RequestFormat = DEFAULT_REQUEST_FORMAT;

        private const string DEFAULT_REQUEST_FORMAT =
            @"http://{0}:{1}/bottle_app_quavilor/script/cgi/busline.cgi?mode=get&lineid={2}";

        public BusLineByGuidProtocol(string domainName, ushort port)
            : base(domainName, port)
        {
        }

        private string GenerateRequestURL(Args args)
        {
            return string.Format(RequestFormat, DomainName, Port, (args.Guid));
        }
        private BusLineInfo Parse(Stream stream, Args args)
        {
            byte[] buffer = new byte[1024];
            stream.ToBuffer(ref buffer);
            BusReader reader = new BusReader();
            reader.Initiailize(buffer);
            ResultCode resultCode = reader.ReadResultCode();
            if (resultCode != ResultCode.Success)
            {
                return null;
            }

            int lineCount = reader.ReadUInt16();
            uint totalLines = reader.ReadUInt32();
            if (lineCount == 0)
            {
                return null;
            }
            // Only the first line record is read, even when the count is larger. The StationCount
            // it carries sizes the station read, so the order line, polyline, stations must be
            // kept.
            BusLineInfo lineInfo = reader.ReadBusLineInfo();
            Point[] polyline = reader.ReadPolyline();
            BusLineInfo.Station[] stations = reader.ReadStations(lineInfo.StationCount);
            lineInfo.Polyline = polyline;
            lineInfo.Stations = stations;
            return lineInfo;
        }
       
        public void AsyncRequest(Args args, NetProtocolCallback<Args, Result> callback)
        {
            AsyncCallback(GenerateRequestURL(args), args, new Result(), callback, Parse);
        }
    }
}
