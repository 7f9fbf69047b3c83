/*
 * Reports a device boot event to a log server by POSTing a hand-built JSON object, then reduces
 * the reply to a success flag. AsyncRequest builds the body with GenerateJson and the address with
 * GenerateRequestURL, then hands both to AsyncGetRequestHead. AsyncGetRequestHead writes the UTF-8
 * body into the request stream, waits for the response and passes its stream to a callback. That
 * callback decodes up to 1024 bytes as GBK and reports true only if the text contains "success"; a
 * WebException at either stage reports false. s_requestCount is raised when a request starts and
 * lowered after the callback runs.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Text;
using System.Threading;
using Microsoft.Phone.Info;
using Microsoft.Phone.Net.NetworkInformation;
using Elnodor.WindowsPhone.IO;
using Elnodor.WindowsPhone.Net;
using Elnodor.WindowsPhone.Text;

namespace Elnodor.LBS.View
{
    public class LoginInProtocol : CallbackNetProtocol
    {
        /// <summary>
        /// Fields that hold -1 or a null/empty string are left out of the JSON. Type is readonly,
        /// so it is always sent as "boot".
        /// </summary>
        public class Args
        {
            public readonly string Type = "boot";

            public string Key;
            public string UUID;
            public string MAC
            {
                get;
                set;
            }
            public string Resolution
            {
                get;
                private set;
            }
            public string OsVersion
            {
                get;
                private set;
            }
            public string DeviceModel
            {
                get;
                private set;
            }
            public string Carrier
            {
                get;
                private set;
            }

            /// <summary>
            /// -1 means "not known", so the cellid, lon and lat keys are omitted.
            /// </summary>
            public int CellID = -1;
            public int Longitude = -1;
            public int Latitude = -1;
            /// <summary>
            /// Defaults to 0 rather than -1, so soft_version_code is written as 0 unless the caller
            /// sets the value or sets -1.
            /// </summary>
            public int AppVersion;
            public string SoftVersion;
            public string Country;
            public string ConnectType;
            public string ConnectSubType;

            public Args()
            {
                // Resolution is fixed and not read from the device; the other three values are
                // read from the platform when the Args object is created.
                Resolution = "800*480";
                OsVersion = Environment.OSVersion.ToString();
                DeviceModel = DeviceStatus.DeviceName;
                Carrier = DeviceNetworkInformation.CellularMobileOperator;
            }
        }

        public LoginInProtocol(string domainName, ushort port) : base(domainName, port)
        {
        }

        /// <summary>
        /// Public and static, so replacing it changes the URL for every instance; {0} takes
        /// DomainName and {1} takes Port.
        /// </summary>
        public static string RequestFormat = DEFAULT_REQUEST_FORMAT;
        private const string DEFAULT_REQUEST_FORMAT = "http://{0}:{1}/log/mobile/client";
        private static byte[] s_buffer = new byte[1024];

        private string GenerateRequestURL()
        {
            return string.Format(RequestFormat, base.DomainName, base.Port);
        }

        /// <summary>
        /// Appends "key":value, followed by a comma, for each field that is present, in a fixed
        /// order, then drops the final comma. Numbers are written bare and strings are written
        /// inside quotes exactly as given. With the defaults plus Key "k", the output begins
        /// {"type":"boot","key":"k","soft_version_code":0,"resolution":"800*480" and ends with a
        /// closing brace.
        /// </summary>
        private string GenerateJson(Args args)
        {
            var json = new StringBuilder();

            json.Append('{');

            if (!string.IsNullOrEmpty(args.Type))
            {
                json.Append("\"type\":").AppendFormat("\"{0}\"", args.Type).Append(',');
            }
            if (!string.IsNullOrEmpty(args.Key))
            {
                json.Append("\"key\":").AppendFormat("\"{0}\"", args.Key).Append(',');
            }
            if (!string.IsNullOrEmpty(args.UUID))
            {
                json.Append("\"uuid\":").AppendFormat("\"{0}\"", args.UUID).Append(',');
            }
            if (!string.IsNullOrEmpty(args.MAC))
            {
                // The MAC property is sent under the key "bssid".
                json.Append("\"bssid\":").AppendFormat("\"{0}\"", args.MAC).Append(',');
            }
            if (args.CellID != -1)
            {
                json.Append("\"cellid\":").Append(args.CellID).Append(',');
            }
            if (args.Longitude != -1)
            {
                json.Append("\"lon\":").Append(args.Longitude).Append(',');
            }
            if (args.Latitude != -1)
            {
                json.Append("\"lat\":").Append(args.Latitude).Append(',');
            }
            if (args.AppVersion != -1)
            {
                json.Append("\"soft_version_code\":").Append(args.AppVersion).Append(',');
            }
            if (!string.IsNullOrEmpty(args.SoftVersion))
            {
                json.Append("\"soft_version\":").AppendFormat("\"{0}\"", args.SoftVersion).Append(',');
            }
            if (!string.IsNullOrEmpty(args.Country))
            {
                json.Append("\"sys_country\":").AppendFormat("\"{0}\"", args.Country).Append(',');
            }
            if (!string.IsNullOrEmpty(args.Resolution))
            {
                json.Append("\"resolution\":").AppendFormat("\"{0}\"", args.Resolution).Append(',');
            }
            if (!string.IsNullOrEmpty(args.ConnectType))
            {
                json.Append("\"connect_type\":").AppendFormat("\"{0}\"", args.ConnectType).Append(',');
            }
            if (!string.IsNullOrEmpty(args.ConnectSubType))
            {
                json.Append("\"connect_subtype\":").AppendFormat("\"{0}\"", args.ConnectSubType).Append(',');
            }
            if (!string.IsNullOrEmpty(args.OsVersion))
            {
                json.Append("\"os_version\":").AppendFormat("\"{0}\"", args.OsVersion).Append(',');
            }
            if (!string.IsNullOrEmpty(args.DeviceModel))
            {
                json.Append("\"device_model\":").AppendFormat("\"{0}\"", args.DeviceModel).Append(',');
            }
            if (!string.IsNullOrEmpty(args.Carrier))
            {
                json.Append("\"carrier\":").AppendFormat("\"{0}\"", args.Carrier).Append(',');
            }

            // Every appended field ends with a comma. Since type is always present, the last
            // character here is a comma and is removed before the closing brace.
            if (json[json.Length - 1] == ',')
            {
                json.Remove(json.Length - 1, 1);
            }
            json.Append('}');

            return json.ToString();
        }

        /// <summary>
        /// The callback runs on whatever thread completes the web request, not necessarily the
        /// caller's thread.
        /// </summary>
        public void AsyncRequest(Args args, Action<bool> callback)
        {
            AsyncGetRequestHead(GenerateJson(args), GenerateRequestURL(), (stream, exception, state) =>
            {
                if (exception == null)
                {
                    // The reply is read into a fresh 1024-byte array, and the decode below covers
                    // the whole array length, not just the bytes received.
                    var buffer = new byte[1024];
                    stream.ToBuffer(ref buffer);

                    var json = GBKEncoding.GBK.GetString(buffer, 0, buffer.Length);
                    // This is a plain substring test: any reply containing "success" anywhere
                    // counts as success.
                    if (json.Contains("success"))
                    {
                        callback(true);
                    }
                    else
                    {
                        callback(false);
                    }
                }
                else
                {
                    callback(false);
                }
            }, null);
        }

        /// <summary>
        /// The argument checks throw synchronously, before any network work starts. After that,
        /// every outcome is reported through the callback with either a stream or a WebException,
        /// never both.
        /// </summary>
        protected void AsyncGetRequestHead(string json, string requestUrl, Action<Stream, Exception, object> callback, object context)
        {
            if (string.IsNullOrEmpty(requestUrl))
            {
                throw new ArgumentException("requestUrl");
            }
            if (callback == null)
            {
                throw new ArgumentNullException("asyncProcessStreamFunc");
            }

            // m_request is overwritten on each call. The lambdas below take the request from
            // AsyncState instead, so each keeps the object that started it.
            m_request = HttpWebRequest.Create(requestUrl);
            m_request.Method = "POST";
            
            var byteArray = Encoding.UTF8.GetBytes(json);

            // Incremented before the first asynchronous step, so the count covers the whole
            // write-and-respond sequence.
            Interlocked.Increment(ref s_requestCount);
            m_request.BeginGetRequestStream(ar =>
            {
                var request = ar.AsyncState as HttpWebRequest;
                try
                {
                    using (var requestStream = request.EndGetRequestStream(ar))
                    {
                        requestStream.Write(byteArray, 0, byteArray.Length);
                    }
                }
                catch (WebException exception)
                {
                    // The finally block lowers the count even if the callback throws. The return
                    // skips BeginGetResponse after a failed write.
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

                request.BeginGetResponse(arCopy =>
                {
                    try
                    {
                        // This reads the outer ar's state, which is the same request object that
                        // was passed as state to BeginGetResponse.
                        var req = ar.AsyncState as HttpWebRequest;
                        // Both usings dispose the response and its stream once the callback
                        // returns, so the callback must finish reading before it returns.
                        using (var response = req.EndGetResponse(arCopy))
                        {
                            using (var responseStream = response.GetResponseStream())
                            {
                                callback(responseStream, null, context);
                            }
                        }
                    }
                    catch (WebException exception)
                    {
                        callback(null, exception, context);
                    }
                    finally
                    {
                        Interlocked.Decrement(ref s_requestCount);
                    }
                }, request);
            }, m_request);
        }
    }
}
