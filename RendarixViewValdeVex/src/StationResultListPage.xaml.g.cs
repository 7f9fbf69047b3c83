#pragma warning disable 1591

namespace Rendarix.View.ValdeVex
{
    public partial class StationResultListPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal Microsoft.Phone.Controls.Pivot SearchPivot;
        
        internal Microsoft.Phone.Controls.PivotItem SearchPivotItem;
        
        internal System.Windows.Controls.ScrollViewer StationSearchResultScrollViewer;
        
        internal System.Windows.Controls.ListBox StationSearchResultListBox;
        
        internal System.Windows.Controls.Button StationResultMoreInfoButton;
        
        internal Microsoft.Phone.Controls.PerformanceProgressBar MoreStationResultProgressBar;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Rendarix.View.ValdeVex;component/View/StationResultListPage.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.SearchPivot = ((Microsoft.Phone.Controls.Pivot)(this.FindName("SearchPivot")));
            this.SearchPivotItem = ((Microsoft.Phone.Controls.PivotItem)(this.FindName("SearchPivotItem")));
            this.StationSearchResultScrollViewer = ((System.Windows.Controls.ScrollViewer)(this.FindName("StationSearchResultScrollViewer")));
            this.StationSearchResultListBox = ((System.Windows.Controls.ListBox)(this.FindName("StationSearchResultListBox")));
            this.StationResultMoreInfoButton = ((System.Windows.Controls.Button)(this.FindName("StationResultMoreInfoButton")));
            this.MoreStationResultProgressBar = ((Microsoft.Phone.Controls.PerformanceProgressBar)(this.FindName("MoreStationResultProgressBar")));
            this.RequestFailureMessageBar = ((Rendarix.View.Common.MessageBar)(this.FindName("RequestFailureMessageBar")));
        }
    }
}

#pragma warning restore 1591
