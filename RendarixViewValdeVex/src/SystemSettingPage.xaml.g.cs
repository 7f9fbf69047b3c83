#pragma warning disable 1591

namespace Rendarix.View.ValdeVex
{
    public partial class SystemSettingPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal Microsoft.Phone.Controls.ToggleSwitch toggleSwitchGPS;
        
        internal Microsoft.Phone.Controls.ListPicker StylePicker;
        
        internal Microsoft.Phone.Controls.ListPicker RGPicker;
        
        internal Microsoft.Phone.Controls.ListPicker BusRGTypePicker;
        
        internal Microsoft.Phone.Controls.ListPicker drawModePicker;
        
        internal Microsoft.Phone.Controls.ToggleSwitch toggleSwitchZoom;
        
        internal Microsoft.Phone.Controls.ToggleSwitch FavoriteToggleSwitch;
        
        private bool _contentLoaded;

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/Rendarix.View.ValdeVex;component/View/SystemSettingPage.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.toggleSwitchGPS = ((Microsoft.Phone.Controls.ToggleSwitch)(this.FindName("toggleSwitchGPS")));
            this.StylePicker = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("StylePicker")));
            this.RGPicker = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("RGPicker")));
            this.BusRGTypePicker = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("BusRGTypePicker")));
            this.drawModePicker = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("drawModePicker")));
            this.toggleSwitchZoom = ((Microsoft.Phone.Controls.ToggleSwitch)(this.FindName("toggleSwitchZoom")));
            this.FavoriteToggleSwitch = ((Microsoft.Phone.Controls.ToggleSwitch)(this.FindName("FavoriteToggleSwitch")));
        }
    }
}

#pragma warning restore 1591
