using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Rendarix.View.Common;
using Xunit;

namespace ValdeVex.Tests
{
    /// <summary>
    /// Pages and controls of 001/002 through their own XAML on the phone stand-in. In the devices'
    /// collection: they share the host's dispatcher.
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
    }
}
