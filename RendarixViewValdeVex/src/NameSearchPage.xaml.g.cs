#pragma warning disable 1591

namespace Rendarix.View.ValdeVex
{
    public partial class NameSearchPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal Microsoft.Phone.Controls.Pivot SearchPivot;
        
        internal Microsoft.Phone.Controls.PivotItem SearchPivotItem;
        
        internal System.Windows.Controls.Grid ContentPanel;
        
        internal System.Windows.Controls.Button CitySearchButton;
        
        internal System.Windows.Controls.TextBlock CurrentCity;
        
        internal Microsoft.Phone.Controls.PhoneTextBox SearchInfoTextBox;
        
        internal System.Windows.Controls.TextBlock HintTextBlock;
        
        internal System.Windows.Controls.ListBox HistoryListBox;
        
        internal System.Windows.Controls.Border BackDoorLeftButton;
        
        internal System.Windows.Controls.Border BackDoorRightButton;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Rendarix.View.ValdeVex;component/View/NameSearchPage.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.SearchPivot = ((Microsoft.Phone.Controls.Pivot)(this.FindName("SearchPivot")));
            this.SearchPivotItem = ((Microsoft.Phone.Controls.PivotItem)(this.FindName("SearchPivotItem")));
            this.ContentPanel = ((System.Windows.Controls.Grid)(this.FindName("ContentPanel")));
            this.CitySearchButton = ((System.Windows.Controls.Button)(this.FindName("CitySearchButton")));
            this.CurrentCity = ((System.Windows.Controls.TextBlock)(this.FindName("CurrentCity")));
            this.SearchInfoTextBox = ((Microsoft.Phone.Controls.PhoneTextBox)(this.FindName("SearchInfoTextBox")));
            this.HintTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("HintTextBlock")));
            this.HistoryListBox = ((System.Windows.Controls.ListBox)(this.FindName("HistoryListBox")));
            this.BackDoorLeftButton = ((System.Windows.Controls.Border)(this.FindName("BackDoorLeftButton")));
            this.BackDoorRightButton = ((System.Windows.Controls.Border)(this.FindName("BackDoorRightButton")));
            this.RequestFailureMessageBar = ((Rendarix.View.Common.MessageBar)(this.FindName("RequestFailureMessageBar")));
        }
    }
}

#pragma warning restore 1591
