using System;
using System.IO;

using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Net;

namespace Elnodor.LBS.View
{
    /// <summary>
    /// 地图网络通讯协议类
    /// </summary>
    public class ViewProtocol : NetProtocol
    {
        /// <summary>
        /// 请求地址格式
        /// </summary>
        public static String RequestFormat = "http://{0}:{1}/bottle_app_quavilor/map/GetTeleMapDataUnite.cgi?blk={2}";

        /// <summary>
        /// 默认请求地址格式
        /// </summary>
        private const String DEFAULT_REQUEST_FORMAT = "http://{0}:{1}/bottle_app_quavilor/map/GetTeleMapDataUnite.cgi?blk={2}";

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="domainName">域名</param>
        /// <param name="port">端口</param>
        public ViewProtocol(String domainName, UInt16 port)
            : base(domainName, port)
        {

        }

        /// <summary>
        /// 生成请求地址
        /// </summary>
        /// <param name="blockIds">数据加载块编号</param>
        /// <returns>请求地址</returns>
        private String GenerateRequestURL(BlockId[] blockIds)
        {
            // 0x30 is the view data type, the one each block header of the reply carries.
            String idsString = blockIds.ToViewRequestString(0x30);

            // {0} is the host, {1} the port and {2} the block id string, inserted without any URL
            // encoding here.
            return String.Format(RequestFormat, DomainName, Port, idsString);
        }

        /// <summary>
        /// 取得地图数据
        /// </summary>
        /// <param name="blockIds">加载块编号</param>
        /// <param name="callback">回调</param>
        public void AsyncRequest(BlockId[] blockIds, Action<Stream, Exception, Object> callback)
        {
            // The block ids are passed as the state object so the callback knows which blocks the
            // stream belongs to.
            AsyncGetRequest(GenerateRequestURL(blockIds), callback, blockIds);
        }
    }
}
