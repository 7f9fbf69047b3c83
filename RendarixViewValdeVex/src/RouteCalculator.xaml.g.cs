#pragma warning disable 1591

namespace Rendarix.View.ValdeVex
{
    public partial class RouteCalculator : System.Windows.Controls.UserControl
    {
        
        internal System.Windows.Controls.Button StartPointButton;
        
        internal System.Windows.Controls.Button DestinationPointButton;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Rendarix.View.ValdeVex;component/View/RouteCalculator.xaml", System.UriKind.Relative));
            this.StartPointButton = ((System.Windows.Controls.Button)(this.FindName("StartPointButton")));
            this.DestinationPointButton = ((System.Windows.Controls.Button)(this.FindName("DestinationPointButton")));
        }
    }
}

#pragma warning restore 1591
