using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Elnodor.LBS;
using Elnodor.LBS.View;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Text;
using LbsServer;
using Rendarix.View.Common;
using Xunit;

namespace ValdeVex.Tests
{
    /// <summary>
    /// Pages and controls of RendarixViewCommon and RendarixViewValdeVex through their own XAML on
    /// the phone stand-in. In the devices' collection: they share the host's dispatcher.
    /// </summary>
    [Collection("Device")]
    public class PhonePageTests
    {
        /// <summary>
        /// Runs the host's loop until the condition holds (or fails after five seconds).
        /// </summary>
        internal static void PumpUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < 5000, "timed out");
                if (Deployment.Current.Dispatcher.Pump() == 0)
                {
                    Thread.Sleep(10);
                }
            }
        }

        [Fact]
        public void MessageBarXamlJoinsNamedFieldsAndTapHandler()
        {
            var bar = new MessageBar { AutoCloseTime = 600 };
            bar.ShowMessage("网络连接失败");

            Assert.True(bar.IsOpen);
            Assert.Equal("网络连接失败", bar.Text);
            Assert.Equal(Visibility.Visible, bar.Visibility);

            ((Border)bar.FindName("MessageBorder")).PerformTap();
            PumpUntil(() => !bar.IsOpen);
            Assert.Equal(Visibility.Collapsed, bar.Visibility);

            // A second message while the first is up is shown its own time (two ticks a second
            // apart): the first's timer doesn't close it at once.
            var twice = new MessageBar { AutoCloseTime = 2 };
            twice.ShowMessage("网络连接失败");
            Thread.Sleep(300);
            var shown = Stopwatch.StartNew();
            twice.ShowMessage("请稍后再试");
            PumpUntil(() => !twice.IsOpen);
            Assert.InRange(shown.ElapsedMilliseconds, 900, 5000);
        }

        [Fact]
        public void BusLinesPagedByMoreKeepEveryPageAfterOneFailed()
        {
            // 40 lines named 夜班, more than a page (32) holds, on a server of the test's own that
            // is down for one 更多 and up again on its port.
            Func<Server> nightLines = () =>
            {
                var server = new Server();
                Line model = server.Data.Lines[0];
                server.Data.Lines = server.Data.Lines.Concat(Enumerable.Range(1, 40).Select(i => new Line
                {
                    Id = 4000 + i, Name = "夜班" + i + "路", Mode = model.Mode, Type = model.Type, Start = model.Start,
                    End = model.End, Interval = model.Interval, Price = model.Price, Stations = model.Stations,
                })).ToArray();
                return server;
            };
            Server down = nightLines();
            ushort port = (ushort)down.Start(0);
            var camerist = new RouteCamerist(new Map(new Screen()));
            var lines = new VehicleSearchViewModel(new BusComponentEx(camerist, "127.0.0.1", port, new TextBlockTextGenerator(), new BannerComponent(camerist)));
            int completed = 0, failed = 0;
            lines.BeginRequest("110000", "夜班", () => completed++, (o, e) => failed++);
            PumpUntil(() => completed == 1);
            Assert.Equal(32, lines.BusLineInfos.Count);

            down.Stop();
            lines.ContinueRequest(() => completed++, (o, e) => failed++);
            PumpUntil(() => failed == 1);
            Server up = nightLines();
            up.Start(port);
            try
            {
                lines.ContinueRequest(() => completed++, (o, e) => failed++);
                PumpUntil(() => completed == 2);
                Assert.Equal(40, lines.BusLineInfos.Count);
            }
            finally
            {
                up.Stop();
            }
        }
    }
}
