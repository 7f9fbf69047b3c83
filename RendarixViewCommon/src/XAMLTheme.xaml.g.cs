#pragma warning disable 1591

namespace Rendarix.View.Common
{
    public partial class XamlTheme : System.Windows.Controls.UserControl
    {
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Rendarix.View.Common;component/View/XAMLTheme.xaml", System.UriKind.Relative));
        }
    }
}

#pragma warning restore 1591
