/*
 * Keeps the paged list of bus stations that match a fuzzy name search in one city, for binding.
 * BeginRequest resets the list and fetches page 1, and ContinueRequest fetches the next page with
 * the same city code and name, so it needs a BeginRequest first. Both pass the result through
 * GenerateCallback, which applies successes and resets state on the UI dispatcher under
 * m_modelLocker. MoreInfoVisibility and ProcessVisibility drive the more-results and progress
 * views, and after Dispose late results are dropped.
 */
namespace Rendarix.View.Common
{
    using System;
    using System.ComponentModel;
    using System.Threading;
    using Elnodor.LBS;
    using System.Collections.ObjectModel;
    using Elnodor.WindowsPhone.Net;
    using Elnodor.WindowsPhone;
    using System.Windows;
    
    /// <summary>
    /// 车站查询ViewModel
    /// </summary>
    public class StationSearchViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Page size of every request; together with the 1-based m_curPage it decides whether more
        /// pages remain.
        /// </summary>
        private const int PER_PAGE_COUNT = 32;

        /// <summary>
        /// 1-based number of the page last requested; it stays 0 until the first BeginRequest.
        /// </summary>
        private int m_curPage;

        /// <summary>
        /// True once ContinueRequest has run, until BeginRequest or a failure clears it; only then
        /// does a failure roll the page back.
        /// </summary>
        private bool m_isContinue;

        /// <summary>
        /// Search inputs saved by BeginRequest and reused by ContinueRequest.
        /// </summary>
        private string m_addrCode;

        private string m_stationName;

        private ObservableCollection<BusLineInfo.Station> m_busStationInfos;

        private Visibility m_MoreInfoVisibility;

        private Visibility m_ProcessVisibility;

        /// <summary>
        /// Taken by every dispatcher callback that changes the list or the visibilities.
        /// </summary>
        private object m_modelLocker = new object();


        public StationSearchViewModel(BusStationComponent busStationComponent)
        {
            this.BusStationComponent = busStationComponent;
            this.BusStationInfos = new ObservableCollection<BusLineInfo.Station>();
            this.MoreInfoVisibility = Visibility.Collapsed;
            this.ProcessVisibility = Visibility.Collapsed;
        }

        private BusStationComponent BusStationComponent { get; set; }


        public ObservableCollection<BusLineInfo.Station> BusStationInfos
        {
            get
            {
                return this.m_busStationInfos;
            }
            set
            {
                // Only a different reference raises the change, so assigning the same collection
                // again notifies nothing.
                if (this.m_busStationInfos != value)
                {
                    m_busStationInfos = value;

                    RaisePropertyChanged("BusStationInfos");
                }
            }
        }

        /// <summary>
        /// 更多视图现实情况
        /// </summary>
        public Visibility MoreInfoVisibility
        {
            get
            {
                return m_MoreInfoVisibility;
            }
            set
            {
                if (m_MoreInfoVisibility != value)
                {
                    m_MoreInfoVisibility = value;

                    RaisePropertyChanged("MoreInfoVisibility");
                }
            }
        }

        /// <summary>
        /// 进度视图的显示情况
        /// </summary>
        public Visibility ProcessVisibility
        {
            get
            {
                return m_ProcessVisibility;
            }
            set
            {
                if (m_ProcessVisibility != value)
                {
                    m_ProcessVisibility = value;

                    RaisePropertyChanged("ProcessVisibility");
                }
            }
        }

        /// <summary>
        /// 构造统一的请求成功回调方法
        /// </summary>
        /// <param name="completeProcess">成功时要执行的方法</param>
        /// <param name="failProcess">失败时要执行的方法</param>
        /// <returns></returns>
        private NetProtocolCallback<StationByFuzzyNameProtocol.Args, StationByFuzzyNameProtocol.Result> GenerateCallback(Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // The returned delegate handles one response. Successes are applied on the UI thread,
            // the four listed failure kinds reset state and report to failProcess, and any other
            // ResultType is ignored.
            return 
                (args, result) =>
                {
                    switch (result.ResultType)
                    {
                        case ProtocolResultType.Success:
                            PagedCollection<BusLineInfo.Station> stations = result.Content;
                            // List changes are queued to the UI dispatcher. A null list means
                            // Dispose has run, and the page is then discarded.
                            Deployment.Current.Dispatcher.BeginInvoke(
                                () =>
                                {
                                    lock (this.m_modelLocker)
                                    {
                                        if (this.BusStationInfos == null)
                                        {
                                            return;
                                        }
                                        foreach (BusLineInfo.Station item in stations)
                                        {
                                            this.BusStationInfos.Add(item);
                                        }
                                        //更多视图现实情况
                                        ProcessVisibility = Visibility.Collapsed;
                                        // For example, with TotalCount 70 the check after page 2
                                        // is 70 > 64, so More shows; after page 3 it is 70 > 96,
                                        // which is false, so More hides.
                                        if (stations.TotalCount > m_curPage * PER_PAGE_COUNT)
                                        {
                                            MoreInfoVisibility = Visibility.Visible;
                                        }
                                        else
                                        {
                                            MoreInfoVisibility = Visibility.Collapsed;
                                        }
                                        // completeProcess runs on the UI thread inside the lock,
                                        // after the list and visibilities are updated.
                                        completeProcess();
                                    }
                                });
                            break;
                        case ProtocolResultType.NoResult:
                            // FailProcessCore only queues its reset, while failProcess is called
                            // directly on the thread that delivers the result, so failProcess may
                            // run before the reset is applied.
                            FailProcessCore();
                            failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.NoResult, ProtocolResultType.NoResult));
                            break;
                        case ProtocolResultType.NetException:
                            FailProcessCore();
                            failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Exception, ProtocolResultType.NetException));
                            break;
                        case ProtocolResultType.Timeout:
                            FailProcessCore();
                            failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Timeout, ProtocolResultType.Timeout));
                            break;
                        case ProtocolResultType.Canceled:
                            FailProcessCore();
                            failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Canceled, ProtocolResultType.Canceled));
                            break;
                    }

                };
        }

        /// <summary>
        /// 失败后执行的统一方法
        /// </summary>
        private void FailProcessCore()
        {
            Deployment.Current.Dispatcher.BeginInvoke(
                        () =>
                        {
                            lock (this.m_modelLocker)
                            {
                                // Skipped after Dispose. A failed continuation undoes its page
                                // increment and shows More again, so the next ContinueRequest asks
                                // for the same page.
                                if (this.BusStationInfos != null)
                                {
                                    //续写并请求出错，显示更多视图
                                    if (m_isContinue)
                                    {
                                        m_isContinue = false;
                                        this.MoreInfoVisibility = Visibility.Visible;
                                        m_curPage--;
                                    }
                                    this.ProcessVisibility = Visibility.Collapsed;
                                }
                            }
                        });
        }

        /// <summary>
        /// 发送初次请求
        /// </summary>
        /// <param name="addrCode"></param>
        /// <param name="stationName"></param>
        /// <param name="completeProcess"></param>
        /// <param name="failProcess"></param>
        public void BeginRequest(string addrCode, string stationName, Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // Resets paging to page 1, clears earlier results and hides both More and progress, so
            // the first page shows no progress view.
            this.m_curPage = 1;
            this.m_isContinue = false;
            this.MoreInfoVisibility = Visibility.Collapsed;
            this.ProcessVisibility = Visibility.Collapsed;
            this.BusStationInfos.Clear();
            
            this.m_addrCode = addrCode;
            this.m_stationName = stationName;

            // Aborts whatever request is pending before sending the new one.
            BusStationComponent.Abort();
            BusStationComponent.AsyncRequest(
                new StationByFuzzyNameProtocol.Args()
                {
                    CityCode = m_addrCode,
                    StationName = m_stationName,
                    PageStart = m_curPage,
                    PageCount = PER_PAGE_COUNT
                },
                GenerateCallback(completeProcess, failProcess));
            
        }

        /// <summary>
        /// 发送续写请求
        /// </summary>
        /// <param name="completeProcess"></param>
        /// <param name="failProcess"></param>
        public void ContinueRequest(Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // Calling this before BeginRequest, while m_curPage is still 0, throws.
            if (this.m_curPage == 0)
            {
                throw new InvalidCastException("怎么可能会异常");
            }
            // Moves to the next page and marks it as a continuation so a failure can roll it back;
            // More hides and progress shows until the callback resets them.
            this.m_curPage++;
            this.m_isContinue = true;

            this.MoreInfoVisibility = Visibility.Collapsed;
            this.ProcessVisibility = Visibility.Visible;

            BusStationComponent.Abort();
            BusStationComponent.AsyncRequest(
                new StationByFuzzyNameProtocol.Args()
                {
                    CityCode = m_addrCode,
                    StationName = m_stationName,
                    PageStart = m_curPage,
                    PageCount = PER_PAGE_COUNT
                },
                GenerateCallback(completeProcess, failProcess));
        }

        /// <summary>
        /// Cancels a pending request without touching the list or the visibilities.
        /// </summary>
        public void Abort()
        {
            BusStationComponent.Abort();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // The event is cleared before the list is nulled, so that assignment notifies no
            // handler; queued callbacks then find the list null and return.
            this.PropertyChanged = null;
            BusStationInfos = null;
        }

        #endregion
    }
}
