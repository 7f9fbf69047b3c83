#pragma warning disable 1591

namespace Rendarix.View.Common
{
    public partial class FavoriteMenu : System.Windows.Controls.UserControl
    {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.Canvas MenuPanel;
        
        internal System.Windows.Controls.Border BackGroundBorder;
        
        internal System.Windows.Controls.Button EditButton;
        
        internal System.Windows.Controls.Button DeleteButton;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Rendarix.View.Common;component/View/FavoriteMenu.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.MenuPanel = ((System.Windows.Controls.Canvas)(this.FindName("MenuPanel")));
            this.BackGroundBorder = ((System.Windows.Controls.Border)(this.FindName("BackGroundBorder")));
            this.EditButton = ((System.Windows.Controls.Button)(this.FindName("EditButton")));
            this.DeleteButton = ((System.Windows.Controls.Button)(this.FindName("DeleteButton")));
        }
    }
}

#pragma warning restore 1591
