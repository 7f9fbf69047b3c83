#pragma warning disable 1591

namespace Rendarix.View.ValdeVex
{
    public partial class RouteCarDetailPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        
        internal System.Windows.Controls.TextBlock ViewTextBlock;
        
        internal System.Windows.Controls.Canvas BorderCanvas;
        
        internal System.Windows.Controls.Border OutsideBorder;
        
        internal System.Windows.Controls.Border InsideBorder;
        
        internal System.Windows.Controls.TextBlock BorderTextBlock;
        
        internal System.Windows.Controls.Grid RouteDetailPanel;
        
        internal System.Windows.Controls.ScrollViewer DetailScrollViewer;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Rendarix.View.ValdeVex;component/View/RouteCarDetailPage.xaml", System.UriKind.Relative));
            this.ViewTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("ViewTextBlock")));
            this.BorderCanvas = ((System.Windows.Controls.Canvas)(this.FindName("BorderCanvas")));
            this.OutsideBorder = ((System.Windows.Controls.Border)(this.FindName("OutsideBorder")));
            this.InsideBorder = ((System.Windows.Controls.Border)(this.FindName("InsideBorder")));
            this.BorderTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("BorderTextBlock")));
            this.RouteDetailPanel = ((System.Windows.Controls.Grid)(this.FindName("RouteDetailPanel")));
            this.DetailScrollViewer = ((System.Windows.Controls.ScrollViewer)(this.FindName("DetailScrollViewer")));
        }
    }
}

#pragma warning restore 1591
