/*
 * Loads the app's SystemSettingModel from isolated storage, or creates a default model and stores
 * it there. It turns the model's PropertyChanged notifications into one named event per setting.
 * The SystemSettingModel property calls Load lazily on first access. The model object lives in
 * ApplicationSettings, so edits to it are written out by Save.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.ComponentModel;


using Elnodor.LBS;
using Elnodor.LBS.View;

using Elnodor.WindowsPhone;

namespace Rendarix.View.Common
{
    public class SystemSettingComponent
    {
        const string SYSTEM_SETTING_MODE_KEY = "SystemSettingModel";

        #region 构造器Fields
        /// <summary>
        /// Null until Load runs, either through the SystemSettingModel getter or by a direct call.
        /// </summary>
        private SystemSettingModel m_systemSettingModel;
        #endregion

        #region 构造器Properties
        /// <summary>
        /// 设置属性
        /// </summary>
        public SystemSettingModel SystemSettingModel
        {
            get
            {
                if (m_systemSettingModel == null)
                {
                    Load();
                }
                return m_systemSettingModel;
            }
        }

        /// <summary>
        /// 从存储文件中加载设置，如没有，则采用默认设置
        /// </summary>
        public void Load()
        {
            // A stored model, if one exists, is returned through the out argument straight into
            // the field.
            if (!IsolatedStorageSettings.ApplicationSettings.TryGetValue<SystemSettingModel>(SYSTEM_SETTING_MODE_KEY, out m_systemSettingModel))
            {
                m_systemSettingModel = new SystemSettingModel 
                { 
                    MapControlVisiblity = Visibility.Visible, 
                    PresentationMode = PresentationMode.OnlineDirect, 
                    RGType = RGType.推荐路线,
                    BusRouteType = BusRouteType.最佳路线, 
                    StyleMode = StyleMode.Day, 
                    FavoriteVisiblity = Visibility.Visible, 
                    LocationServiceEnabled = false
                };
                // The default model is stored by reference, so later edits to it are included when
                // Save runs.
                IsolatedStorageSettings.ApplicationSettings.Add(SYSTEM_SETTING_MODE_KEY, m_systemSettingModel);
            }
            // Subscribes to the model, whether it was loaded or newly created, so its property
            // changes reach the named events below.
            m_systemSettingModel.PropertyChanged += new PropertyChangedEventHandler(m_systemSettingModel_PropertyChanged);
        }

        public void Save()
        {
            // Writes every entry in ApplicationSettings, including the host and port kept by
            // NetSetting, not only this model.
            IsolatedStorageSettings.ApplicationSettings.Save();
        }
        #endregion

        #region 方法
        private void m_systemSettingModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names are matched as exact strings, so a renamed model property needs its
            // case renamed too.
            switch (e.PropertyName)
            { 
                case "MapControlVisiblity":
                    OnEvent(MapControlVisiblityChanged);
                    break;
                case "PresentationMode":
                    OnEvent(PresentationModeChanged);
                    break;
                case "RGType":
                    OnEvent(RGTypeChanged);
                    break;
                case "BusRouteType":
                    OnEvent(BusRouteTypeChanged);
                    break;
                case "StyleMode":
                    OnEvent(StyleModeChanged);
                    break;
                case "FavoriteVisiblity":
                    OnEvent(FavoriteVisiblityChanged);
                    break;
                case "LocationServiceEnabled":
                    OnEvent(LocationServiceEnabledChanged);
                    break;
                case "HistoryVisiblity":
                    OnEvent(HistoryVisiblityChanged);
                    break;
                default:
                    // Any property name without a case throws, so each new notifying property on
                    // the model needs a case and an event here.
                    throw new NotImplementedException();
                    
            }

        }
        #endregion

        #region 事件定义
        /// <summary>
        /// ROType改变事件
        /// </summary>
        public event EventHandler RGTypeChanged;
        /// <summary>
        /// 公交路线选项修改事件
        /// </summary>
        public event EventHandler BusRouteTypeChanged;
        /// <summary>
        /// StyleMode修改事件
        /// </summary>
        public event EventHandler StyleModeChanged;
        /// <summary>
        /// 地图窗口修改(显示隐藏)事件
        /// </summary>
        public event EventHandler MapControlVisiblityChanged;
        /// <summary>
        /// PresentationMode修改事件
        /// </summary>
        public event EventHandler PresentationModeChanged;
        /// <summary>
        /// 指定收藏类型改变事件
        /// </summary>
        public event EventHandler FavoriteVisiblityChanged;
        /// <summary>
        /// 历史列表改变事件
        /// </summary>
        public event EventHandler HistoryVisiblityChanged;
        /// <summary>
        /// 定位服务设置改变事件
        /// </summary>
        public event EventHandler LocationServiceEnabledChanged;
        #endregion

        /// <summary>
        /// Does nothing when the event has no subscribers, and it raises the event with this
        /// component as the sender.
        /// </summary>
        private void OnEvent(EventHandler eventHandler)
        {
            if (eventHandler != null)
                eventHandler(this, EventArgs.Empty);
        }

    }
}
