/*
 * Fetches feedback items for an app key and uuid from the server's /feedbacks/client endpoint and
 * parses the JSON reply into a FeedBackItem array. AsyncRequest builds the query URL. It then
 * hands that URL, the Args, an empty Result and ParseMessage to the base class's AsyncCallback,
 * which passes the response stream to ParseMessage. The body is read into a per-instance buffer,
 * decoded as UTF-8 and deserialized by one static serializer. DecorateDecompressStream passes the
 * stream through unchanged.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Json;
using Elnodor.WindowsPhone.IO;
using Elnodor.WindowsPhone.Net;
using Elnodor.LBS.FeedBack;

namespace Elnodor.LBS
{
    /// <summary>
    /// 反馈接口
    /// </summary>
    public class FeedbackGetProtocol : CallbackNetProtocol
    {
        const string REQUEST_URL_FORMAT = "http://{0}:{1}/feedbacks/client?{2}";
        const string SUB_CONDITION_SEGMENT_FORMAT = "{0}={1}&";

        public class Args
        {
            public string appkey;
            public string uuid;
            public double start_time;
        }

        public class Result : CallbackResult<FeedBackItem[]>
        {
        }

        /// <summary>
        /// Passed by ref to ToBuffer, which returns how many bytes are valid; being per-instance,
        /// it is shared by every request made on the same instance.
        /// </summary>
        private byte[] m_buffer = new byte[1024];

		private static readonly DataContractJsonSerializer m_jsonSerializer = new DataContractJsonSerializer(typeof(FeedBackItem[]));

        public FeedbackGetProtocol(string domainName, ushort port)
            : base(domainName, port)
        {
        }

        private string GenerateRequestURL(string appkey, string uuid, double start_time)
        {
            StringBuilder sb = new StringBuilder();
            // Each pair is written with a trailing '&', and values are inserted as given, without
            // URL encoding.
            sb.Append(string.Format(SUB_CONDITION_SEGMENT_FORMAT, "key", appkey));
            sb.Append(string.Format(SUB_CONDITION_SEGMENT_FORMAT, "uuid", uuid));
            sb.Append(string.Format(SUB_CONDITION_SEGMENT_FORMAT, "start_time", start_time.ToString()));
            // The current tick count makes each URL distinct, so a cached response is not reused.
            sb.Append(string.Format(SUB_CONDITION_SEGMENT_FORMAT, "cachebuster", DateTime.Now.Ticks.ToString()));

            // Drops the final '&'; e.g. "key=a&uuid=b&start_time=0&cachebuster=123&" becomes
            // "key=a&uuid=b&start_time=0&cachebuster=123".
            sb.Remove(sb.Length - 1, 1);

            return string.Format(REQUEST_URL_FORMAT, DomainName, Port, sb);
        }

        private static FeedBackItem[] JsonParse(string text)
        {
            // The text is written back into a memory stream because the serializer reads from a
            // stream; Position is reset to 0 so reading starts at the beginning.
            MemoryStream m_feedbackStream = new MemoryStream();
            StreamWriter writer = new StreamWriter(m_feedbackStream);
            writer.Write(text);
            writer.Flush();
            m_feedbackStream.Position = 0;

            return m_jsonSerializer.ReadObject(m_feedbackStream) as FeedBackItem[];
        }

        private FeedBackItem[] ParseMessage(Stream stream, Args condition)
        {
            int realLength = stream.ToBuffer(ref m_buffer);
            string text = Encoding.UTF8.GetString(m_buffer, 0, realLength);
            // An empty body yields null rather than an empty array.
            if(text.Length > 0)
            {
                return JsonParse(text);
            }
            return null;
        }

        protected override Stream DecorateDecompressStream(Stream origin)
        {
            // Returning the stream unchanged means the body is read as it arrives, with no
            // decompression step.
            return origin;
        }

        public void AsyncRequest(Args condition, NetProtocolCallback<Args, Result> callBack)
        {
            AsyncCallback(GenerateRequestURL(condition.appkey, condition.uuid, condition.start_time), condition,
                new Result(), callBack, ParseMessage);
        }
    }
}
