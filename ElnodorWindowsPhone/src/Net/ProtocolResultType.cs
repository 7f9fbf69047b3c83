namespace Elnodor.WindowsPhone.Net
{
    /// <summary>
    /// 网络协议请求的结果类型
    /// </summary>
    public enum ProtocolResultType
    {
        /// <summary>
        /// 请求成功，解析出了内容
        /// </summary>
        Success,

        /// <summary>
        /// 请求成功，但服务器没有返回结果（解析结果为空）
        /// </summary>
        NoResult,

        /// <summary>
        /// 请求被取消（Abort）
        /// </summary>
        Canceled,

        /// <summary>
        /// 请求超时
        /// </summary>
        Timeout,

        /// <summary>
        /// 网络连接失败
        /// </summary>
        NetException,

        /// <summary>
        /// 服务器返回错误（HTTP 5xx）
        /// </summary>
        ServerError,

        /// <summary>
        /// 请求被服务器拒绝（HTTP 4xx）
        /// </summary>
        ClientError,

        /// <summary>
        /// 返回数据无效，无法读取或解析
        /// </summary>
        RecvDataFailed,
    }
}
