/*
 * Backs an around-search result list. It keeps two parallel lists: the raw POI results, and UI
 * entries whose last element is a footer whose visibilities show a loading indicator or a "more"
 * button. BeginRequest (either overload) and LoadReadyData reset to page 1, clear both lists and
 * append a fresh footer. They then either send an async page-1 request or fill the lists from
 * content already loaded. ContinueRequest moves to the next page and switches the footer to
 * loading. The callback built by GenerateCallback inserts results before the footer on the
 * dispatcher, and FailProcessCore undoes a failed page step.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using Elnodor.LBS;
using Elnodor.LBS.View;
using Elnodor.WindowsPhone.Net;

namespace Rendarix.View.Common
{
    /// <summary>
    /// 周边搜索UI绑定的ViewModel
    /// </summary>
    public class AroundFuncViewModel : INotifyPropertyChanged, IDisposable
    {
        // 传递的成员  Poies
        private ObservableCollection<POI> m_Poies = new ObservableCollection<POI>();

        // UI成员
        private ObservableCollection<POIForUI> m_PoiesEx = new ObservableCollection<POIForUI>();

        // 默认的一页搜索个数
        const int PER_PAGE_COUNT = 32;      //一页32个

        // 默认的搜索半径
        const int AROUND_RADIUS = 500;

        // 搜索接口实例
        private POIComponent POIComponent { get; set; }

        // 经纬度值
        private int LongValue { get; set; }
        /// <summary>
        /// Together with LongValue this is the search center; ContinueRequest reuses both for every
        /// later page, so they must be set by a BeginRequest or LoadReadyData first.
        /// </summary>
        private int LatValue { get; set; }

        // 当前页数
        private int m_curPage = 0;

        // POI
        private POI CurPoi { get; set; }

        // 是否继续请求 
        private bool m_isContinue = false;

        // 锁操纵
        private object m_modelLocker = new object();

        /// <summary>
        /// The component is shared by every request and by Abort; it is stored without a null
        /// check, so a null component fails only at the first request.
        /// </summary>
        public AroundFuncViewModel(POIComponent poiComponent)
        {
            POIComponent = poiComponent;             
        }

        /// <summary>
        /// 产生请求回调代理函数
        /// </summary>
        private NetProtocolCallback<SearchPoiCondition, POIProtocol.Result> GenerateCallback(Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // Runs once per response. Only the Success path is queued to the UI dispatcher.
            // Failure paths queue FailProcessCore but call failProcess directly on the thread
            // delivering the response, so failProcess may run before the footer is reset. A result
            // type not listed in the switch calls neither callback.
            return (args, result) =>
            {
                switch (result.ResultType)
                {
                    case ProtocolResultType.Success:
                        POICollection tmpPoics = result.Content;
                        Deployment.Current.Dispatcher.BeginInvoke(() =>
                        {
                            // Dispose nulls both lists, so a response that arrives after disposal
                            // returns here instead of adding to a dead model.
                            if (Poies == null || UIPoies == null)
                            {
                                return;
                            }

                            lock (m_modelLocker)
                            {
                                foreach (POI p in tmpPoics.SearchPoies)
                                {
                                    //当前点
                                    if (CurPoi != null && CurPoi.ID == p.ID)
                                    {
                                        // Skips the POI the search was centered on, so the origin
                                        // is not listed as one of its own neighbours.
                                        continue;
                                    }

                                    Poies.Add(p);
                                    // Inserting at Count - 1 keeps the footer last: with [footer],
                                    // the first result goes in at index 0, giving [p, footer].
                                    UIPoies.Insert(UIPoies.Count - 1, new POIForUI() { Poi = p });
                                }

                                POIForUI Processor = UIPoies[UIPoies.Count - 1];

                                Processor.ProcessVisibility = Visibility.Collapsed;
                                // The decision uses pages requested, not items shown. With
                                // TotalCount 40 on page 1, 40 > 32 shows "more"; on page 2, 40 >
                                // 64 is false, so it is hidden. A skipped center POI does not
                                // change this count.
                                if (tmpPoics.TotalCount > m_curPage * PER_PAGE_COUNT)
                                {
                                    Processor.MoreInfoVisibility = Visibility.Visible;
                                }
                                else
                                {
                                    Processor.MoreInfoVisibility = Visibility.Collapsed;
                                }
                            }

                            // Clearing the flag after success means a later failure on a fresh
                            // request will not step the page back.
                            m_isContinue = false;

                            // Called on the UI thread only after both lists and the footer reflect
                            // the new page.
                            completeProcess();
                        });

                        break;
                    case ProtocolResultType.NoResult:
                        FailProcessCore();

                        failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.NoResult, result.ResultType));
                        break;

                    case ProtocolResultType.Timeout:
                        FailProcessCore();

                        failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Timeout, result.ResultType));
                        break;
                    case ProtocolResultType.NetException:

                        FailProcessCore();

                        failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Exception, result.ResultType));
                        break;

                    case ProtocolResultType.Canceled:

                        FailProcessCore();
                        failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Canceled, result.ResultType));
                        break;
                }
            };
        }

        /// <summary>
        /// 异常处理核心流程
        /// </summary>
        private void FailProcessCore()
        {
            // Restores the footer after any failed response. If the failure followed
            // ContinueRequest, it shows "more" again and steps the page back, so a retry asks for
            // the same page: page 2 fails, goes back to 1, and the next ContinueRequest requests 2
            // again. After a failed first request only the loading indicator is hidden, and the
            // page stays at 1.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                lock (m_modelLocker)
                {
                    if (UIPoies != null)
                    {
                        // Relies on the footer added by BeginRequest or LoadReadyData being
                        // present as the last item.
                        POIForUI Processor = UIPoies[UIPoies.Count - 1];

                        if (m_isContinue)
                        {
                            m_isContinue = false;

                            Processor.MoreInfoVisibility = Visibility.Visible;
                            m_curPage--;
                        }

                        Processor.ProcessVisibility = Visibility.Collapsed;
                    }
                }
            });

        }

        /// <summary>
        /// 传入的数据
        /// </summary>
        public ObservableCollection<POI> Poies
        {
            get
            {
                return m_Poies;
            }
            set
            {
                // Notifies only when the collection reference changes; callbacks always append to
                // whatever collection is current when they run.
                if (m_Poies != value)
                {
                    m_Poies = value;
                    RaisePropertyChanged("Poies");
                }
            }
        }

        /// <summary>
        /// UI数据
        /// </summary>
        public ObservableCollection<POIForUI> UIPoies
        {
            get
            {
                return m_PoiesEx;
            }

            set
            {
                if (m_PoiesEx != value)
                {
                    m_PoiesEx = value;
                    RaisePropertyChanged("UIPoies");
                }
            }
        }

        /// <summary>
        /// 开始请求
        /// </summary>
        public void BeginRequest(POI poi, Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // 还原状态
            m_curPage = 1;
            m_isContinue = false;

            // Clearing both lists before adding the footer leaves exactly one footer in the UI
            // list.
            Poies.Clear();
            UIPoies.Clear();

            POIForUI addProcessor = new POIForUI()
            {
                POIVisibility = Visibility.Collapsed,
                MoreInfoVisibility = Visibility.Collapsed,
                ProcessVisibility = Visibility.Collapsed
            };

            UIPoies.Add(addProcessor);

            CurPoi = poi;
            LongValue = poi.PoiLong;
            LatValue = poi.PoiLat;

            // Cancels any outstanding request on the shared component before the new page-1
            // request is sent.
            POIComponent.Abort();

            // First page, 500 radius, 32 items per page.
            POIComponent.AsyncRequest(SearchPoiCondition.GenerateCondition(POISearchType.周边搜索, LongValue, LatValue, AROUND_RADIUS, 1, PER_PAGE_COUNT), GenerateCallback(completeProcess, failProcess));
        }

        /// <summary>
        /// 开始请求
        /// </summary>
        public void BeginRequest(int longValue, int latValue, Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // 还原状态
            m_curPage = 1;
            m_isContinue = false;

            Poies.Clear();
            UIPoies.Clear();

            POIForUI addProcessor = new POIForUI()
            {
                POIVisibility = Visibility.Collapsed,
                MoreInfoVisibility = Visibility.Collapsed,
                ProcessVisibility = Visibility.Collapsed
            };

            UIPoies.Add(addProcessor);

            LongValue = longValue;
            LatValue = latValue;

            POIComponent.Abort();

            POIComponent.AsyncRequest(SearchPoiCondition.GenerateCondition(POISearchType.周边搜索, LongValue, LatValue, AROUND_RADIUS, 1, PER_PAGE_COUNT), GenerateCallback(completeProcess, failProcess));
        }

        /// <summary>
        /// 加载图寄存完成的数据
        /// </summary>
        public void LoadReadyData(POICollection content, POI centerPoi)
        {
            // 还原状态
            m_curPage = 1;
            m_isContinue = false;

            CurPoi = centerPoi;
            LongValue = centerPoi.PoiLong;
            LatValue = centerPoi.PoiLat;

            Poies.Clear();
            UIPoies.Clear();

            POIForUI addProcessor = new POIForUI()
            {
                POIVisibility = Visibility.Collapsed,
                MoreInfoVisibility = Visibility.Collapsed,
                ProcessVisibility = Visibility.Collapsed
            };

            UIPoies.Add(addProcessor);

            // Fills the lists on the dispatcher from content already fetched. Null content leaves
            // only the empty footer. No center POI is filtered here.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (content == null)
                {
                    return;
                }

                foreach (POI p in content.SearchPoies)
                {
                    Poies.Add(p);
                    UIPoies.Insert(UIPoies.Count - 1, new POIForUI() { Poi = p });
                }

                POIForUI Processor = UIPoies[UIPoies.Count - 1];

                Processor.ProcessVisibility = Visibility.Collapsed;
                // The same paging test as the callback, always against page 1, e.g. TotalCount 33
                // > 32 shows "more".
                if (content.TotalCount > m_curPage * PER_PAGE_COUNT)
                {
                    Processor.MoreInfoVisibility = Visibility.Visible;
                }
                else
                {
                    Processor.MoreInfoVisibility = Visibility.Collapsed;
                }
            });
        }

        /// <summary>
        /// 继续请求请求
        /// </summary>
        public void ContinueRequest(Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // m_curPage is 0 until a reset sets it to 1, so calling this before any BeginRequest
            // or LoadReadyData throws.
            if (m_curPage == 0)
            {
                throw new InvalidCastException("怎么可能会异常");
            }

            m_curPage++;
            m_isContinue = true;

            // The footer switches from the "more" button to the loading indicator until the
            // callback or FailProcessCore resets it.
            POIForUI Processor = UIPoies[UIPoies.Count - 1];

            Processor.MoreInfoVisibility = Visibility.Collapsed;
            Processor.ProcessVisibility = Visibility.Visible;

            POIComponent.AsyncRequest(SearchPoiCondition.GenerateCondition(POISearchType.周边搜索, LongValue, LatValue, AROUND_RADIUS, m_curPage, PER_PAGE_COUNT), GenerateCallback(completeProcess, failProcess));
        }

        public void Abort()
        {
            POIComponent.Abort();
        }

        #region property change interface实现
        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string propertyName)
        {
            // Copying the handler to a local first means an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region IDispose接口
        /// <summary>
        /// Drops all PropertyChanged subscribers, then clears and nulls both lists. Pending
        /// dispatcher work then sees null and returns, but BeginRequest, ContinueRequest and
        /// LoadReadyData must not be called afterwards.
        /// </summary>
        public virtual void Dispose()
        {
            PropertyChanged = null;

            if (m_Poies != null)
            {
                m_Poies.Clear();

                m_Poies = null;
            }

            if (m_PoiesEx != null)
            {
                m_PoiesEx.Clear();

                m_PoiesEx = null;
            }
        }
        #endregion
    }
}
