#pragma warning disable 1591

namespace Rendarix.View.ValdeVex
{
    public partial class DetailedClassPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal Microsoft.Phone.Controls.Pivot SearchPivot;
        
        internal Microsoft.Phone.Controls.PivotItem SearchPivotItem;
        
        internal System.Windows.Controls.ListBox SelectionClassListBox;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Rendarix.View.ValdeVex;component/View/DetailedClassPage.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.SearchPivot = ((Microsoft.Phone.Controls.Pivot)(this.FindName("SearchPivot")));
            this.SearchPivotItem = ((Microsoft.Phone.Controls.PivotItem)(this.FindName("SearchPivotItem")));
            this.SelectionClassListBox = ((System.Windows.Controls.ListBox)(this.FindName("SelectionClassListBox")));
            this.RequestFailureMessageBar = ((Rendarix.View.Common.MessageBar)(this.FindName("RequestFailureMessageBar")));
        }
    }
}

#pragma warning restore 1591
