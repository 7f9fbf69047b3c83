// Stand-in for the app's map, search, route, bus, city, version, feedback and login server, for this
// project's tests and start: a small HTTP/1.1 server on 127.0.0.1 that answers by path whatever host
// a request names (origin form, or the absolute form an HTTP proxy receives).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace LbsServer
{
    /// <summary>
    /// One request as the handlers see it: method, path, decoded query (or form) values and body.
    /// </summary>
    public sealed class Request
    {
        public string Method;
        public string Path;
        public Dictionary<string, string> Query = new Dictionary<string, string>();
        public byte[] Body;

        /// <summary>
        /// The value named, or null.
        /// </summary>
        public string this[string name]
        {
            get
            {
                string value;
                return Query.TryGetValue(name, out value) ? value : null;
            }
        }

        /// <summary>
        /// The value named as an int, or fallback.
        /// </summary>
        public int Int(string name, int fallback)
        {
            int value;
            return int.TryParse(this[name], out value) ? value : fallback;
        }

        /// <summary>
        /// Adds the pairs of "a=1&amp;b=2", percent-decoded as UTF-8.
        /// </summary>
        public void AddPairs(string text)
        {
            foreach (string pair in text.Split('&'))
            {
                int equal = pair.IndexOf('=');
                if (equal > 0)
                {
                    Query[pair.Substring(0, equal)] = Uri.UnescapeDataString(pair.Substring(equal + 1));
                }
            }
        }
    }

    /// <summary>
    /// A reply: status and body.
    /// </summary>
    public sealed class Reply
    {
        public int Status = 200;
        public byte[] Body = new byte[0];

        /// <summary>
        /// A body gzip-compressed, as NetProtocol reads every reply it doesn't take raw.
        /// </summary>
        public static Reply Gzip(byte[] body)
        {
            var output = new MemoryStream();
            using (var gzip = new GZipStream(output, CompressionLevel.Optimal))
            {
                gzip.Write(body, 0, body.Length);
            }
            return new Reply { Body = output.ToArray() };
        }

        /// <summary>
        /// A body as it is (the protocols that read the raw stream).
        /// </summary>
        public static Reply Raw(string text, Encoding encoding)
        {
            return new Reply { Body = encoding.GetBytes(text) };
        }
    }

    /// <summary>
    /// The server: Start binds 127.0.0.1 and serves each connection (one request, then close).
    /// </summary>
    public sealed class Server
    {
        /// <summary>
        /// GBK, the text encoding of the server's replies.
        /// </summary>
        public static readonly Encoding GBK;

        private readonly Dictionary<string, Func<Request, Reply>> m_routes = new Dictionary<string, Func<Request, Reply>>();
        private TcpListener m_listener;

        static Server()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            GBK = Encoding.GetEncoding(936);
        }

        /// <summary>
        /// A server over the shipped data set.
        /// </summary>
        public Server()
        {
            Data = CityData.Load();
            var search = new SearchService(Data);
            var bus = new BusService(Data);
            var route = new RouteService(Data);
            var account = new AccountService(Data);
            var map = new MapService(Data);

            // Endpoints by path; a new one is one line here.
            Register("/bottle_app_quavilor/script/cgi/SearchPOI.cgi", search.SearchPoi);
            Register("/bottle_app_quavilor/poi/city.cgi", search.SearchCity);
            Register("/bottle_app_quavilor/script/cgi/busline.cgi", bus.BusLine);
            Register("/bottle_app_quavilor/script/cgi/busstop.cgi", bus.BusStop);
            Register("/bottle_app_quavilor/rg.cgi", route.CarRoute);
            Register("/bottle_app_quavilor/script/cgi/walk-or-bus.cgi", route.WalkOrBusRoute);
            Register("/feedbacks/client", account.Feedback);
            Register("/products/api/updater/", account.Version);
            Register("/log/mobile/client", account.Login);
            Register("/bottle_app_quavilor/map/GetTeleMapDataUnite.cgi", map.TeleMapDataUnite);
        }

        public CityData Data { get; private set; }

        /// <summary>
        /// Answers requests for path (or under it, when path ends with '/') with handler.
        /// </summary>
        public void Register(string path, Func<Request, Reply> handler)
        {
            m_routes[path] = handler;
        }

        #region Start / Stop

        /// <summary>
        /// Listens on 127.0.0.1:port (0 for a free port) and returns the port bound.
        /// </summary>
        public int Start(int port)
        {
            m_listener = new TcpListener(IPAddress.Loopback, port);
            m_listener.Start();
            Task.Run(AcceptLoop);
            return ((IPEndPoint)m_listener.LocalEndpoint).Port;
        }

        public void Stop()
        {
            m_listener.Stop();
        }

        private async Task AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient client = await m_listener.AcceptTcpClientAsync();
                    _ = Task.Run(() => Serve(client));
                }
            }
            catch (Exception)
            {
                // Stopped.
            }
        }

        #endregion

        #region HTTP

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    Request request = ReadRequest(stream);
                    if (request != null)
                    {
                        WriteReply(stream, Answer(request));
                    }
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("LbsServer: " + e.Message);
                }
            }
        }

        /// <summary>
        /// The handler's reply, 404 for an unknown path, 500 when the handler fails.
        /// </summary>
        public Reply Answer(Request request)
        {
            foreach (KeyValuePair<string, Func<Request, Reply>> route in m_routes)
            {
                if (request.Path == route.Key || (route.Key.EndsWith("/") && request.Path.StartsWith(route.Key)))
                {
                    try
                    {
                        return route.Value(request);
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("LbsServer: " + request.Path + ": " + e);
                        return new Reply { Status = 500 };
                    }
                }
            }
            return new Reply { Status = 404 };
        }

        private static Request ReadRequest(Stream stream)
        {
            string line = ReadLine(stream);
            if (string.IsNullOrEmpty(line))
            {
                return null;
            }
            string[] parts = line.Split(' ');
            var request = new Request { Method = parts[0] };
            string target = parts[1];
            // Proxy form "http://host:port/path?query": keep the path and query.
            int scheme = target.IndexOf("://");
            if (scheme >= 0)
            {
                int slash = target.IndexOf('/', scheme + 3);
                target = slash < 0 ? "/" : target.Substring(slash);
            }
            int question = target.IndexOf('?');
            request.Path = question < 0 ? target : target.Substring(0, question);
            if (question >= 0)
            {
                request.AddPairs(target.Substring(question + 1));
            }

            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            while (!string.IsNullOrEmpty(line = ReadLine(stream)))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                {
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }
            string value;
            request.Body = new byte[headers.TryGetValue("Content-Length", out value) ? int.Parse(value) : 0];
            for (int read = 0, count = 1; read < request.Body.Length && count > 0; read += count)
            {
                count = stream.Read(request.Body, read, request.Body.Length - read);
            }
            if (headers.TryGetValue("Content-Type", out value) && value.StartsWith("application/x-www-form-urlencoded"))
            {
                request.AddPairs(Encoding.UTF8.GetString(request.Body));
            }
            return request;
        }

        private static string ReadLine(Stream stream)
        {
            var line = new MemoryStream();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
            {
                if (b != '\r')
                {
                    line.WriteByte((byte)b);
                }
            }
            return Encoding.UTF8.GetString(line.ToArray());
        }

        private static void WriteReply(Stream stream, Reply reply)
        {
            string head = string.Format(
                "HTTP/1.1 {0} {1}\r\nContent-Length: {2}\r\nConnection: close\r\n\r\n",
                reply.Status, reply.Status == 200 ? "OK" : "Error", reply.Body.Length);
            byte[] bytes = Encoding.ASCII.GetBytes(head);
            stream.Write(bytes, 0, bytes.Length);
            stream.Write(reply.Body, 0, reply.Body.Length);
        }

        #endregion
    }
}
