#pragma warning disable 1591

namespace Rendarix.View.ValdeVex
{
    public partial class RouteWalkDetailPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.TextBlock ViewTextBlock;
        
        internal System.Windows.Controls.Canvas BorderCanvas;
        
        internal System.Windows.Controls.Border OutsideBorder;
        
        internal System.Windows.Controls.Border InsideBorder;
        
        internal System.Windows.Controls.TextBlock BorderTextBlock;
        
        internal System.Windows.Controls.Grid RouteDetailPanel;
        
        internal System.Windows.Controls.StackPanel TitlePanel;
        
        internal System.Windows.Controls.TextBlock ApplicationTitle;
        
        internal System.Windows.Controls.TextBlock PageTitle;
        
        internal System.Windows.Controls.ScrollViewer DetailScrollViewer;
        
        internal System.Windows.Controls.Button StartButton;
        
        internal System.Windows.Controls.Image StartButtonImage;
        
        internal System.Windows.Controls.ListBox WalkDetailListBox;
        
        internal System.Windows.Controls.Button EndButton;
        
        internal System.Windows.Controls.Image EndButtonImage;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Rendarix.View.ValdeVex;component/View/RouteWalkDetailPage.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.ViewTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("ViewTextBlock")));
            this.BorderCanvas = ((System.Windows.Controls.Canvas)(this.FindName("BorderCanvas")));
            this.OutsideBorder = ((System.Windows.Controls.Border)(this.FindName("OutsideBorder")));
            this.InsideBorder = ((System.Windows.Controls.Border)(this.FindName("InsideBorder")));
            this.BorderTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("BorderTextBlock")));
            this.RouteDetailPanel = ((System.Windows.Controls.Grid)(this.FindName("RouteDetailPanel")));
            this.TitlePanel = ((System.Windows.Controls.StackPanel)(this.FindName("TitlePanel")));
            this.ApplicationTitle = ((System.Windows.Controls.TextBlock)(this.FindName("ApplicationTitle")));
            this.PageTitle = ((System.Windows.Controls.TextBlock)(this.FindName("PageTitle")));
            this.DetailScrollViewer = ((System.Windows.Controls.ScrollViewer)(this.FindName("DetailScrollViewer")));
            this.StartButton = ((System.Windows.Controls.Button)(this.FindName("StartButton")));
            this.StartButtonImage = ((System.Windows.Controls.Image)(this.FindName("StartButtonImage")));
            this.WalkDetailListBox = ((System.Windows.Controls.ListBox)(this.FindName("WalkDetailListBox")));
            this.EndButton = ((System.Windows.Controls.Button)(this.FindName("EndButton")));
            this.EndButtonImage = ((System.Windows.Controls.Image)(this.FindName("EndButtonImage")));
            this.applicationBar = ((Microsoft.Phone.Shell.ApplicationBar)(this.FindName("applicationBar")));
        }
    }
}

#pragma warning restore 1591
