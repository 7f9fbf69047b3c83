/*
 * Requests version information for an application from an HTTP updater endpoint and turns the JSON
 * reply into a VersionInfo. AsyncRequest builds the URL from the server name, port, app key and
 * current version. It then hands that URL, the args, a fresh Result, the caller's callback and
 * ParseVersion to the inherited AsyncCallback. The overrides make an empty reply an error and skip
 * any decompression, so ParseVersion receives the raw body. ParseVersion reads the body into the
 * instance buffer, decodes it as UTF-8 and deserializes it through one static serializer.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using Elnodor.WindowsPhone.IO;
using Elnodor.WindowsPhone.Net;

namespace Elnodor.LBS.Version
{
    public sealed class VersionProtocol : CallbackNetProtocol
    {
        /// <summary>
        /// Built once in the static constructor and shared by every instance; it is configured for
        /// VersionInfo only.
        /// </summary>
        private static readonly DataContractJsonSerializer m_jsonSerializer;

        private const string REQUEST_URL_FORMAT = "http://{0}:{1}/products/api/updater/{2}/{3}";

        /// <summary>
        /// Reused by each ParseVersion call on this instance; it is passed by ref to ToBuffer,
        /// whose return value is taken as the count of valid bytes.
        /// </summary>
        private byte[] m_buffer = new byte[1024];

        static VersionProtocol()
        {
            m_jsonSerializer = new DataContractJsonSerializer(typeof(VersionInfo));
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="domainName">服务器域名</param>
        /// <param name="port">服务器端口</param>
        public VersionProtocol(string domainName, UInt16 port)
            : base(domainName, port)
        {
        }

        public sealed class Args
        {
            /// <summary>
            /// 应用标识
            /// </summary>
            public string AppKey { get; set; }

            /// <summary>
            /// 当前的版本号
            /// </summary>
            public string SoftwareVersion { get; set; }

            public override string ToString()
            {
                // Only the version appears in this text; the app key is left out.
                return string.Format("SoftwareVersion = {0}", SoftwareVersion);
            }
        }

        public sealed class Result : CallbackResult<VersionInfo>
        {
        }

        private string GenerateRequestURL(Args args)
        {
            return string.Format(VersionProtocol.REQUEST_URL_FORMAT, DomainName, Port,
                args.AppKey, args.SoftwareVersion);
        }

        /// <summary>
        /// 解析版本信息
        /// </summary>
        /// <param name="stream">获取到的数据流</param>
        /// <returns>版本信息</returns>
        private VersionInfo ParseVersion(Stream stream, Args args)
        {
            int size = stream.ToBuffer(ref m_buffer);

            string text = Encoding.UTF8.GetString(m_buffer, 0, size);
            
            return JsonParse(text);
        }

        private static VersionInfo JsonParse(string text)
        {
            MemoryStream stream = new MemoryStream();
            
            StreamWriter writer = new StreamWriter(stream);
            
            writer.Write(text);
            writer.Flush();

            stream.Seek(0, SeekOrigin.Begin);
        
            // The writer is flushed and the stream rewound first so the serializer reads the whole
            // text from the start; the result is null if the deserialized object is not a
            // VersionInfo.
            return m_jsonSerializer.ReadObject(stream) as VersionInfo;
        }

        /// <summary>
        /// 重载函数，检查输出流是否有效
        /// </summary>
        /// <param name="outStream">需检查的输出流</param>
        /// <exception cref="WebException">若输出流无效则产生该异常</exception>
        /// <seealso cref="NetProtocol.CheckOutStream(Stream)"/>
        protected override void CheckOutStream(Stream outStream)
        {
            // A zero-length reply is rejected as a receive failure before any parsing happens.
            if (outStream.Length == 0)
            {
                throw new WebException("服务器获取的数据长度过短，不是有效服务器", WebExceptionStatus.ReceiveFailure);
            }
        }

        /// <summary>
        /// 重载 DecorateDecompressStream 函数，直接返回原始数据流
        /// </summary>
        /// <param name="origin">给定原始返回流</param>
        /// <returns>原始数据流</returns>
        /// <seealso cref="NetProtocol.DecorateDecompressStream(Stream)"/>
        protected override Stream DecorateDecompressStream(Stream origin)
        {
            return origin;
        }

        public void AsyncRequest(Args args, NetProtocolCallback<Args, Result> callback)
        {
            base.AsyncCallback(GenerateRequestURL(args), args,
                new Result(), callback, ParseVersion);
        }
    }
}
