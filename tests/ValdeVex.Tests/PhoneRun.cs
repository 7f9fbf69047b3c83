using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using LbsServer;
using Xunit;

namespace ValdeVex.Tests
{
    /// <summary>
    /// Runs the app on PhoneHost (under Xvfb where there is no display) against LbsServer, its HTTP
    /// proxy pointed at the server and its isolated store in a folder of its own.
    /// </summary>
    public static class PhoneRun
    {
        /// <summary>
        /// A first start on a fresh store with the terms accepted, then the script; PhoneHost's output.
        /// </summary>
        public static string Accepted(params string[] script)
        {
            return Fresh(new Server(), new[] { "wait 500", "tap-element 接受", "wait 3000" }.Concat(script).ToArray());
        }

        /// <summary>
        /// A first start on a fresh store against the server (started on a free port, stopped at the
        /// end), then the script; PhoneHost's output.
        /// </summary>
        public static string Fresh(Server server, params string[] script)
        {
            string output = null;
            WithStore(server, (folder, port) => output = Run(folder, port, script));
            return output;
        }

        /// <summary>
        /// The runs given a fresh store folder and the server's port (started on a free port; both
        /// gone at the end), for starts that share one store.
        /// </summary>
        public static void WithStore(Server server, Action<string, int> runs)
        {
            int port = server.Start(0);
            string folder = Directory.CreateTempSubdirectory("valdevex-phone").FullName;
            try
            {
                runs(folder, port);
            }
            finally
            {
                server.Stop();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// The element trees the script printed, in order.
        /// </summary>
        public static string[] Trees(string output)
        {
            return output.Split("> tree").Skip(1).ToArray();
        }

        /// <summary>
        /// Runs PhoneHost on the script with the store in folder; its output.
        /// </summary>
        public static string Run(string folder, int port, params string[] script)
        {
            string scriptFile = Path.Combine(folder, "start.script");
            File.WriteAllLines(scriptFile, script);
            string host = Path.Combine(AppContext.BaseDirectory, "PhoneHost.dll");
            bool display = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY"));
            var start = new ProcessStartInfo(display ? "dotnet" : "xvfb-run")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            foreach (string argument in (display ? new string[0] : new[] { "-a", "-s", "-screen 0 1024x768x24", "dotnet" }).Concat(new[] { host, scriptFile }))
            {
                start.ArgumentList.Add(argument);
            }
            start.Environment["XDG_DATA_HOME"] = folder;
            start.Environment["http_proxy"] = "http://127.0.0.1:" + port;
            start.Environment.Remove("no_proxy");
            start.Environment.Remove("NO_PROXY");
            using (Process phone = Process.Start(start))
            {
                var error = phone.StandardError.ReadToEndAsync();
                var output = phone.StandardOutput.ReadToEndAsync();
                if (!phone.WaitForExit(120000))
                {
                    phone.Kill(true);
                    Assert.Fail("PhoneHost did not end: " + output.Result + error.Result);
                }
                Assert.True(phone.ExitCode == 0, output.Result + error.Result);
                return output.Result;
            }
        }
    }
}
