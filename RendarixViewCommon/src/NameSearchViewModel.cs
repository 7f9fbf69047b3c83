/*
 * Runs a paged POI name search through a POIComponent and fills two bound collections: Poies with
 * the raw results, and UIPoies with display wrappers plus one trailing footer item that shows a
 * progress or "more" indicator. BeginRequest resets both lists, adds the footer and requests page
 * 1. ContinueRequest asks for the next page using the stored criteria. The shared callback adds
 * results on the UI thread under m_modelLocker, inserting each one before the footer, and then
 * updates the footer from the total count. Failures roll back a pending page and are reported to
 * the caller's failProcess; after Dispose sets Poies to null, late results are dropped.
 */
using Elnodor.LBS;
using Elnodor.WindowsPhone.Net;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;



namespace Rendarix.View.Common
{
    /// <summary>
    /// 名称检索的全部结果数据
    /// </summary>
    public class NameSearchViewModel : INotifyPropertyChanged, IDisposable
    {
        private const int PER_PAGE_COUNT = 32;//1页显示的个数(外部约定每次请求最大数量32)
        /// <summary>
        /// 搜索的请求模型
        /// </summary>
        private POIComponent POIComponent { get; set; }
        public NameSearchViewModel(POIComponent poiComponent)
        { 
            POIComponent = poiComponent;
        }

        /// <summary>
        /// True while a ContinueRequest page is pending. It tells FailProcessCore to undo the page
        /// increment and show the more link again.
        /// </summary>
        private bool m_isContinue = false;
        /// <summary>
        /// One-based number of the last page requested; it stays 0 until BeginRequest runs.
        /// </summary>
        private int m_curPage = 0;//页数
        /// <summary>
        /// Search criteria saved by BeginRequest so that ContinueRequest can repeat them for later
        /// pages.
        /// </summary>
        private string m_addrCode;
        private string m_poiName;
        private int m_longitude;
        private int m_latitude;
        private bool m_gpsEnable;
        /// <summary>
        /// POI对象集合
        /// </summary>
        private ObservableCollection<POI> m_Poies = new ObservableCollection<POI>();
        public ObservableCollection<POI> Poies
        {
            get { return m_Poies; }
            set
            {
                if (m_Poies != value) 
                { 
                    m_Poies = value; 
                    RaisePropertyChanged("Poies"); 
                }
            }
        }

        /// <summary>
        /// Guards the collections between the UI-thread result handlers and Dispose.
        /// </summary>
        private object m_modelLocker = new object();
        private ObservableCollection<POIForUI> m_PoiesEx = new ObservableCollection<POIForUI>();
        /// <summary>
        /// POIForUI对象集合
        /// </summary>
        public ObservableCollection<POIForUI> UIPoies
        {
            get { return m_PoiesEx; }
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
        /// 生成处理查询结果
        /// </summary>
        /// <param name="completeProcess"></param>
        /// <param name="failProcess"></param>
        /// <returns></returns>
        private NetProtocolCallback<SearchPoiCondition, POIProtocol.Result> GenerateProcessSearchResult(Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // Builds the callback for one request. completeProcess and failProcess are captured
            // per request, so each page reports to the actions passed with it.
            return new
            NetProtocolCallback<SearchPoiCondition, POIProtocol.Result>((condition, result) =>
            {
                switch (result.ResultType)
                {
                    case ProtocolResultType.Success:
                        // Success results are cast to CallbackResult of POICollection. The list
                        // updates are posted to the UI thread because the bound
                        // ObservableCollections are changed there.
                        POICollection poies = (result as CallbackNetProtocol.CallbackResult<POICollection>).Content;
                        Deployment.Current.Dispatcher.BeginInvoke(() =>
                        {
                            lock (m_modelLocker)
                            {
                                // Dispose sets m_Poies to null, so results arriving after disposal
                                // are dropped and completeProcess is not called.
                                if (m_Poies == null)
                                {
                                    return;
                                }
                                #region 查询数据
                                // The condition records whether GPS was on; only then is a
                                // direction computed from the request coordinates to each POI.
                                if (condition.GPSEnable)//是否需要与GPS进行匹配
                                {
                                    foreach (var item in poies.SearchPoies)
                                    {
                                        Poies.Add(item);
                                        // Inserting at Count - 1 keeps the footer item created in
                                        // BeginRequest as the last entry, so results appear above
                                        // it.
                                        UIPoies.Insert(UIPoies.Count - 1,
                                            new POIForUI
                                            {
                                                Poi = item,
                                                Direction = Elnodor.WindowsPhone.Location
                                              .CoordinateSystem
                                              .GetDirection(condition.LongValue, condition.LatValue, item.PoiLong, item.PoiLat)
                                            });
                                    }
                                }
                                else
                                {
                                    foreach (var item in poies.SearchPoies)
                                    {
                                        // Without GPS, each POI gets a distance of -1 and a fixed
                                        // direction value instead of a computed one.
                                        item.PoiDistance = -1;
                                        Poies.Add(item);
                                        UIPoies.Insert(UIPoies.Count - 1,
                                            new POIForUI
                                            {
                                                Poi = item,
                                                Direction = (Elnodor.WindowsPhone.Direction)255
                                            });
                                    }
                                }
                                #endregion
                                #region 更新“更多”处理的View
                                POIForUI pui = UIPoies[UIPoies.Count - 1];
                                pui.ProcessVisibility = Visibility.Collapsed;
                                // More pages remain when the total exceeds what has been requested
                                // so far. With TotalCount 70, page 2 covers 64 and shows the link,
                                // while page 3 covers 96 and hides it.
                                if (poies.TotalCount > m_curPage * PER_PAGE_COUNT)
                                {
                                    pui.MoreInfoVisibility = Visibility.Visible;
                                }
                                else
                                {
                                    pui.MoreInfoVisibility = Visibility.Collapsed;
                                } 
                                #endregion
                                
                                completeProcess();
                            }
                        });
                        break;
                    case ProtocolResultType.NoResult:
                        // On every failure kind the footer reset is queued first, then the caller
                        // is told with a matching message. FailProcessCore runs later on the UI
                        // thread, while failProcess runs at once on the callback's thread.
                        FailProcessCore();
                        failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.NoResult, ProtocolResultType.NoResult));
                        break;
                    case ProtocolResultType.Timeout:
                        FailProcessCore();
                        failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Timeout, ProtocolResultType.Timeout));
                        break;
                    case ProtocolResultType.NetException:
                        FailProcessCore();
                        failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Exception, ProtocolResultType.NetException));
                        break;
                    case ProtocolResultType.Canceled:
                        FailProcessCore();
                        failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Canceled, ProtocolResultType.Canceled));
                        break;
                }
            });
        }

        /// <summary>
        /// 处理失败（UI线程）
        /// </summary>
        private void FailProcessCore()
        {
            // Posted to the UI thread like the success path, and taken under the same lock.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                lock (m_modelLocker)
                {
                    if (UIPoies != null)
                    {
                        POIForUI pui = UIPoies[UIPoies.Count - 1];
                        // A failed continuation undoes the page increment and shows the more link
                        // again, so the same page can be asked for once more. A failed first page
                        // only hides the progress indicator.
                        if (m_isContinue)
                        {
                            m_isContinue = false;
                            pui.MoreInfoVisibility = Visibility.Visible;
                            m_curPage--;
                        }
                        pui.ProcessVisibility = Visibility.Collapsed;
                    }
                }
            });
        }

        /// <summary>
        /// 开始请求
        /// </summary>
        /// <param name="addrCode"></param>
        /// <param name="poiName"></param>
        /// <param name="longitude"></param>
        /// <param name="latitude"></param>
        /// <param name="gpsEnable"></param>
        /// <param name="completeProcess"></param>
        /// <param name="failProcess"></param>
        public void BeginRequest(string addrCode, string poiName, int longitude, int latitude, bool gpsEnable, Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // Starting over resets paging to page 1 and clears both lists, then adds a footer item
            // with all its parts collapsed.
            m_curPage = 1;
            m_isContinue = false;
            Poies.Clear();//清理数据
            UIPoies.Clear();//清理数据
            #region 生成UI数据模型的第一条数据
            POIForUI pui = new POIForUI
            {
                POIVisibility = Visibility.Collapsed,
                MoreInfoVisibility = Visibility.Collapsed,
                ProcessVisibility = Visibility.Collapsed
            };
            UIPoies.Add(pui);
            #endregion
            m_addrCode = addrCode;
            m_poiName = poiName;
            m_longitude = longitude;
            m_latitude = latitude;
            m_gpsEnable = gpsEnable;
            // Any request still running on the component is aborted before the new one is sent.
            POIComponent.Abort();
            POIComponent.AsyncRequest(SearchPoiCondition.GenerateCondition(POISearchType.名称搜索, m_addrCode, m_poiName, m_longitude, m_latitude, m_gpsEnable, 1, PER_PAGE_COUNT), GenerateProcessSearchResult(completeProcess, failProcess));
        }

        /// <summary>
        /// 继续请求（分页继续请求）
        /// </summary>
        /// <param name="completeProcess"></param>
        /// <param name="failProcess"></param>
        public void ContinueRequest(Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // Paging needs BeginRequest to have run first; while m_curPage is still 0 this throws
            // InvalidCastException.
            if (m_curPage == 0)//有些情况会导致这里异常
            {
                throw new System.InvalidCastException("怎么可能会异常");
            }
            // The page is advanced before the request is sent, and FailProcessCore lowers it again
            // if this page fails.
            m_curPage++;
            m_isContinue = true;
            POIForUI pui = UIPoies[UIPoies.Count - 1];
            // The footer swaps its more link for the progress indicator until the result or
            // failure handler collapses it.
            pui.MoreInfoVisibility = Visibility.Collapsed;
            pui.ProcessVisibility = Visibility.Visible;
            POIComponent.Abort();
            POIComponent.AsyncRequest(SearchPoiCondition.GenerateCondition(POISearchType.名称搜索, m_addrCode, m_poiName, m_longitude, m_latitude, m_gpsEnable, m_curPage, PER_PAGE_COUNT), GenerateProcessSearchResult(completeProcess, failProcess));
        }

        /// <summary>
        /// 停止搜索
        /// </summary>
        public void Abort()
        {
            POIComponent.Abort();
        }

        #region 数据绑定变化的处理
        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// 手动释放资源
        /// </summary>
        public void Dispose()
        {
            // Only Poies is cleared and set to null under the lock. The result handlers check it
            // so that late responses are ignored.
            lock (m_modelLocker)
            {
                if (m_Poies != null)
                {
                    m_Poies.Clear();
                    m_Poies = null;
                }
            }
        }
    }
}
