using System;
using System.IO;
using System.Net;

namespace Elnodor.WindowsPhone.Net
{
    /// <summary>
    /// 带结果回调的网络协议：请求、解析、填充结果并回调
    /// </summary>
    public class CallbackNetProtocol : NetProtocol
    {
        /// <summary>
        /// 协议请求结果
        /// </summary>
        /// <typeparam name="T">解析出的内容类型</typeparam>
        public class CallbackResult<T>
        {
            /// <summary>
            /// 结果类型
            /// </summary>
            public ProtocolResultType ResultType { get; internal set; }

            /// <summary>
            /// 解析出的内容
            /// </summary>
            public T Content { get; set; }

            /// <summary>
            /// 失败时的异常
            /// </summary>
            public Exception Exception { get; internal set; }

            public override string ToString()
            {
                return string.Format("Result = {0}, Exception={1}", this.ResultType, this.Exception);
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="domainName">服务器域名</param>
        /// <param name="port">服务器端口</param>
        public CallbackNetProtocol(string domainName, ushort port)
            : base(domainName, port)
        {
        }

        /// <summary>
        /// 异步请求：返回的数据交给<paramref name="parser"/>解析，结果填入<paramref name="result"/>后调用<paramref name="callback"/>
        /// </summary>
        /// <param name="requestUrl">URL</param>
        /// <param name="args">请求参数，原样交给解析函数和回调</param>
        /// <param name="result">待填充的结果</param>
        /// <param name="callback">完成回调，成功与失败都会调用</param>
        /// <param name="parser">解析函数，返回null表示无结果</param>
        protected void AsyncCallback<TArgs, TResult, TContent>(string requestUrl, TArgs args, TResult result,
            NetProtocolCallback<TArgs, TResult> callback, Func<Stream, TArgs, TContent> parser)
            where TResult : CallbackResult<TContent>
        {
            AsyncGetRequest(requestUrl, (stream, exception, state) =>
            {
                if (exception == null)
                {
                    try
                    {
                        result.Content = parser(stream, args);
                        result.ResultType = result.Content == null ? ProtocolResultType.NoResult : ProtocolResultType.Success;
                    }
                    catch (Exception parseException)
                    {
                        result.Exception = parseException;
                        result.ResultType = ProtocolResultType.RecvDataFailed;
                    }
                }
                else
                {
                    result.Exception = exception;
                    result.ResultType = GetResultType(exception as WebException);
                }
                callback(args, result);
            }, args);
        }

        /// <summary>
        /// 由请求异常得到结果类型
        /// </summary>
        private static ProtocolResultType GetResultType(WebException exception)
        {
            switch (exception.Status)
            {
                case WebExceptionStatus.RequestCanceled:
                    return ProtocolResultType.Canceled;
                case WebExceptionStatus.Timeout:
                    return ProtocolResultType.Timeout;
                case WebExceptionStatus.ReceiveFailure:
                    return ProtocolResultType.RecvDataFailed;
                case WebExceptionStatus.ProtocolError:
                    HttpWebResponse response = exception.Response as HttpWebResponse;
                    if (response != null && (int)response.StatusCode < 500)
                    {
                        return ProtocolResultType.ClientError;
                    }
                    return ProtocolResultType.ServerError;
                default:
                    return ProtocolResultType.NetException;
            }
        }
    }
}
