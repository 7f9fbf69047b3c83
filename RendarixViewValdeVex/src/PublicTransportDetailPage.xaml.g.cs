#pragma warning disable 1591

namespace Rendarix.View.ValdeVex
{
    public partial class PublicTransportDetailPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.TextBlock ViewTextBlock;
        
        internal System.Windows.Controls.Canvas BorderCanvas;
        
        internal System.Windows.Controls.Border OutsideBorder;
        
        internal System.Windows.Controls.Border InsideBorder;
        
        internal System.Windows.Controls.TextBlock BorderTextBlock;
        
        internal System.Windows.Controls.Grid PublicTransportDetailGrid;
        
        internal Microsoft.Phone.Controls.Pivot PublicTransportDetailPivot;
        
        internal Microsoft.Phone.Controls.PivotItem RouteDetailPivotItem;
        
        internal System.Windows.Controls.ScrollViewer RouteDetailScrollViewer;
        
        internal Microsoft.Phone.Controls.PivotItem StationDetailPivotItem;
        
        internal System.Windows.Controls.ListBox StationsListBox;
        
        internal Rendarix.View.Common.MessageBar RequestFailureMessageBar;
        
        internal Microsoft.Phone.Shell.ApplicationBar applicationBar;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Rendarix.View.ValdeVex;component/View/PublicTransportDetailPage.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.ViewTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("ViewTextBlock")));
            this.BorderCanvas = ((System.Windows.Controls.Canvas)(this.FindName("BorderCanvas")));
            this.OutsideBorder = ((System.Windows.Controls.Border)(this.FindName("OutsideBorder")));
            this.InsideBorder = ((System.Windows.Controls.Border)(this.FindName("InsideBorder")));
            this.BorderTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("BorderTextBlock")));
            this.PublicTransportDetailGrid = ((System.Windows.Controls.Grid)(this.FindName("PublicTransportDetailGrid")));
            this.PublicTransportDetailPivot = ((Microsoft.Phone.Controls.Pivot)(this.FindName("PublicTransportDetailPivot")));
            this.RouteDetailPivotItem = ((Microsoft.Phone.Controls.PivotItem)(this.FindName("RouteDetailPivotItem")));
            this.RouteDetailScrollViewer = ((System.Windows.Controls.ScrollViewer)(this.FindName("RouteDetailScrollViewer")));
            this.StationDetailPivotItem = ((Microsoft.Phone.Controls.PivotItem)(this.FindName("StationDetailPivotItem")));
            this.StationsListBox = ((System.Windows.Controls.ListBox)(this.FindName("StationsListBox")));
            this.RequestFailureMessageBar = ((Rendarix.View.Common.MessageBar)(this.FindName("RequestFailureMessageBar")));
            this.applicationBar = ((Microsoft.Phone.Shell.ApplicationBar)(this.FindName("applicationBar")));
        }
    }
}

#pragma warning restore 1591
