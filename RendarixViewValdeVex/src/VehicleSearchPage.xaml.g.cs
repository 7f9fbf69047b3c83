#pragma warning disable 1591

namespace Rendarix.View.ValdeVex
{
    public partial class VehicleSearchPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal Microsoft.Phone.Controls.Pivot BusPivot;
        
        internal Microsoft.Phone.Controls.PivotItem SearchBusPivotItem;
        
        internal System.Windows.Controls.Grid ContentPanel;
        
        internal System.Windows.Controls.Button BusCitySearchButton;
        
        internal System.Windows.Controls.TextBlock CurrentCityOne;
        
        internal Microsoft.Phone.Controls.PhoneTextBox BusSearchInfoTextBox;
        
        internal System.Windows.Controls.TextBlock BusHintTextBlock;
        
        internal System.Windows.Controls.ListBox BusHistoryListBox;
        
        internal Microsoft.Phone.Controls.PivotItem SearchStationPivotItem;
        
        internal System.Windows.Controls.Grid StationContentPanel;
        
        internal System.Windows.Controls.Button StationCitySearchButton;
        
        internal System.Windows.Controls.TextBlock CurrentCityTwo;
        
        internal Microsoft.Phone.Controls.PhoneTextBox StationSearchInfoTextBox;
        
        internal System.Windows.Controls.TextBlock StationHintTextBlock;
        
        internal System.Windows.Controls.ListBox StationHistoryListBox;
        
        internal Rendarix.View.Common.MessageBar RequestFailureMessageBar;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Rendarix.View.ValdeVex;component/View/VehicleSearchPage.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.BusPivot = ((Microsoft.Phone.Controls.Pivot)(this.FindName("BusPivot")));
            this.SearchBusPivotItem = ((Microsoft.Phone.Controls.PivotItem)(this.FindName("SearchBusPivotItem")));
            this.ContentPanel = ((System.Windows.Controls.Grid)(this.FindName("ContentPanel")));
            this.BusCitySearchButton = ((System.Windows.Controls.Button)(this.FindName("BusCitySearchButton")));
            this.CurrentCityOne = ((System.Windows.Controls.TextBlock)(this.FindName("CurrentCityOne")));
            this.BusSearchInfoTextBox = ((Microsoft.Phone.Controls.PhoneTextBox)(this.FindName("BusSearchInfoTextBox")));
            this.BusHintTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("BusHintTextBlock")));
            this.BusHistoryListBox = ((System.Windows.Controls.ListBox)(this.FindName("BusHistoryListBox")));
            this.SearchStationPivotItem = ((Microsoft.Phone.Controls.PivotItem)(this.FindName("SearchStationPivotItem")));
            this.StationContentPanel = ((System.Windows.Controls.Grid)(this.FindName("StationContentPanel")));
            this.StationCitySearchButton = ((System.Windows.Controls.Button)(this.FindName("StationCitySearchButton")));
            this.CurrentCityTwo = ((System.Windows.Controls.TextBlock)(this.FindName("CurrentCityTwo")));
            this.StationSearchInfoTextBox = ((Microsoft.Phone.Controls.PhoneTextBox)(this.FindName("StationSearchInfoTextBox")));
            this.StationHintTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("StationHintTextBlock")));
            this.StationHistoryListBox = ((System.Windows.Controls.ListBox)(this.FindName("StationHistoryListBox")));
            this.RequestFailureMessageBar = ((Rendarix.View.Common.MessageBar)(this.FindName("RequestFailureMessageBar")));
        }
    }
}

#pragma warning restore 1591
