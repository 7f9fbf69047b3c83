using System;
using System.IO;
using System.Net;
using System.Threading;
using Elnodor.WindowsPhone.Compression;

namespace Elnodor.WindowsPhone.Net
{
    /// <summary>
    /// 网络通讯协议基类：向指定服务器发送异步HTTP请求，并把返回的数据流交给调用者
    /// </summary>
    public class NetProtocol
    {
        #region Fields

        /// <summary>
        /// 正在进行中的请求数
        /// </summary>
        protected static int s_requestCount;

        /// <summary>
        /// 当前（最后发出）的请求，<see cref="Abort"/>取消的就是它
        /// </summary>
        protected WebRequest m_request;

        #endregion

        #region Properties

        /// <summary>
        /// 服务器域名
        /// </summary>
        public string DomainName { get; private set; }

        /// <summary>
        /// 服务器端口
        /// </summary>
        public ushort Port { get; private set; }

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="domainName">服务器域名</param>
        /// <param name="port">服务器端口</param>
        public NetProtocol(string domainName, ushort port)
        {
            DomainName = domainName;
            Port = port;
        }

        /// <summary>
        /// 取消当前请求。请求的回调会收到状态为<see cref="WebExceptionStatus.RequestCanceled"/>的异常
        /// </summary>
        public void Abort()
        {
            // Copied to a local so that a concurrent AsyncGetRequest replacing m_request cannot
            // swap the object between the null check and Abort.
            WebRequest request = m_request;
            if (request != null)
            {
                request.Abort();
            }
        }

        /// <summary>
        /// 异步发送HTTP GET请求。返回的数据全部读出后经<see cref="CheckOutStream"/>检查、
        /// <see cref="DecorateDecompressStream"/>解压，再交给回调；失败时回调得到<see cref="WebException"/>
        /// </summary>
        /// <param name="requestUrl">URL</param>
        /// <param name="callback">读取回调：数据流、异常、状态</param>
        /// <param name="context">原样传给回调的状态</param>
        protected void AsyncGetRequest(string requestUrl, Action<Stream, Exception, object> callback, object context)
        {
            if (string.IsNullOrEmpty(requestUrl))
            {
                throw new ArgumentException("requestUrl");
            }
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            WebRequest request = WebRequest.Create(requestUrl);
            // Only the last request is kept, so earlier requests that are still running can no
            // longer be cancelled through Abort.
            m_request = request;

            // This is paired with the decrement in the callback's finally, so the count still
            // drops when CheckOutStream, decompression or the callback throws.
            Interlocked.Increment(ref s_requestCount);
            request.BeginGetResponse(ar =>
            {
                try
                {
                    Stream stream;
                    try
                    {
                        // The whole body is buffered before the response is disposed, so the
                        // stream handed to the callback does not depend on the connection.
                        MemoryStream outStream = new MemoryStream();
                        using (WebResponse response = request.EndGetResponse(ar))
                        {
                            using (Stream responseStream = response.GetResponseStream())
                            {
                                responseStream.CopyTo(outStream);
                            }
                        }
                        // Rewind so that both the check and the decompression start at the first
                        // byte.
                        outStream.Position = 0;
                        CheckOutStream(outStream);
                        stream = DecorateDecompressStream(outStream);
                    }
                    catch (WebException exception)
                    {
                        // An Abort call arrives here as a WebException with status
                        // RequestCanceled.
                        callback(null, exception, context);
                        return;
                    }
                    catch (IOException exception)
                    {
                        // Read failures are wrapped as ReceiveFailure so callers only handle
                        // WebException. Other exception types are not caught here.
                        callback(null, new WebException(exception.Message, exception, WebExceptionStatus.ReceiveFailure, null), context);
                        return;
                    }
                    // The callback is called outside the inner try, so an exception it throws is
                    // never reported back to it as a request failure.
                    callback(stream, null, context);
                }
                finally
                {
                    Interlocked.Decrement(ref s_requestCount);
                }
            }, null);
        }

        /// <summary>
        /// 检查服务器返回的数据流是否有效，无效时抛出<see cref="WebException"/>
        /// </summary>
        /// <param name="outStream">服务器返回的全部数据</param>
        protected virtual void CheckOutStream(Stream outStream)
        {
        }

        /// <summary>
        /// 解压服务器返回的数据流，默认按GZip解压
        /// </summary>
        /// <param name="origin">服务器返回的原始数据流</param>
        /// <returns>解压后的数据流</returns>
        protected virtual Stream DecorateDecompressStream(Stream origin)
        {
            // Subclasses whose server sends uncompressed data can override this and return origin
            // as it is.
            return new GZipInputStream(origin);
        }
    }
}
