/*
 * Checks how protocols report failures with no server answering. A request to a port with no
 * listener reaches its callback as a NetException holding a WebException. A request to a listener
 * that never answers stays pending until Abort, then reports Canceled.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Elnodor.LBS;
using Elnodor.WindowsPhone.Net;
using Xunit;

namespace ValdeVex.Tests
{
    /// <summary>
    /// The protocols' failure paths through the base NetProtocol/CallbackNetProtocol (no server
    /// needed; the server stand-in's tests cover answered requests).
    /// </summary>
    public class NetProtocolTests
    {
        /// <summary>
        /// Binds port 0 to get a port from the system, then frees it. Connections are refused there
        /// while nothing else takes it.
        /// </summary>
        private static ushort ClosedPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return (ushort)port;
        }

        [Fact]
        public void RequestToClosedPortReportsNetworkFailureToCallback()
        {
            ushort port = ClosedPort();
            // Counts down once per callback, so both requests must finish.
            var done = new CountdownEvent(2);
            FeedbackGetProtocol.Result get = null;
            FeedbackSendProtocol.Result<bool> send = null;

            new FeedbackGetProtocol("127.0.0.1", port).AsyncRequest(
                new FeedbackGetProtocol.Args { appkey = "k", uuid = "u" }, (a, r) => { get = r; done.Signal(); });
            new FeedbackSendProtocol("127.0.0.1", port).AsyncRequest(
                new FeedbackSendProtocol.Args { Appkey = "k", UUid = "u", Message = "m" }, (a, r) => { send = r; done.Signal(); });

            Assert.True(done.Wait(20000));
            Assert.Equal(ProtocolResultType.NetException, get.ResultType);
            // Only the get result's exception type and content are checked; for send, only its
            // ResultType.
            Assert.IsType<WebException>(get.Exception);
            Assert.Null(get.Content);
            Assert.Equal(ProtocolResultType.NetException, send.ResultType);
        }

        [Fact]
        public void AbortCancelsThePendingRequest()
        {
            // A listener that never answers keeps the request pending until it is aborted.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            // The listener never accepts or replies, so the request cannot finish by itself.
            listener.Start();
            try
            {
                var protocol = new POIProtocol("127.0.0.1", (ushort)((IPEndPoint)listener.LocalEndpoint).Port);
                var done = new ManualResetEventSlim();
                POIProtocol.Result result = null;
                protocol.AsyncRequest(SearchPoiCondition.GenerateCondition(POISearchType.名称搜索, "110000", "x", 1, 10),
                    (a, r) => { result = r; done.Set(); });

                // No callback within 300 ms shows the request is still pending before Abort.
                Assert.False(done.Wait(300));
                protocol.Abort();

                Assert.True(done.Wait(10000));
                // Abort gives Canceled, not a NetException.
                Assert.Equal(ProtocolResultType.Canceled, result.ResultType);
            }
            finally
            {
                // In finally, so the port is freed even when an assertion fails.
                listener.Stop();
            }
        }
    }
}
