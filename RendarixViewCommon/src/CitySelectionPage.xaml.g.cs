#pragma warning disable 1591

namespace Rendarix.View.Common
{
    public partial class CitySelectionPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        
        internal Microsoft.Phone.Controls.PhoneTextBox SearchInfoTextBox;
        
        internal System.Windows.Controls.TextBlock HintTextBlock;
        
        internal System.Windows.Controls.ListBox CitysListBox;
        
        internal System.Windows.Controls.ListBox MatchListBox;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Rendarix.View.Common;component/View/CitySelectionPage.xaml", System.UriKind.Relative));
            this.SearchInfoTextBox = ((Microsoft.Phone.Controls.PhoneTextBox)(this.FindName("SearchInfoTextBox")));
            this.HintTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("HintTextBlock")));
            this.CitysListBox = ((System.Windows.Controls.ListBox)(this.FindName("CitysListBox")));
            this.MatchListBox = ((System.Windows.Controls.ListBox)(this.FindName("MatchListBox")));
        }
    }
}

#pragma warning restore 1591
