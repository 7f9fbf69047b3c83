/*
 * Holds display and route settings as bindable properties. Each setter compares the new value with
 * the stored one. When they differ, it raises PropertyChanging, stores the value and then raises
 * PropertyChanged with the property's name; an equal value raises nothing. No validation or
 * storage beyond the fields happens here.
 */
using System.Windows;
using System.ComponentModel;
using Elnodor.LBS;
using Elnodor.LBS.View;
using Elnodor.WindowsPhone;

namespace Rendarix.View.Common
{
	public sealed class SystemSettingModel : INotifyPropertyChanging, INotifyPropertyChanged
	{
        /// <summary>
        /// RGType starts as 推荐路线. Every other field starts at its type's default: the
        /// zero-valued enum member, Visibility.Visible or false.
        /// </summary>
        private RGType m_rgType = RGType.推荐路线;
        /// <summary>
        /// Backing fields, read and written only through the properties below.
        /// </summary>
        private BusRouteType m_busRouteType;
        /// <summary>
        /// The Visiblity spelling is part of the public property names, so bindings must use it as
        /// written.
        /// </summary>
        private Visibility m_mapControlVisiblity;
        private StyleMode m_styleMode;
        private PresentationMode m_presentationMode;
        private Visibility m_favoriteVisiblity;
        private bool m_locationServiceEnabled;
        private Visibility m_destinationVisiblity;

        /// <summary>
        /// RGType
        /// </summary>
        public RGType RGType
        {
            get
            {
                return m_rgType;
            }
            set
            {
                // PropertyChanging is raised while the old value is still stored, so
                // PropertyChanged handlers are the first to see the new one.
                if (m_rgType != value)
                {
                    OnPropertyChanging("RGType");
                    m_rgType = value;
                    OnPropertyChanged("RGType");
                }
            }
        }

        /// <summary>
        /// BusRouteType
        /// </summary>
        public BusRouteType BusRouteType
        {
            get
            {
                return m_busRouteType;
            }
            set
            {
                if (m_busRouteType != value)
                {
                    OnPropertyChanging("BusRouteType");
                    m_busRouteType = value;
                    OnPropertyChanged("BusRouteType");
                }
            }
        }
        
        /// <summary>
        /// 地图控件默认显示状态
        /// </summary>
        public Visibility MapControlVisiblity
        {
            get
            {
                return m_mapControlVisiblity;
            }
            set
            {
                // The string passed to both events must match the property name, or bindings on
                // this property will not refresh.
                if (m_mapControlVisiblity != value)
                {
                    OnPropertyChanging("MapControlVisiblity");
                    m_mapControlVisiblity = value;
                    OnPropertyChanged("MapControlVisiblity");
                }
            }
        }

        /// <summary>
        /// 地图配色
        /// </summary>
        public StyleMode StyleMode
        {
            get
            {
                return m_styleMode;
            }
            set
            {
                if (m_styleMode != value)
                {
                    OnPropertyChanging("StyleMode");
                    m_styleMode = value;
                    OnPropertyChanged("StyleMode");
                }
            }
        }

        /// <summary>
        /// 表现模式
        /// </summary>
        public PresentationMode PresentationMode
        {
            get
            {
                return m_presentationMode;
            }
            set
            {
                if (m_presentationMode != value)
                {
                    OnPropertyChanging("PresentationMode");
                    m_presentationMode = value;
                    OnPropertyChanged("PresentationMode");
                }
            }
        }

        /// <summary>
        /// 我的常用
        /// </summary>
        public Visibility FavoriteVisiblity
        {
            get
            {
                return m_favoriteVisiblity;
            }
            set
            {
                if (m_favoriteVisiblity != value)
                {
                    OnPropertyChanging("FavoriteVisiblity");
                    m_favoriteVisiblity = value;
                    OnPropertyChanged("FavoriteVisiblity");
                }
            }
        }

        /// <summary>
        /// 启动定位服务
        /// </summary>
        public bool LocationServiceEnabled
        {
            get
            {
                return m_locationServiceEnabled;
            }
            set
            {
                if (m_locationServiceEnabled != value)
                {
                    OnPropertyChanging("LocationServiceEnabled");
                    m_locationServiceEnabled = value;
                    OnPropertyChanged("LocationServiceEnabled");
                }
            }
        }

        /// <summary>
        /// 最近目的地
        /// </summary>
        public Visibility HistoryVisiblity
        {
            get
            {
                return m_destinationVisiblity;
            }
            set
            {
                // Backed by m_destinationVisiblity, but the events carry the name
                // HistoryVisiblity, not the field's name.
                if (m_destinationVisiblity != value)
                {
                    OnPropertyChanging("HistoryVisiblity");
                    m_destinationVisiblity = value;
                    OnPropertyChanged("HistoryVisiblity");
                }
            }
        }

        #region INotifyPropertyChanging Members

        private void OnPropertyChanging(string property)
        {
            // Raised before the field changes, and only when a handler is attached.
            if (PropertyChanging != null)
            {
                PropertyChanging(this, new PropertyChangingEventArgs(property));
            }
        }

        /// <summary>
        /// Subscribers get the name of the property that is about to change.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Called after the field is assigned, with the same name string as the matching
        /// OnPropertyChanging call.
        /// </summary>
        private void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        /// <summary>
        /// Raised after the new value is stored, and only when the value actually changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
