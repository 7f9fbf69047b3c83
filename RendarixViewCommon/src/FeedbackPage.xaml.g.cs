#pragma warning disable 1591

namespace Rendarix.View.Common
{
    public partial class FeedbackPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        
        internal System.Windows.Controls.TextBlock feedBackTextBlock;
        
        internal System.Windows.Controls.Grid GridContent;
        
        internal System.Windows.Controls.ListBox FeedBacklistBox;
        
        internal System.Windows.Controls.Grid EditeGrid;
        
        internal Microsoft.Phone.Controls.PhoneTextBox FeedbackTextBox;
        
        internal System.Windows.Controls.TextBlock HintTextBlock;
        
        internal System.Windows.Shapes.Polyline FeedbackTextBoxPoly;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Rendarix.View.Common;component/View/FeedbackPage.xaml", System.UriKind.Relative));
            this.feedBackTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("feedBackTextBlock")));
            this.GridContent = ((System.Windows.Controls.Grid)(this.FindName("GridContent")));
            this.FeedBacklistBox = ((System.Windows.Controls.ListBox)(this.FindName("FeedBacklistBox")));
            this.EditeGrid = ((System.Windows.Controls.Grid)(this.FindName("EditeGrid")));
            this.FeedbackTextBox = ((Microsoft.Phone.Controls.PhoneTextBox)(this.FindName("FeedbackTextBox")));
            this.HintTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("HintTextBlock")));
            this.FeedbackTextBoxPoly = ((System.Windows.Shapes.Polyline)(this.FindName("FeedbackTextBoxPoly")));
        }
    }
}

#pragma warning restore 1591
