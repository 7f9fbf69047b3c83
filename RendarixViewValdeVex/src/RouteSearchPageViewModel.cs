/*
 * Owns the walk, bus and car route-search view models for the route search page and coordinates
 * their requests. Each Search method first aborts a competing request and then starts its own:
 * walk and bus abort the car search, and car aborts the bus search. Abort stops all three, and
 * Dispose disposes each child once and clears the fields. The remaining members are fixed texts
 * and image paths for binding.
 */
using System;
using System.Windows.Threading;
using System.Windows;

using Elnodor.LBS;
using Rendarix.View.Common;

namespace Rendarix.View.ValdeVex
{
    /// <summary>
    /// 路线搜索页面(RouteSearchPage)视图模型
    /// </summary>
    public class RouteSearchPageViewModel : IDisposable
    {
        #region 域

        #region 底层

        /// <summary>
        /// Walk and bus are built from two separate WalkOrBusComponent arguments and car from the
        /// RGComponent; Dispose nulls all three, so the instance must not be used for searches
        /// after Dispose.
        /// </summary>
        private RouteSearchWalkViewModel m_walkvModel;

        private RouteSearchBusViewModel m_busvModel;

        private RouteSearchCarViewModel m_carvModel;

        #endregion

        #endregion

        #region 构造

        /// <summary>
        /// 路线搜索页面(RouteSearchPage)视图模型初始化新实例
        /// </summary>
        /// <param name="wobComponent">步行组件</param>
        /// <param name="bComponent">公交车组件</param>
        /// <param name="rgComponent">算路组件</param>
        /// <param name="patcher">父线程UI传递器</param>
        public RouteSearchPageViewModel(WalkOrBusComponent wobComponent, WalkOrBusComponent bComponent, RGComponent rgComponent, Dispatcher patcher)
        {
            // Each child model receives the same dispatcher the page passed in.
            Dispatcher = patcher;
            m_walkvModel = new RouteSearchWalkViewModel(wobComponent,patcher);
            m_busvModel = new RouteSearchBusViewModel(bComponent, patcher);
            m_carvModel = new RouteSearchCarViewModel(rgComponent, patcher);
        }

        #endregion

        #region 属性

        #region 底层

        /// <summary>
        /// 主线程Dispatcher
        /// </summary>
        private Dispatcher Dispatcher
        {
            get;
            set;
        }

        #endregion

        #region 搜索结果

        /// <summary>
        /// 步行搜索结果
        /// </summary>
        public RouteSearchWalkViewModel Walk
        {
            // The getters expose the child models for binding; after Dispose they return null.
            get
            {
                return m_walkvModel;
            }
        }

        /// <summary>
        /// 公交搜索结果
        /// </summary>
        public RouteSearchBusViewModel Bus
        {
            get
            {
                return m_busvModel;
            }
        }

        /// <summary>
        /// 驾车搜索结果
        /// </summary>
        public RouteSearchCarViewModel Car
        {
            get
            {
                return m_carvModel;
            }
        }

        #endregion

        #endregion

        #region 接口

        /// <summary>
        /// 请求步行搜索对象(中断驾车搜索对象上一次请求)
        /// </summary>
        /// <param name="completeProcess">执行完成后的操作</param>
        /// <param name="failProcess">执行失败后的操作,忽略OperationCanceledException</param>
        public void SearchWalkRoute(Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // Only the car request is aborted; a pending bus request keeps running alongside the
            // new walk request.
            m_carvModel.Abort();
            m_walkvModel.BeginRequest(completeProcess, failProcess);
        }

        /// <summary>
        /// 请求公交搜索对象(中断驾车搜索对象上一次请求)
        /// </summary>
        /// <param name="completeProcess">执行完成后的操作</param>
        /// <param name="failProcess">执行失败后的操作,忽略OperationCanceledException</param>
        public void SearchBusRoute(Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // Likewise aborts only the car request; walk and bus requests do not cancel each
            // other.
            m_carvModel.Abort();
            m_busvModel.BeginRequest(completeProcess, failProcess);
        }

        /// <summary>
        /// 请求驾车搜索对象(中断步行搜索和公交搜索对象上一次请求)
        /// </summary>
        /// <param name="rgType">指定驾车方式</param>
        /// <param name="completeProcess">执行完成后的操作</param>
        /// <param name="failProcess">执行失败后的操作,忽略OperationCanceledException</param>
        public void SearchCarRoute(RGType rgType, Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // Only the bus request is aborted here; a pending walk request is left running.
            m_busvModel.Abort();
            m_carvModel.BeginRequest(rgType, completeProcess, failProcess);
        }

        /// <summary>
        /// 请求驾车搜索对象(中断步行搜索和公交搜索对象上一次请求)
        /// </summary>
        /// <param name="rgType">指定驾车方式</param>
        /// <param name="completeProcess">执行完成后的操作</param>
        /// <param name="failProcess">执行失败后的操作,忽略OperationCanceledException</param>
        public void ContinueSearchCarRoute(RGType rgType, Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            m_busvModel.Abort();
            // Same bus abort as SearchCarRoute, then ContinueRequest is called on the car model
            // with the given RGType.
            m_carvModel.ContinueRequest(rgType, completeProcess, failProcess);
        }

        /// <summary>
        /// 终止请求路线搜索模型中各种搜索对象的当前请求(若无,不会进行操作)
        /// </summary>
        public void Abort()
        {
            // All three are aborted whichever search is active, in walk, bus, car order.
            m_walkvModel.Abort();
            m_busvModel.Abort();
            m_carvModel.Abort();
        }

        /// <summary>
        /// 清除驾车路线搜索界面数据
        /// </summary>
        public void ClearCarUIData()
        {
            // Goes through the Car property, which returns the same object as m_carvModel.
            Car.ClearState();
        }

        #region 路线搜索页面布局相关属性

        /// <summary>
        /// 路线搜索页面透视“规划路线”标题
        /// </summary>
        public string RouteHeader
        {
            // The layout texts and image paths below are constants; the class has no change
            // notification, and these values do not need one.
            get
            {
                return "规划路线";
            }
        }

        /// <summary>
        /// 路线搜索页面“设置起始点”文本内容
        /// </summary>
        public string SetStartPoint
        {
            get
            {
                return "设置起始点";
            }
        }

        /// <summary>
        /// 路线搜索页面“设置目的地”
        /// </summary>
        public string SetDestinationPoint
        {
            get
            {
                return "设置目的地";
            }
        }

        /// <summary>
        /// 路线搜索页面选择框“使用我的位置”
        /// </summary>
        public string UseMyLocation
        {
            get
            {
                return "使用我的位置";
            }
        }

        /// <summary>
        /// 路线搜索页面选择框“从地图上选择”
        /// </summary>
        public string SelectInMap
        {
            get
            {
                return "从地图上选择";
            }
        }

        /// <summary>
        /// 路线搜索页面“交换起始点和终点连接线图片”路径
        /// </summary>
        public string ExchangedImageUrl
        {
            get
            {
                // The exchange, start, end and selection icons all come from Images/Route in this
                // assembly.
                return "/Rendarix.View.ValdeVex;component/Images/Route/ExchangePoint.png";
            }
        }

        /// <summary>
        /// 路线搜索页面“起始点图片”路径
        /// </summary>
        public string StartIconUrl
        {
            get
            {
                return "/Rendarix.View.ValdeVex;component/Images/Route/StarPos.png";
            }
        }

        /// <summary>
        /// 路线搜索页面“目的地图片”路径
        /// </summary>
        public string EndIconUrl
        {
            get
            {
                return "/Rendarix.View.ValdeVex;component/Images/Route/DestPos.png";
            }
        }

        /// <summary>
        /// 路线搜索页面透视“使用我的位置”图片路径
        /// </summary>
        public string SelectMyLocationUrl
        {
            get
            {
                return "/Rendarix.View.ValdeVex;component/Images/Route/myLocation.png";
            }
        }

        /// <summary>
        /// 路线搜索页面透视“从地图上选择”图片路径
        /// </summary>
        public string SelectFromMapUrl
        {
            get
            {
                return "/Rendarix.View.ValdeVex;component/Images/Route/selectedInMap.png";
            }
        }

        #region 驾车方式文本

        /// <summary>
        /// 路线搜索页面“推荐路线”
        /// </summary>
        public string CommendCarRouteText
        {
            // Captions for the three driving modes; the chosen mode reaches the car model as the
            // RGType passed to SearchCarRoute or ContinueSearchCarRoute.
            get
            {
                return "推荐路线";
            }
        }

        /// <summary>
        /// 路线搜索页面“少走高速”
        /// </summary>
        public string AvoidHighWayText
        {
            get
            {
                return "少走高速";
            }
        }

        /// <summary>
        /// 路线搜索页面“距离优先”
        /// </summary>
        public string DistanceFirstText
        {
            get
            {
                return "距离优先";
            }
        }

        #endregion

        #endregion

        #endregion

        #region IDisposable 成员

        /// <summary>
        /// 释放各种搜索对象
        /// </summary>
        public void Dispose()
        {

            // Each child is disposed only if still set and then nulled, so a second Dispose does
            // nothing.
            if (m_walkvModel != null)
            {
                m_walkvModel.Dispose();
                m_walkvModel = null;
            }

            if (m_busvModel != null)
            {
                m_busvModel.Dispose();
                m_busvModel = null;
            }

            if (m_carvModel != null)
            {
                m_carvModel.Dispose();
                m_carvModel = null;
            }
        }

        #endregion
    }
}
