#pragma warning disable 1591

namespace Rendarix.View.Common
{
    public partial class PackAwayPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.StackPanel TitlePanel;
        
        internal System.Windows.Controls.TextBlock PageTitle;
        
        internal System.Windows.Controls.ScrollViewer ContentPanel;
        
        internal System.Windows.Controls.TextBlock textBlockName;
        
        internal System.Windows.Controls.TextBox txtBoxName;
        
        internal System.Windows.Controls.TextBlock textBlockAdd;
        
        internal System.Windows.Controls.TextBox txtBoxAdd;
        
        internal System.Windows.Controls.TextBlock textBlockTel;
        
        internal System.Windows.Controls.TextBox txtBoxTel;
        
        internal Microsoft.Phone.Controls.ListPicker TypeListPicker;
        
        internal System.Windows.Controls.TextBlock textBlockRemark;
        
        internal System.Windows.Controls.TextBox txtBoxRemark;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Rendarix.View.Common;component/View/PackAwayPage.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.TitlePanel = ((System.Windows.Controls.StackPanel)(this.FindName("TitlePanel")));
            this.PageTitle = ((System.Windows.Controls.TextBlock)(this.FindName("PageTitle")));
            this.ContentPanel = ((System.Windows.Controls.ScrollViewer)(this.FindName("ContentPanel")));
            this.textBlockName = ((System.Windows.Controls.TextBlock)(this.FindName("textBlockName")));
            this.txtBoxName = ((System.Windows.Controls.TextBox)(this.FindName("txtBoxName")));
            this.textBlockAdd = ((System.Windows.Controls.TextBlock)(this.FindName("textBlockAdd")));
            this.txtBoxAdd = ((System.Windows.Controls.TextBox)(this.FindName("txtBoxAdd")));
            this.textBlockTel = ((System.Windows.Controls.TextBlock)(this.FindName("textBlockTel")));
            this.txtBoxTel = ((System.Windows.Controls.TextBox)(this.FindName("txtBoxTel")));
            this.TypeListPicker = ((Microsoft.Phone.Controls.ListPicker)(this.FindName("TypeListPicker")));
            this.textBlockRemark = ((System.Windows.Controls.TextBlock)(this.FindName("textBlockRemark")));
            this.txtBoxRemark = ((System.Windows.Controls.TextBox)(this.FindName("txtBoxRemark")));
        }
    }
}

#pragma warning restore 1591
