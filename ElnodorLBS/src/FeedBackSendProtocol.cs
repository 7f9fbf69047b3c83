/*
 * Posts a feedback message to a server over HTTP and reports the outcome through a callback.
 * AsyncRequest hands the caller's Args to AsyncSendCallback. AsyncSendCallback uses
 * AsyncPostRequest to send a URL-encoded form body and read the reply, then maps the reply to a
 * ProtocolResultType stored in a Result<bool>. The request object is kept in m_request, and the
 * shared s_requestCount counter tracks requests in flight.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.IO;
using Elnodor.WindowsPhone.Net;
using Elnodor.WindowsPhone.Text;

namespace Elnodor.LBS
{
	public class FeedbackSendProtocol : CallbackNetProtocol
	{
		public FeedbackSendProtocol(string domainName, ushort port)
			: base(domainName, port)
		{ }

		private const string REQUEST_URL_FORMAT = "http://{0}:{1}/feedbacks/client";
		

		private string GenerateRequestURL()
		{
			return string.Format(REQUEST_URL_FORMAT, this.DomainName, this.Port);
		}

		/// <summary>
		/// Escapes the value so that characters such as &amp; or = inside a field cannot split the
		/// form into extra pairs. A null value becomes an empty field instead of throwing.
		/// </summary>
		private static string EncodeFormValue(string value)
		{
			return Uri.EscapeDataString(value ?? string.Empty);
		}

		/// <summary>
		/// 异步发送HTTP Post请求
		/// </summary>
		/// <param name="requestUrl">URL</param>
		/// <param name="callback">读取回调</param>
		private void AsyncPostRequest(Args args,string requestUrl,Action<Stream, Exception, object> callback,object context)
		{
			if (string.IsNullOrEmpty(requestUrl))
			{
				throw new ArgumentException("requestUrl");
			}
			if (callback == null)
			{
				throw new ArgumentNullException("asyncProcessStreamFunc");
			}

			//创建请求
			m_request = WebRequest.Create(requestUrl);
			m_request.Method = "POST";
			m_request.ContentType = "application/x-www-form-urlencoded";
			// Version is an int, so it is formatted directly; the other three fields are escaped.
			// For example, a Message of "a&b" is sent as context=a%26b.
			byte[] postByte = Encoding.UTF8.GetBytes(
				string.Format("key={0}&uuid={1}&context={2}&version={3}",
					EncodeFormValue(args.Appkey), EncodeFormValue(args.UUid), EncodeFormValue(args.Message), args.Version));

			//异步发送请求
			Interlocked.Increment(ref s_requestCount);
			m_request.BeginGetRequestStream(requestar =>
			{
				//请求发送结束，EndGetRequestStream。
				var rWebRequest = requestar.AsyncState as HttpWebRequest;
				Stream stream;
				try
				{
					stream = rWebRequest.EndGetRequestStream(requestar);
				}
				catch (WebException exception)
				{
					// On a request-stream failure the callback gets the exception, and no response
					// is requested.
					try
					{
						callback(null, exception, context);
					}
					finally
					{
						Interlocked.Decrement(ref s_requestCount);
					}
					return;
				}
				// The body stream is disposed right after writing, before the response is
				// requested.
				try
				{
					stream.Write(postByte, 0, postByte.Length);
				}
				finally
				{
					if (stream != null)
					{
						stream.Dispose();
					}
				}

				//开始响应
				rWebRequest.BeginGetResponse(responsear =>
				{
					try
					{
						//响应接收结束，EndGetResponse
						//try语句块里m_request.EndGetResponse会严格的只调用一次
						var rWebRequest2 = requestar.AsyncState as HttpWebRequest;
						// The response and its stream are both disposed as soon as the callback
						// returns, so the callback must finish reading inside that call.
						using (var response = rWebRequest2.EndGetResponse(responsear))
						{
							using (var responseStream = response.GetResponseStream())
							{
								//根据回应的数据再调用处理委托，处理响应数据。
								callback(responseStream, null, context);
							}
						}
					}
					catch (WebException exception)
					{
						// A WebException raised while getting the response, including an HTTP
						// error status, reaches the callback with a null stream.
						callback(null, exception, context);
					}
					finally
					{
						Interlocked.Decrement(ref s_requestCount);
					}

				}, rWebRequest);
			}, m_request);
		}

		private void AsyncSendCallback(
			string url,
			Args args,
			Result<bool> result,
			NetProtocolCallback<Args, Result<bool>> callback
		)
		{
			//把传入的数据，包装到callback中
			AsyncPostRequest(args, this.GenerateRequestURL(), (stream,exception,state) =>
			{
				bool value = false;
				ProtocolResultType resultType;
				if (exception == null)
				{
					var buffer = new byte[1024];
					//读取流内容
					stream.ToBuffer(ref buffer);
					// The reply is decoded as GBK. Any occurrence of "true" counts as success, and
					// any other reply text counts as a server error.
					var resultString = GBKEncoding.GBK.GetString(buffer, 0, buffer.Length);
					//判断结果是成功还是失败
					if (resultString.Contains("true"))
					{
						resultType = ProtocolResultType.Success;
					}
					else
					{
						resultType = ProtocolResultType.ServerError;
					}
				}
				else
				{
					// The cast holds because AsyncPostRequest only reports WebException instances.
					// A cancelled request maps to Canceled, and other failures map to
					// NetException.
					WebExceptionStatus status = (exception as WebException).Status;
					if (status == WebExceptionStatus.RequestCanceled)
					{
						resultType = ProtocolResultType.Canceled;
					}
					else
					{
						resultType = ProtocolResultType.NetException;
					}
				}
				// The Result created in AsyncRequest is filled here and handed back together with
				// the original args.
				result.SetValues(value, resultType, exception);
				callback(args, result);
			}, null);
		}



		public class Args
		{
			public string Appkey;
			public string UUid;
			public string Message;
			public int Version;
		}

		/// <summary>
		/// Each call creates a fresh Result&lt;bool&gt;, so separate requests never share an
		/// outcome object.
		/// </summary>
		public void AsyncRequest(Args condition, NetProtocolCallback<Args, Result<bool>> callBack)
		{
			AsyncSendCallback(
				this.GenerateRequestURL(),
				condition,
				new Result<bool>(),
				callBack);
		}


		public class Result<TContent>
		{
			/// <summary>
			/// 错误信息
			/// </summary>
			public Exception Exception { get; protected set; }

			/// <summary>
			/// 结果类型
			/// </summary>
			public ProtocolResultType ResultType { get; protected set; }

			

			/// <summary>
			/// 返回类型的引用
			/// </summary>
			public TContent Content { get; set; }

			/// <summary>
			/// Internal, so only this assembly sets the result type and exception. Content stays
			/// publicly settable.
			/// </summary>
			internal void SetValues(
				TContent content,
				ProtocolResultType resultType,
				Exception exception)
			{
				Content = content;
				ResultType = resultType;
				Exception = exception;
			}

			public override string ToString()
			{
				return string.Format("Result = {0}, Exception={1}", this.ResultType, this.Exception);
			}
		}
	}
}
