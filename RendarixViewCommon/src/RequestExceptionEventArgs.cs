using System;
using Elnodor.WindowsPhone.Net;

namespace Rendarix.View.Common
{
    /// <summary>
    /// 请求出错时的事件参数
    /// </summary>
    public class RequestExceptionEventArgs : EventArgs
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="message">错误消息</param>
        public RequestExceptionEventArgs(string message, ProtocolResultType type)
        {
            // Both values are stored as given; ResultType carries the protocol result type of the
            // failed request.
            Message = message;
            ResultType = type;
        }

        /// <summary>
        /// 请求响应出错的错误信息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 请求响应出错的类型
        /// </summary>
        public ProtocolResultType ResultType { get; set; }
    }
}
