/*
 * Declares the state the class-result page shares across its partial files: the map panel, the
 * search view model, the header text, and a flag that makes the first map display locate and zoom.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using Elnodor.LBS;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone;

namespace Rendarix.View.ValdeVex
{
    public partial class ClassResultListPage
    {
        private MapPanel m_mapPanel;

        private Rendarix.View.Common.ClassSearchViewModel m_viewModel;

        private string m_header;

        private bool m_needSetMap = true;       
    }
}
