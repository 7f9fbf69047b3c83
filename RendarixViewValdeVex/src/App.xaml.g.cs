#pragma warning disable 1591

namespace Rendarix.View.ValdeVex
{
    public partial class App : System.Windows.Application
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Rendarix.View.ValdeVex;component/App.xaml", System.UriKind.Relative));
        }
    }
}

#pragma warning restore 1591
