/*
 * Debug settings page that fills its controls from shared runtime settings when shown and writes
 * the edited values back when left. On arrival it reads the map scale, server address and port,
 * simulator flag, back buffer format, multisample count, cache flag, coordinate offset cache
 * figures and location watcher state. On leaving it parses the text fields and stores only values
 * that parse and pass their checks. Both handlers skip all of this when
 * GlobalPhoneResource.IsTombBack is set, and the leaving handler then also skips the base call.
 */
using System;
using Microsoft.Phone.Controls;
using System.Windows;
using System.Windows.Controls;
using System.IO.IsolatedStorage;
using Elnodor.WindowsPhone;
using Elnodor.LBS.View;
using Elnodor.WindowsPhone.Net;
using Elnodor.WindowsPhone.Device.Location;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Debug;
using Elnodor.WindowsPhone.Location;


namespace Rendarix.View.ValdeVex
{
    public partial class DebugPage : PhoneApplicationPage
    {
        private const string SETTING_GPS = "GPSLocation";

        private IsolatedStorageSettings m_IsolatedStorageSettings;
        /// <summary>
        /// Set by OnTextChanged, so OnNavigatedFrom applies the scale only after the text has been
        /// edited.
        /// </summary>
        private Boolean m_scaleChanged = false;
        public DebugPage()
        {
            InitializeComponent();
            Initialize();
        }

        private void Initialize()
        {
            m_IsolatedStorageSettings = IsolatedStorageSettings.ApplicationSettings;

            // The list offers just these two surface formats, and OnNavigatedFrom casts the
            // selected item back to SurfaceFormat.
            ColorListBox.Items.Add(Microsoft.Xna.Framework.Graphics.SurfaceFormat.Color);
            ColorListBox.Items.Add(Microsoft.Xna.Framework.Graphics.SurfaceFormat.Bgr565);
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            if (GlobalPhoneResource.IsTombBack)
            {
                NavigationServiceEx.NavigatedToMainMapPage(NavigationService);
                return;
            }

            // Shown rounded to a whole number, so 1234.6 appears as "1235"; the rounded text is
            // written back only if it is edited afterwards.
            ScaleTextBox.Text = Screen.Screens["defaultscreen"].MapScale.ToString("0");
            DomainNameTextBox.Text = NetSetting.DomainName;
            PortTextBox.Text = NetSetting.Port.ToString();
            renderTargetCheckBox.IsChecked = DebugStatus.IsSimulator;
            ColorListBox.SelectedItem = PresentationParameters.BackBufferFormat;
            SampleTextBox.Text = PresentationParameters.MultiSampleCount.ToString();
            cacheCheckBox.IsChecked = ViewFileCache.CacheEnabled;
           
            MapPanel panel = MapPanel.GetInstance();
            txtLocalCacheCount.Text = GeoCoordinateOffset4China.CacheCount.ToString();
            txbCacheCount.Text = GeoCoordinateOffset4China.CacheCount.ToString();
            txbOffsetAccuracyInMeter.Text = GeoCoordinateOffset4China.OffsetAccuracyInMeter.ToString();


            // The watcher values are shown for reading only; OnNavigatedFrom writes none of them
            // back.
            LocationService GPSComponent = panel.GPSComponent;
            tbDesiredAccuracy.Text = GPSComponent.GeoCoordinateWatcher.DesiredAccuracy.ToString();
            tbStatus.Text = GPSComponent.GeoCoordinateWatcher.Status.ToString();
            tbPermission.Text = GPSComponent.GeoCoordinateWatcher.Permission.ToString();
            tbMovementThreshold.Text = GPSComponent.GeoCoordinateWatcher.MovementThreshold.ToString();

            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            if (GlobalPhoneResource.IsTombBack)
            {
                return;
            }
            
            double value;
            // The scale is read from Screen.Screens but written through Map.Maps under the same
            // "defaultscreen" key; text that does not parse as a double leaves the scale
            // unchanged.
            if (m_scaleChanged)
            {
                if (double.TryParse(ScaleTextBox.Text, out value))
                {
                    Map.Maps["defaultscreen"].SetScale(value);
                }
            }

            NetSetting.DomainName = DomainNameTextBox.Text;
            // Text that is not numeric or falls outside 0 to 65535, for example "70000", is
            // ignored, and the current port is kept.
            ushort port;
            if (ushort.TryParse(PortTextBox.Text, out port))
            {
                NetSetting.Port = port;
            }

            DebugStatus.IsSimulator = renderTargetCheckBox.IsChecked.Value;

            PresentationParameters.BackBufferFormat = (Microsoft.Xna.Framework.Graphics.SurfaceFormat)ColorListBox.SelectedItem;
            int sampleCount;
            // Only counts from 0 to 8 are stored; "16" or non-numeric text keeps the current
            // value.
            if (int.TryParse(SampleTextBox.Text, out sampleCount) && sampleCount >= 0 && sampleCount <= 8)
            {
                PresentationParameters.MultiSampleCount = sampleCount;
            }

            ViewFileCache.CacheEnabled = cacheCheckBox.IsChecked.Value;
            

            UpdateViewStates();

            MapPanel panel = MapPanel.GetInstance();

                   
            double v;
            double.TryParse(txbOffsetAccuracyInMeter.Text,out v);


            base.OnNavigatedFrom(e);
        }

        private void UpdateViewStates()
        {
            return ;
        }
        

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            m_scaleChanged = true;
        }

        private void chkCacheInLocal_TextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {

        }
    }
}
