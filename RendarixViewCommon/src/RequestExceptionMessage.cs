namespace Rendarix.View.Common
{
    /// <summary>
    /// 请求异常提示
    /// 告诉用户什么原因
    /// </summary>
    public static class RequestExceptionMessage
    {
        /// <summary>
        /// 请求超时
        /// </summary>
        public static string Timeout
        {
            // Each text matches one failed ProtocolResultType that NameSearchViewModel passes in
            // RequestExceptionEventArgs. Both Timeout and Exception point the user to the network.
            get { return "请求数据超时,请检查您的网络连接"; }
        }

        /// <summary>
        /// 没有找到结果
        /// </summary>
        public static string NoResult
        {
            get { return "没有搜索到符合要求的信息"; }
        }

        /// <summary>
        /// 请求出现异常
        /// </summary>
        public static string Exception
        {
            get { return "请求数据异常,请检查您的网络连接"; }
        }

        /// <summary>
        /// 取消请求
        /// </summary>
        public static string Canceled
        {
            get { return "取消数据请求"; }
        }
    }
}
