// Stand-in for the app's server host, for this project's start: runs LbsServer on 127.0.0.1 until
// stopped. Argument: port.
using System;
using System.Threading;

namespace LbsServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var server = new Server();
            int port = server.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
            Console.WriteLine("LbsServer listening on 127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
