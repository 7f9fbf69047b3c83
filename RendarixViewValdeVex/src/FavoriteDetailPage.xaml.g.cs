#pragma warning disable 1591

namespace Rendarix.View.ValdeVex
{
    public partial class FavoriteDetailPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.TextBlock ViewTextBlock;
        
        internal System.Windows.Controls.Canvas BorderCanvas;
        
        internal System.Windows.Controls.Border OutsideBorder;
        
        internal System.Windows.Controls.Border InsideBorder;
        
        internal System.Windows.Controls.TextBlock BorderTextBlock;
        
        internal Microsoft.Phone.Controls.Pivot FavoriteItemDetailPivot;
        
        internal Microsoft.Phone.Controls.PivotItem FavoriteDetailPivotItem;
        
        internal System.Windows.Controls.ScrollViewer FavoriteDetailScrollViewer;
        
        internal System.Windows.Controls.TextBlock HeaderText;
        
        internal Rendarix.View.ValdeVex.RouteCalculator RouteCalculateItem;
        
        internal System.Windows.Controls.Button AroundButton;
        
        internal System.Windows.Controls.Button ShareButton;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Rendarix.View.ValdeVex;component/View/FavoriteDetailPage.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.ViewTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("ViewTextBlock")));
            this.BorderCanvas = ((System.Windows.Controls.Canvas)(this.FindName("BorderCanvas")));
            this.OutsideBorder = ((System.Windows.Controls.Border)(this.FindName("OutsideBorder")));
            this.InsideBorder = ((System.Windows.Controls.Border)(this.FindName("InsideBorder")));
            this.BorderTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("BorderTextBlock")));
            this.FavoriteItemDetailPivot = ((Microsoft.Phone.Controls.Pivot)(this.FindName("FavoriteItemDetailPivot")));
            this.FavoriteDetailPivotItem = ((Microsoft.Phone.Controls.PivotItem)(this.FindName("FavoriteDetailPivotItem")));
            this.FavoriteDetailScrollViewer = ((System.Windows.Controls.ScrollViewer)(this.FindName("FavoriteDetailScrollViewer")));
            this.HeaderText = ((System.Windows.Controls.TextBlock)(this.FindName("HeaderText")));
            this.RouteCalculateItem = ((Rendarix.View.ValdeVex.RouteCalculator)(this.FindName("RouteCalculateItem")));
            this.AroundButton = ((System.Windows.Controls.Button)(this.FindName("AroundButton")));
            this.ShareButton = ((System.Windows.Controls.Button)(this.FindName("ShareButton")));
            this.RequestFailureMessageBar = ((Rendarix.View.Common.MessageBar)(this.FindName("RequestFailureMessageBar")));
            this.applicationBar = ((Microsoft.Phone.Shell.ApplicationBar)(this.FindName("applicationBar")));
        }
    }
}

#pragma warning restore 1591
