/*
 * Bindable wrapper around a POI that adds visibility flags for its panels and a direction. Every
 * setter compares the new value with the current one and raises PropertyChanged only on a real
 * change, so assigning the same value again does not refresh bindings.
 */
using System.Windows;
using System.ComponentModel;
using Elnodor.LBS;
using Elnodor.WindowsPhone;

namespace Rendarix.View.Common
{
    public class POIForUI : INotifyPropertyChanged
    {
        private POI m_curPoi;

        private Visibility m_processVisibility;

        private Visibility m_moreInfoVisibility;

        private Visibility m_poiVisibility;

        private Direction m_direction;

        /// <summary>
        /// Starts with the POI shown and the more-info and progress parts collapsed. No event fires
        /// here because no handler can be attached yet.
        /// </summary>
        public POIForUI()
        {
            POIVisibility = Visibility.Visible;
            MoreInfoVisibility = Visibility.Collapsed;
            ProcessVisibility = Visibility.Collapsed;
        }

        public POI Poi
        {
            get
            {
                return m_curPoi;
            }
            set
            {
                if (m_curPoi != value)
                {
                    m_curPoi = value;
                    OnPropertyChanged("Poi");
                }
            }
        }

        public Visibility ProcessVisibility
        {
            get
            {
                return m_processVisibility;
            }
            set
            {
                if (m_processVisibility != value)
                {
                    m_processVisibility = value;
                    OnPropertyChanged("ProcessVisibility");
                }
            }
        }

        public Visibility MoreInfoVisibility
        {
            get { return m_moreInfoVisibility; }
            set
            {
                if (m_moreInfoVisibility != value)
                {
                    m_moreInfoVisibility = value;
                    OnPropertyChanged("MoreInfoVisibility");
                }
            }
        }

        public string MoreInfoText
        {
            // Fixed Chinese label for the more-info element. It never changes, so it has no setter
            // and raises no notification.
            get { return "更多"; }
        }

        public Visibility POIVisibility
        {
            get { return m_poiVisibility; }
            set
            {
                if (m_poiVisibility != value)
                {
                    m_poiVisibility = value;
                    OnPropertyChanged("POIVisibility");
                }
            }
        }

        public Direction Direction
        {
            set { if (m_direction != value) { m_direction = value; OnPropertyChanged("Direction"); } }
            get { return m_direction; }
        }


        public event PropertyChangedEventHandler PropertyChanged;


        private void OnPropertyChanged(string propertyName)
        {
            // Checks for subscribers first, because invoking the event with none attached would
            // throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
