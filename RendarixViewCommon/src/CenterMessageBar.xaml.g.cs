#pragma warning disable 1591

namespace Rendarix.View.Common
{
    public partial class CenterMessageBar : System.Windows.Controls.UserControl
    {
        
        internal System.Windows.Controls.Primitives.Popup MessagePopup;
        
        internal System.Windows.Controls.Border MessageBorder;
        
        internal System.Windows.Controls.TextBlock MessageTextBlock;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Rendarix.View.Common;component/View/CenterMessageBar.xaml", System.UriKind.Relative));
            this.MessagePopup = ((System.Windows.Controls.Primitives.Popup)(this.FindName("MessagePopup")));
            this.MessageBorder = ((System.Windows.Controls.Border)(this.FindName("MessageBorder")));
            this.MessageTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("MessageTextBlock")));
        }
    }
}

#pragma warning restore 1591
