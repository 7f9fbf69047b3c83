#pragma warning disable 1591

namespace Rendarix.View.ValdeVex
{
    public partial class RouteResultPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.TextBlock ViewTextBlock;
        
        internal System.Windows.Controls.Canvas BorderCanvas;
        
        internal System.Windows.Controls.Border OutsideBorder;
        
        internal System.Windows.Controls.Border InsideBorder;
        
        internal System.Windows.Controls.TextBlock BorderTextBlock;
        
        internal System.Windows.Controls.Grid RouteResultPanel;
        
        internal System.Windows.Controls.StackPanel TitlePanel;
        
        internal System.Windows.Controls.TextBlock ApplicationTitle;
        
        internal System.Windows.Controls.TextBlock PageTitle;
        
        internal System.Windows.Controls.StackPanel ResultPanel;
        
        internal System.Windows.Controls.Button ExchangedButton;
        
        internal System.Windows.Controls.TextBlock StartPointTextBox;
        
        internal System.Windows.Controls.Image StartIcon;
        
        internal System.Windows.Controls.TextBlock DestPointTextBox;
        
        internal System.Windows.Controls.Image EndIcon;
        
        internal System.Windows.Controls.Button WalkButton;
        
        internal System.Windows.Controls.Button BusButton;
        
        internal System.Windows.Controls.Button CarButton;
        
        internal System.Windows.Controls.ScrollViewer ResultScrollViewer;
        
        internal System.Windows.Controls.ListBox ResultListBox;
        
        internal System.Windows.Controls.Button CommendCarRouteButton;
        
        internal Microsoft.Phone.Controls.PerformanceProgressBar CommendRouteProgressBar;
        
        internal System.Windows.Controls.Button DistanceFirstRouteButton;
        
        internal Microsoft.Phone.Controls.PerformanceProgressBar DistanceFirstRouteProgressBar;
        
        internal System.Windows.Controls.Button AvoidHighWayRouteButton;
        
        internal Microsoft.Phone.Controls.PerformanceProgressBar HighWayRouteProgressBar;
        
        internal Rendarix.View.Common.MessageBar RequestFailureMessageBar;
        
        internal System.Windows.Controls.Primitives.Popup SetLocationPopup;
        
        internal System.Windows.Controls.Border EffectBorder;
        
        internal System.Windows.Controls.Border SettingLocationBorder;
        
        internal System.Windows.Controls.Button SelectMyLocationItem;
        
        internal System.Windows.Controls.Button SelectFromMapItem;
        
        internal Rendarix.View.Common.MessageBar HintMessageBar;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Rendarix.View.ValdeVex;component/View/RouteResultPage.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.ViewTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("ViewTextBlock")));
            this.BorderCanvas = ((System.Windows.Controls.Canvas)(this.FindName("BorderCanvas")));
            this.OutsideBorder = ((System.Windows.Controls.Border)(this.FindName("OutsideBorder")));
            this.InsideBorder = ((System.Windows.Controls.Border)(this.FindName("InsideBorder")));
            this.BorderTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("BorderTextBlock")));
            this.RouteResultPanel = ((System.Windows.Controls.Grid)(this.FindName("RouteResultPanel")));
            this.TitlePanel = ((System.Windows.Controls.StackPanel)(this.FindName("TitlePanel")));
            this.ApplicationTitle = ((System.Windows.Controls.TextBlock)(this.FindName("ApplicationTitle")));
            this.PageTitle = ((System.Windows.Controls.TextBlock)(this.FindName("PageTitle")));
            this.ResultPanel = ((System.Windows.Controls.StackPanel)(this.FindName("ResultPanel")));
            this.ExchangedButton = ((System.Windows.Controls.Button)(this.FindName("ExchangedButton")));
            this.StartPointTextBox = ((System.Windows.Controls.TextBlock)(this.FindName("StartPointTextBox")));
            this.StartIcon = ((System.Windows.Controls.Image)(this.FindName("StartIcon")));
            this.DestPointTextBox = ((System.Windows.Controls.TextBlock)(this.FindName("DestPointTextBox")));
            this.EndIcon = ((System.Windows.Controls.Image)(this.FindName("EndIcon")));
            this.WalkButton = ((System.Windows.Controls.Button)(this.FindName("WalkButton")));
            this.BusButton = ((System.Windows.Controls.Button)(this.FindName("BusButton")));
            this.CarButton = ((System.Windows.Controls.Button)(this.FindName("CarButton")));
            this.ResultScrollViewer = ((System.Windows.Controls.ScrollViewer)(this.FindName("ResultScrollViewer")));
            this.ResultListBox = ((System.Windows.Controls.ListBox)(this.FindName("ResultListBox")));
            this.CommendCarRouteButton = ((System.Windows.Controls.Button)(this.FindName("CommendCarRouteButton")));
            this.CommendRouteProgressBar = ((Microsoft.Phone.Controls.PerformanceProgressBar)(this.FindName("CommendRouteProgressBar")));
            this.DistanceFirstRouteButton = ((System.Windows.Controls.Button)(this.FindName("DistanceFirstRouteButton")));
            this.DistanceFirstRouteProgressBar = ((Microsoft.Phone.Controls.PerformanceProgressBar)(this.FindName("DistanceFirstRouteProgressBar")));
            this.AvoidHighWayRouteButton = ((System.Windows.Controls.Button)(this.FindName("AvoidHighWayRouteButton")));
            this.HighWayRouteProgressBar = ((Microsoft.Phone.Controls.PerformanceProgressBar)(this.FindName("HighWayRouteProgressBar")));
            this.RequestFailureMessageBar = ((Rendarix.View.Common.MessageBar)(this.FindName("RequestFailureMessageBar")));
            this.SetLocationPopup = ((System.Windows.Controls.Primitives.Popup)(this.FindName("SetLocationPopup")));
            this.EffectBorder = ((System.Windows.Controls.Border)(this.FindName("EffectBorder")));
            this.SettingLocationBorder = ((System.Windows.Controls.Border)(this.FindName("SettingLocationBorder")));
            this.SelectMyLocationItem = ((System.Windows.Controls.Button)(this.FindName("SelectMyLocationItem")));
            this.SelectFromMapItem = ((System.Windows.Controls.Button)(this.FindName("SelectFromMapItem")));
            this.HintMessageBar = ((Rendarix.View.Common.MessageBar)(this.FindName("HintMessageBar")));
            this.applicationBar = ((Microsoft.Phone.Shell.ApplicationBar)(this.FindName("applicationBar")));
        }
    }
}

#pragma warning restore 1591
