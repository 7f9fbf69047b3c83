#pragma warning disable 1591

namespace Rendarix.View.ValdeVex
{
    public partial class ClassSearchPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal Microsoft.Phone.Controls.Pivot SearchPivot;
        
        internal Microsoft.Phone.Controls.PivotItem ActivityPivotItem;
        
        internal Microsoft.Phone.Controls.PivotItem ClassPivotItem;
        
        internal Microsoft.Phone.Controls.PivotItem NamePivotItem;
        
        internal System.Windows.Controls.Grid ContentPanel;
        
        internal Microsoft.Phone.Controls.PhoneTextBox SearchInfoTextBox;
        
        internal System.Windows.Controls.TextBlock HintTextBlock;
        
        internal System.Windows.Controls.ListBox HistoryListBox;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Rendarix.View.ValdeVex;component/View/ClassSearchPage.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.SearchPivot = ((Microsoft.Phone.Controls.Pivot)(this.FindName("SearchPivot")));
            this.ActivityPivotItem = ((Microsoft.Phone.Controls.PivotItem)(this.FindName("ActivityPivotItem")));
            this.ClassPivotItem = ((Microsoft.Phone.Controls.PivotItem)(this.FindName("ClassPivotItem")));
            this.NamePivotItem = ((Microsoft.Phone.Controls.PivotItem)(this.FindName("NamePivotItem")));
            this.ContentPanel = ((System.Windows.Controls.Grid)(this.FindName("ContentPanel")));
            this.SearchInfoTextBox = ((Microsoft.Phone.Controls.PhoneTextBox)(this.FindName("SearchInfoTextBox")));
            this.HintTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("HintTextBlock")));
            this.HistoryListBox = ((System.Windows.Controls.ListBox)(this.FindName("HistoryListBox")));
            this.RequestFailureMessageBar = ((Rendarix.View.Common.MessageBar)(this.FindName("RequestFailureMessageBar")));
        }
    }
}

#pragma warning restore 1591
