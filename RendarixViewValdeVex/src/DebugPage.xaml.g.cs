#pragma warning disable 1591

namespace Rendarix.View.ValdeVex
{
    public partial class DebugPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        
        internal System.Windows.Controls.TextBox ScaleTextBox;
        
        internal System.Windows.Controls.TextBox DomainNameTextBox;
        
        internal System.Windows.Controls.TextBox PortTextBox;
        
        internal System.Windows.Controls.CheckBox renderTargetCheckBox;
        
        internal System.Windows.Controls.ListBox ColorListBox;
        
        internal System.Windows.Controls.TextBox SampleTextBox;
        
        internal System.Windows.Controls.CheckBox cacheCheckBox;
        
        internal System.Windows.Controls.TextBox txtLocalCacheCount;
        
        internal System.Windows.Controls.TextBlock txbCacheCount;
        
        internal System.Windows.Controls.TextBox txbOffsetAccuracyInMeter;
        
        internal System.Windows.Controls.TextBlock tbDesiredAccuracy;
        
        internal System.Windows.Controls.TextBlock tbStatus;
        
        internal System.Windows.Controls.TextBlock tbPermission;
        
        internal System.Windows.Controls.TextBlock tbMovementThreshold;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Rendarix.View.ValdeVex;component/Debug/DebugPage.xaml", System.UriKind.Relative));
            this.ScaleTextBox = ((System.Windows.Controls.TextBox)(this.FindName("ScaleTextBox")));
            this.DomainNameTextBox = ((System.Windows.Controls.TextBox)(this.FindName("DomainNameTextBox")));
            this.PortTextBox = ((System.Windows.Controls.TextBox)(this.FindName("PortTextBox")));
            this.renderTargetCheckBox = ((System.Windows.Controls.CheckBox)(this.FindName("renderTargetCheckBox")));
            this.ColorListBox = ((System.Windows.Controls.ListBox)(this.FindName("ColorListBox")));
            this.SampleTextBox = ((System.Windows.Controls.TextBox)(this.FindName("SampleTextBox")));
            this.cacheCheckBox = ((System.Windows.Controls.CheckBox)(this.FindName("cacheCheckBox")));
            this.txtLocalCacheCount = ((System.Windows.Controls.TextBox)(this.FindName("txtLocalCacheCount")));
            this.txbCacheCount = ((System.Windows.Controls.TextBlock)(this.FindName("txbCacheCount")));
            this.txbOffsetAccuracyInMeter = ((System.Windows.Controls.TextBox)(this.FindName("txbOffsetAccuracyInMeter")));
            this.tbDesiredAccuracy = ((System.Windows.Controls.TextBlock)(this.FindName("tbDesiredAccuracy")));
            this.tbStatus = ((System.Windows.Controls.TextBlock)(this.FindName("tbStatus")));
            this.tbPermission = ((System.Windows.Controls.TextBlock)(this.FindName("tbPermission")));
            this.tbMovementThreshold = ((System.Windows.Controls.TextBlock)(this.FindName("tbMovementThreshold")));
        }
    }
}

#pragma warning restore 1591
