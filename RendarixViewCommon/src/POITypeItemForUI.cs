/*
 * Defines a tree node for a POI type list whose children can be shown or hidden by a bound command
 * that flips ChildVisibility. It also defines a process-wide static flag.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;


namespace Rendarix.View.Common
{
    public class POITypeItemForUI : INotifyPropertyChanged
    {
        private Visibility m_visibility;

        public List<POITypeItemForUI> Children { get; set; }

        public string POITypeCode { get; set; }

        public bool HasChild { get; set; }

        public Visibility ChildVisibility
        {
            get
            {
                return m_visibility;
            }

            set
            {
                if (m_visibility != value)
                {
                    m_visibility = value;
                    RaisePropertyChanged("ChildVisibility");
                }
            }
        }

        /// <summary>
        /// Each read creates a new ActionCommand. The field starts at Visibility's default of
        /// Visible, so the first toggle collapses the children.
        /// </summary>
        public ICommand VisibilityChanged
        {
            get
            {
                return  new ActionCommand((o) => 
                {
                    ChildVisibility = m_visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                });
            }
        }

        #region property change interface实现
        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }

    /// <summary>
    /// A single static flag for the whole process, false until some code sets it.
    /// </summary>
    public static class AcceptStatus
    {
        public static bool Accepted
        {
            get;
            set;
        }
    }
}
