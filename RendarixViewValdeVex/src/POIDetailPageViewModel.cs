/*
 * Backs the POI detail page: it holds the selected POI, formats its name, address and phone as
 * text, and supplies fixed header strings and an icon path for binding. Around-search work goes to
 * an AroundFuncViewModel built from the passed POIComponent, and Abort, BeginRequest and Dispose
 * forward to it.
 */
using System;
using System.Text;
using System.Windows.Threading;
using System.ComponentModel;

using Rendarix.View.Common;
using Elnodor.LBS;
using Microsoft.Xna.Framework;
using System.Device.Location;
using Microsoft.Phone.Shell;
using Elnodor.WindowsPhone;

namespace Rendarix.View.ValdeVex
{
    /// <summary>
    /// POI详细页面(POIDetailPage)视图模型
    /// </summary>
    public class POIDetailPageViewModel : INotifyPropertyChanged, IDisposable
    {
        #region 域

        /// <summary>
        /// Set by the constructor or CurPOI; BeginRequest and GetMessage read it at call time.
        /// </summary>
        private POI m_curPoi;

        #endregion

        #region 构造

        /// <summary>
        /// POI详细页面(POIDetailPage)视图模型初始化新实例
        /// </summary>
        /// <param name="poi">当前选中POI</param>
        /// <param name="poiComponent">POI组件</param>
        public POIDetailPageViewModel(POI poi, POIComponent poiComponent)
        {
            m_curPoi = poi;
            // The around-search model is created once per instance and shares the caller's
            // POIComponent.
            AroundResult = new AroundFuncViewModel(poiComponent);
        }

        #endregion

        #region 属性

        /// <summary>
        /// 当前POI
        /// </summary>
        public POI CurPOI 
        {
            get
            {
                return m_curPoi;
            }
            set
            {
                // Assigning the same POI raises no PropertyChanged, and a different one notifies
                // bindings of CurPOI; a request already started is not rerun.
                if (m_curPoi != value)
                {
                    m_curPoi = value;
                    RaisePropertyChanged("CurPOI");
                }
            }
        }

        /// <summary>
        /// 周边检索数据结果
        /// </summary>
        public AroundFuncViewModel AroundResult { get; set; }

        #endregion

        #region 接口

        /// <summary>
        /// 终止请求各种搜索对象的当前请求(若无,不会进行操作)
        /// </summary>
        public void Abort()
        {
            AroundResult.Abort();
        }

        /// <summary>
        /// 开始请求所有数据
        /// </summary>
        /// <param name="completeProcess">执行完成后的操作</param>
        /// <param name="failProcess">执行失败后的操作,忽略OperationCanceledException</param>
        public void BeginRequest(Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // The around request uses the POI that is current when this is called; later CurPOI
            // changes do not affect it.
            AroundResult.BeginRequest(m_curPoi, completeProcess, failProcess);
        }

        /// <summary>
        /// 获取当前POI信息
        /// </summary>
        /// <returns>当前POI信息</returns>
        public string GetMessage()
        {
            // Builds one line per non-blank field in name, address, phone order: for a POI named A
            // with a blank address and phone 123 the text is 名称:A and 电话:123 on two lines. A null
            // POI gives an empty string.
            StringBuilder stringBuilder = new StringBuilder();
            if (m_curPoi != null)
            {
                if (!string.IsNullOrWhiteSpace(m_curPoi.PoiName))
                {
                    stringBuilder.AppendLine("名称:" + m_curPoi.PoiName);
                }

                if (!string.IsNullOrWhiteSpace(m_curPoi.PoiAddress))
                {
                    stringBuilder.AppendLine("地址:" + m_curPoi.PoiAddress);
                }

                if (!string.IsNullOrWhiteSpace(m_curPoi.PoiTeleNumber))
                {
                    stringBuilder.AppendLine("电话:" + m_curPoi.PoiTeleNumber);
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// 详情透视页面标题
        /// </summary>
        public string DetailHeader
        {
            // These header and label strings are constants, so they never need PropertyChanged.
            get
            {
                return "详情";
            }
        }

        /// <summary>
        /// 周边透视页面标题
        /// </summary>
        public string AroundHeader
        {
            get
            {
                return "周边";
            }
        }

        /// <summary>
        /// 地址文本
        /// </summary>
        public string DetailAddressText
        {
            get
            {
                return "地址";
            }
        }

        /// <summary>
        /// 电话文本
        /// </summary>
        public string DetailTelephoneText
        {
            get
            {
                return "电话";
            }
        }

        /// <summary>
        /// 收藏图标路径
        /// </summary>
        public string CollectionIcon
        {
            get
            {
                return "/Rendarix.View.ValdeVex;component/Images/Common/Collection.png";
            }
        }

        /// <summary>
        /// 分享透视页面标题
        /// </summary>
        public string ShareHeader
        {
            get
            {
                return "分享";
            }
        }

        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Drops the POI and disposes the around-search model, which AroundResult still references.
        /// </summary>
        public void Dispose()
        {
            m_curPoi = null;
            AroundResult.Dispose();
        }

        #endregion

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Raised only when a handler is attached; with none, the change goes unannounced.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
