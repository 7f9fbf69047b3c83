#pragma warning disable 1591

namespace Rendarix.View.ValdeVex
{
    public partial class VehicleResultListPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Rendarix.View.ValdeVex;component/View/VehicleResultListPage.xaml", System.UriKind.Relative));
            this.SearchPivot = ((Microsoft.Phone.Controls.Pivot)(this.FindName("SearchPivot")));
            this.RequestFailureMessageBar = ((Rendarix.View.Common.MessageBar)(this.FindName("RequestFailureMessageBar")));
        }
    }
}

#pragma warning restore 1591
