/*
 * Debug page that shows values held in static properties and offers buttons to start and stop GPS
 * recording through HOUMEN. The statics must be assigned before the page is navigated to, because
 * each OnNavigatedTo copies them into a new BackDoorModel that becomes the page's data context.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Debug;

namespace Rendarix.View.Common
{
    public partial class BackDoorPage : PhoneApplicationPage
    {
        public static string Version { get; set; }

        public static int AppCode { get; set; }

        public static int View { get; set; }

        public static int MM { get; set; }

        public static int EEye { get; set; }

        public static string ServerURL { get; set; }

        public BackDoorPage()
        {
            InitializeComponent();
        }

        private void OnStartButtonClick(object sender, RoutedEventArgs e)
        {
            HOUMEN.StartRecordGPS();
        }

        private void OnStopButtonClick(object sender, RoutedEventArgs e)
        {
            HOUMEN.StopRecordGPS();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Passes two callbacks, one showing and one hiding the system tray, so tray visibility
            // follows the page orientation.
            PageOrientationManager.SyncOrientation(this, () => { SystemTray.IsVisible = true; }, () => { SystemTray.IsVisible = false; });
            // This is a snapshot: changes to the statics after this point appear only on the next
            // navigation. ServerURL reaches the bindings under the name ServiceUrl.
            BackDoorModel model = new BackDoorModel()
            {
                View = View,
                MM = MM,
                EEye = EEye,
                Version = Version,
                AppCode = AppCode,
                ServiceUrl = ServerURL
            };
            DataContext = model;
            base.OnNavigatedTo(e);
        }

        public class BackDoorModel
        {

            public string Version { get; set; }

            public int AppCode { get; set; }

            public int View { get; set; }

            public int MM { get; set; }

            public int EEye { get; set; }

            public string ServiceUrl { get; set; }
        }
    }
}
