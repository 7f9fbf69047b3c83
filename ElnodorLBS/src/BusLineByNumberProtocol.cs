/*
 * Queries a server for bus lines by city code and line name, one page at a time, and turns the
 * binary reply into a paged collection. AsyncRequest builds the URL from the static RequestFormat
 * and the host and port given to the constructor. It then hands that URL to the base class
 * together with a fresh Result and Parse, which decodes the reply stream. Parse reads a result
 * code first, and only on success reads the record count, the total count and then the records.
 */
using System;
using System.IO;
using Elnodor.WindowsPhone.Net;
using Elnodor.WindowsPhone.IO;
using Microsoft.Xna.Framework;

namespace Elnodor.LBS
{
    public class BusLineByNumberProtocol : CallbackNetProtocol
    {
        #region 接口定义

        private const string DEFAULT_REQUEST_FORMAT = "http://{0}:{1}/bottle_app_quavilor/script/cgi/busline.cgi?mode=get&admincode={2}&linename={3}&page={4}&limit={5}";

        /// <summary>
        /// Public and writable, so the format used for later requests can be replaced at run time;
        /// a replacement must keep six placeholders in the order host, port, city code, line name,
        /// page start, page size.
        /// </summary>
        public static string RequestFormat = "http://{0}:{1}/bottle_app_quavilor/script/cgi/busline.cgi?mode=get&admincode={2}&linename={3}&page={4}&limit={5}";

        public struct Args
        {
            /// <summary>
            /// 城市编码
            /// </summary>
            public string CityCode { get; set; }

            /// <summary>
            /// 公交线路名称
            /// </summary>
            public string LineName { get; set; }

            /// <summary>
            /// 返回结果起始序列
            /// </summary>
            public int PageStart { get; set; }

            /// <summary>
            /// 返回结果每页包含的记录数
            /// </summary>
            public int PageCount { get; set; }

            /// <summary>
            /// 状态值，回传用
            /// </summary>
            public object State { get; set; }
        }

        public class Result : CallbackResult<PagedCollection<BusLineInfo>>
        {

        }

        #endregion

        public BusLineByNumberProtocol(string domainName, ushort port) :base(domainName, port)
        { 
            
        }

        private string GenerateRequestURL(Args args)
        {
            // For example, PageStart 0 and PageCount 20 end the URL with page=0&limit=20.
            return string.Format(RequestFormat, DomainName, Port, args.CityCode, args.LineName, args.PageStart ,args.PageCount);
        }

        /// <summary>
        /// 协议文档 公交路线查询
        /// </summary>
        private PagedCollection<BusLineInfo> Parse(Stream stream, Args args)
        {
            // Each reply gets its own buffer. It is passed by ref, so the call may swap in a larger
            // array.
            byte[] buffer = new byte[1024];
            stream.ToBuffer(ref buffer);

            BusReader reader= new BusReader();
            reader.Initiailize(buffer, 0);

            ResultCode resultCode = reader.ReadResultCode();
            
            PagedCollection<BusLineInfo> resultPage;
            switch (resultCode)
            {
                //如果通信正常，收到的数据正确并解析成功
                case ResultCode.Success:
                    // 协议调整，增加pageCount返回非0则可能还有数据继续加载
                    int pageCount = reader.ReadUInt16();
                    // The total is read before any record because the reader consumes the reply
                    // fields in sequence.
                    int totalCount = (int)reader.ReadUInt32();
                    // A successful reply with no records yields null, the same as a failed one, so
                    // the return value alone does not tell the two apart.
                    if( pageCount == 0)
                    {
                        return null;
                    }
                    BusLineInfo[] pagedInfos = reader.ReadBusLineInfoes(pageCount);
                    // Page start and size come from the request rather than the reply, while
                    // totalCount is the figure the server reports.
                    resultPage = new PagedCollection<BusLineInfo>(
                        pagedInfos, totalCount, args.PageStart, args.PageCount);
                    break;
                case ResultCode.NoResult:
                case ResultCode.Timeout:
                // Every code other than Success, NoResult and Timeout included, gives null.
                default:
                    return null;
            }

            return resultPage;
        }

        public void AsyncRequest(Args args, NetProtocolCallback<Args, Result> callback)
        {
            AsyncCallback(GenerateRequestURL(args), args, new Result(), callback, Parse);
        }
    }
}
