namespace Elnodor.WindowsPhone.Net
{
    /// <summary>
    /// 网络协议请求完成时的回调
    /// </summary>
    /// <typeparam name="TArgs">请求参数类型</typeparam>
    /// <typeparam name="TResult">请求结果类型</typeparam>
    /// <param name="args">请求参数</param>
    /// <param name="result">请求结果</param>
    public delegate void NetProtocolCallback<TArgs, TResult>(TArgs args, TResult result);
}
