#pragma warning disable 1591

namespace Rendarix.View.ValdeVex
{
    public partial class NameResultListPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.TextBlock ViewTextBlock;
        
        internal System.Windows.Controls.Canvas BorderCanvas;
        
        internal System.Windows.Controls.Border OutsideBorder;
        
        internal System.Windows.Controls.Border InsideBorder;
        
        internal System.Windows.Controls.TextBlock BorderTextBlock;
        
        internal Microsoft.Phone.Controls.Pivot SearchPivot;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Rendarix.View.ValdeVex;component/View/NameResultListPage.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.ViewTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("ViewTextBlock")));
            this.BorderCanvas = ((System.Windows.Controls.Canvas)(this.FindName("BorderCanvas")));
            this.OutsideBorder = ((System.Windows.Controls.Border)(this.FindName("OutsideBorder")));
            this.InsideBorder = ((System.Windows.Controls.Border)(this.FindName("InsideBorder")));
            this.BorderTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("BorderTextBlock")));
            this.SearchPivot = ((Microsoft.Phone.Controls.Pivot)(this.FindName("SearchPivot")));
            this.RequestFailureMessageBar = ((Rendarix.View.Common.MessageBar)(this.FindName("RequestFailureMessageBar")));
        }
    }
}

#pragma warning restore 1591
