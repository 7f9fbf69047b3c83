/*
 * Runs paged bus-line searches, either by fuzzy line name or by station name, through
 * BusComponentEx and fills BusLineInfos for binding. For each page, a brief-list request appends
 * up to 32 entries to m_tempInfo. The detail callbacks then fetch those entries one at a time by
 * Guid and replace each one in place at m_lineIndex. When the last entry has been replaced, the UI
 * thread appends that page to BusLineInfos, sets the more-button visibility, clears m_requesting
 * and calls completeProcess. BeginRequest and BeginRequestStation reset all state and ask for page
 * 1. ContinueRequest asks for the next page of whichever search ran last. Every failure goes
 * through FailProcessCore and then failProcess.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using Elnodor.LBS;
using Elnodor.WindowsPhone.Net;

namespace Rendarix.View.Common
{
    public class VehicleSearchViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Records which kind of brief request ContinueRequest must repeat; the two Begin methods
        /// set it.
        /// </summary>
        private enum SearchType
        {
            路线 = 0,
            站点 = 1,
        }

        /// <summary>
        /// Sent as PageCount. It also fixes where each page starts in m_tempInfo: page n begins at
        /// index (n - 1) * 32.
        /// </summary>
        private const int PER_PAGE_COUNT = 32;

        #region 成员变量

        /// <summary>
        /// Set to 1 by each Begin call and raised by ContinueRequest; it is 0 only before the first
        /// Begin, which ContinueRequest rejects.
        /// </summary>
        private int m_curPage;  //当前正在搜索的页号
        /// <summary>
        /// True only while a continued page is pending; FailProcessCore rolls back a page only when
        /// it is set.
        /// </summary>
        private bool m_isContinue;    //是否从继续查询得到新数据
        private string m_addrCode;   //搜索使用的城市代码
        private string m_lineName;   //搜索的公交路线名
        private string m_stationName;   //搜索的公交站名
        /// <summary>
        /// Set by the Begin methods and cleared on completion or failure; while it is set, a Begin
        /// call with the same city and name is skipped.
        /// </summary>
        private bool m_requesting = false; //是否正在请求
        /// <summary>
        /// Index in m_tempInfo of the next entry whose details are to be fetched, which equals the
        /// number of entries already replaced with detailed data.
        /// </summary>
        private int m_lineIndex;        // 当前公交线返回的次数
        /// <summary>
        /// TotalCount from the latest brief reply; the UI step compares it with m_curPage * 32 to
        /// decide whether more pages exist.
        /// </summary>
        private int m_infoCount;        // 当前公交线名返回的数量
        private SearchType m_currentType;   //查询类型
        /// <summary>
        /// Taken only in the detail-success path, around the m_tempInfo update and the next
        /// request.
        /// </summary>
        private object m_modelLocker = new object(); // 供模型更新时加锁用
        /// <summary>
        /// Holds the entries of every page requested so far, first as brief items and then replaced
        /// in place by detailed ones; BusLineInfos receives them page by page.
        /// </summary>
        private List<BusLineInfo> m_tempInfo = new List<BusLineInfo>();
        
        #endregion

        #region 构造函数
        /// <summary>
        /// No request is started here; both buttons start Collapsed and the result list starts
        /// empty.
        /// </summary>
        public VehicleSearchViewModel(BusComponentEx busComponentEx)
        {
            this.BusComponentEx = busComponentEx;
            this.BusLineInfos = new ObservableCollection<BusLineInfo>();
            this.MoreInfoVisibility = System.Windows.Visibility.Collapsed;
            this.ProcessVisibility = System.Windows.Visibility.Collapsed;
        }
        #endregion
        #region Model层属性
        /// <summary>
        /// Every network request and abort in this class goes through this component.
        /// </summary>
        private BusComponentEx BusComponentEx { get; set; }

        private ObservableCollection<BusLineInfo> m_busLineInfos;
        /// <summary>
        /// 搜索公交线路的简要可见集合
        /// </summary>
        public ObservableCollection<BusLineInfo> BusLineInfos
        {
            get { return m_busLineInfos; }
            set
            {
                // Notification fires only when a different collection instance is assigned.
                if (this.m_busLineInfos != value)
                {
                    this.m_busLineInfos = value;
                    RaisePropertyChanged("BusLineInfos");
                }
            }
        }

        private Visibility m_MoreInfoVisibility;
        /// <summary>
        /// 获取更多信息按钮的可见性
        /// </summary>
        public Visibility MoreInfoVisibility
        {
            get { return m_MoreInfoVisibility; }
            set
            {
                if (m_MoreInfoVisibility != value)
                {
                    m_MoreInfoVisibility = value;
                    this.RaisePropertyChanged("MoreInfoVisibility");
                }
            }
        }

        private Visibility m_ProcessVisibility;
        public Visibility ProcessVisibility
        {
            get { return m_ProcessVisibility; }
            set
            {
                if (m_ProcessVisibility != value)
                {
                    m_ProcessVisibility = value;
                    RaisePropertyChanged("ProcessVisibility");
                }
            }
        }

        #endregion

        /// <summary>
        /// Builds the brief request from the saved city code and line name, with the current page
        /// number as PageStart. The reply is handled by the callback from GenerateNameCallback,
        /// which carries the caller's delegates forward.
        /// </summary>
        private void CallBusLineByFuzzyName(Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            BusLineByFuzzyNameProtocol.Args args = new BusLineByFuzzyNameProtocol.Args();
            args.CityCode = this.m_addrCode;
            args.LineName = this.m_lineName;
            args.PageStart = this.m_curPage;
            args.PageCount = PER_PAGE_COUNT;

            this.BusComponentEx.AsyncRequestLineName(args, this.GenerateNameCallback(completeProcess, failProcess));
            return;
        }

        /// <summary>
        /// Same as the line-name request, but uses the saved station name and the station protocol.
        /// </summary>
        private void CallBusLineByStationName(Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            BusLineByStationProtocol.Args args = new BusLineByStationProtocol.Args();
            args.CityCode = this.m_addrCode;
            args.StationName = this.m_stationName;
            args.PageStart = this.m_curPage;
            args.PageCount = PER_PAGE_COUNT;

            this.BusComponentEx.AsyncRequestStation(args, this.GenerateStationCallback(completeProcess, failProcess));
            return;
        }

        #region 回调函数
        /// <summary>
        /// 建立查询路线回调
        /// </summary>
        /// <param name="completeProcess"></param>
        /// <param name="failProcess"></param>
        /// <returns></returns>
        private NetProtocolCallback<BusLineByFuzzyNameProtocol.Args,
                                    BusLineByFuzzyNameProtocol.Result> GenerateNameCallback(
                                                                        Action completeProcess,
                                                                        Action<object, RequestExceptionEventArgs> failProcess)
        {
            // On Success, the brief entries are appended and the detail chain starts at
            // m_lineIndex. For example, on page 2, m_lineIndex is already 32; if 20 entries
            // arrive, m_tempInfo holds 52 items and entry 32 is requested first.
            NetProtocolCallback<BusLineByFuzzyNameProtocol.Args, BusLineByFuzzyNameProtocol.Result>
                Callback = delegate(BusLineByFuzzyNameProtocol.Args args,
                                    BusLineByFuzzyNameProtocol.Result result)
                {
                    switch (result.ResultType)
                    {
                        case ProtocolResultType.Success:
                            {
                                #region 查询成功
                                foreach (BusLineInfo busLine in result.Content)
                                {
                                    m_tempInfo.Add(busLine);
                                }
                                // Overwritten on every brief reply, so the more-button decision
                                // uses the total from the latest page.
                                m_infoCount = result.Content.TotalCount;
                                //请求公交总线
                                if (this.m_lineIndex < m_tempInfo.Count)
                                {
                                    BusLineByGuidProtocol.Args lineArgs = new BusLineByGuidProtocol.Args();
                                    lineArgs.Guid = m_tempInfo[this.m_lineIndex].Guid.ToString();
                                    this.BusComponentEx.AsyncRequestGuid(lineArgs, this.GenerateLineCallback(completeProcess, failProcess));
                                }
                            }
                            break;
                            #endregion
                        case ProtocolResultType.NoResult:
                            {
                                #region 网络返回消息无结果
                                // Each failure type first resets state in FailProcessCore and then
                                // reports a matching message to failProcess. That call runs on the
                                // thread delivering the reply, not through the Dispatcher.
                                FailProcessCore();
                                failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.NoResult,
                                                                            ProtocolResultType.NoResult));
                            }
                            return;
                            #endregion
                        case ProtocolResultType.NetException:
                            {
                                #region 网络返回消息产生异常
                                {
                                    FailProcessCore();
                                    failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Exception,
                                                                                ProtocolResultType.NetException));
                                }
                            }
                            return;
                            #endregion
                        case ProtocolResultType.Timeout:
                            {
                                #region 网络请求消息超时
                                {
                                    FailProcessCore();
                                    failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Timeout,
                                                                                ProtocolResultType.Timeout));
                                }
                            }
                            return;
                            #endregion
                        // Cancellation is reported to failProcess the same way as the other
                        // failures.
                        case ProtocolResultType.Canceled:
                            {
                                #region 网络请求被取消
                                {
                                    FailProcessCore();
                                    failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Canceled,
                                                                                ProtocolResultType.Canceled));
                                }
                            }
                            break;
                            #endregion
                        // Result types not listed above are ignored, and neither delegate is
                        // called.
                        default:
                            break;
                    }
                };
            return Callback;
        }

        /// <summary>
        /// 建立查询站点回调
        /// </summary>
        /// <param name="completeProcess"></param>
        /// <param name="failProcess"></param>
        /// <returns></returns>
        private NetProtocolCallback<BusLineByStationProtocol.Args,
                                    BusLineByStationProtocol.Result> GenerateStationCallback(
                                                                        Action completeProcess,
                                                                        Action<object, RequestExceptionEventArgs> failProcess)
        {
            // Handles the station reply exactly as the line-name callback handles its reply: it
            // appends entries, stores the total and starts the detail chain.
            NetProtocolCallback<BusLineByStationProtocol.Args, BusLineByStationProtocol.Result>
                Callback = delegate(BusLineByStationProtocol.Args args,
                                    BusLineByStationProtocol.Result result)
                {
                    switch (result.ResultType)
                    {
                        case ProtocolResultType.Success:
                            {
                                #region 查询成功
                                foreach (BusLineInfo busLine in result.Content)
                                {
                                    m_tempInfo.Add(busLine);
                                }
                                // As with the line-name callback, the stored total is replaced by
                                // the latest page's count.
                                m_infoCount = result.Content.TotalCount;
                                //请求公交总线
                                if (this.m_lineIndex < m_tempInfo.Count)
                                {
                                    BusLineByGuidProtocol.Args lineArgs = new BusLineByGuidProtocol.Args();
                                    lineArgs.Guid = m_tempInfo[this.m_lineIndex].Guid.ToString();
                                    this.BusComponentEx.AsyncRequestGuid(lineArgs, this.GenerateLineCallback(completeProcess, failProcess));
                                }
                            }
                            break;
                            #endregion
                        case ProtocolResultType.NoResult:
                            {
                                #region 网络返回消息无结果
                                FailProcessCore();
                                failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.NoResult,
                                                                            ProtocolResultType.NoResult));
                            }
                            return;
                            #endregion
                        case ProtocolResultType.NetException:
                            {
                                #region 网络返回消息产生异常
                                {
                                    FailProcessCore();
                                    failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Exception,
                                                                                ProtocolResultType.NetException));
                                }
                            }
                            return;
                            #endregion
                        case ProtocolResultType.Timeout:
                            {
                                #region 网络请求消息超时
                                {
                                    FailProcessCore();
                                    failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Timeout,
                                                                                ProtocolResultType.Timeout));
                                }
                            }
                            return;
                            #endregion
                        case ProtocolResultType.Canceled:
                            {
                                #region 网络请求被取消
                                {
                                    FailProcessCore();
                                    failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Canceled,
                                                                                ProtocolResultType.Canceled));
                                }
                            }
                            break;
                            #endregion
                        default:
                            break;
                    }
                };
            return Callback;
        }

        /// <summary>
        /// 建立获取公交线条目回调
        /// </summary>
        /// <param name="completeProcess"></param>
        /// <param name="failProcess"></param>
        /// <returns></returns>
        private NetProtocolCallback<BusLineByGuidProtocol.Args,
                                    BusLineByGuidProtocol.Result> GenerateLineCallback(
                                                                        Action completeProcess,
                                                                        Action<object, RequestExceptionEventArgs> failProcess)
        {
            // Each detail reply replaces one entry and then asks for the next one, so a full page
            // of 32 takes 32 sequential requests. Only after the last entry is the page published
            // on the UI thread.
            NetProtocolCallback<BusLineByGuidProtocol.Args, BusLineByGuidProtocol.Result>
                Callback = delegate(BusLineByGuidProtocol.Args args,
                                    BusLineByGuidProtocol.Result result)
                {
                    switch (result.ResultType)
                    {
                        case ProtocolResultType.Success:
                            {
                                #region 查询成功
                                // The lock keeps the emptiness check, the in-place replacement and
                                // the next request together as one step against other holders of
                                // m_modelLocker.
                                lock (m_modelLocker)
                                {
                                    // A Begin call clears m_tempInfo, so a late detail reply from
                                    // an older search is dropped here; the break leaves both the
                                    // lock and the switch.
                                    if (m_tempInfo.Count == 0)
                                    {//中间过程数组被清空，跳过
                                        break;
                                    }
                                    //更新中间存储数组
                                    m_tempInfo[m_lineIndex++] = result.Content;
                                    // After the replacement, m_lineIndex points at the next
                                    // pending entry; the chain stops once it reaches Count.
                                    if (this.m_lineIndex < m_tempInfo.Count)
                                    {
                                        //继续请求公交总线
                                        BusLineByGuidProtocol.Args lineArgs = new BusLineByGuidProtocol.Args();
                                        lineArgs.Guid = m_tempInfo[m_lineIndex].Guid.ToString();
                                        this.BusComponentEx.AsyncRequestGuid(lineArgs, this.GenerateLineCallback(completeProcess, failProcess));
                                    }
                                    else
                                    {
                                        //跨线程提交更新到Dispatcher中(UI线程)，end
                                        Deployment.Current.Dispatcher.BeginInvoke(() =>
                                        {
                                            // Dispose sets the collection to null, so a completion
                                            // that arrives afterwards does nothing.
                                            if (this.BusLineInfos == null)
                                            {
                                                return;
                                            }
                                            ProcessVisibility = Visibility.Collapsed;

                                            // With a total of 70: page 1 compares 70 > 32 and
                                            // shows the button, page 2 compares 70 > 64 and shows
                                            // it, and page 3 compares 70 > 96 and hides it.
                                            if (m_infoCount > m_curPage * PER_PAGE_COUNT)
                                            {
                                                //按钮可见性
                                                MoreInfoVisibility = Visibility.Visible;
                                            }
                                            else
                                            {
                                                MoreInfoVisibility = Visibility.Collapsed;
                                            }
                                            //更新最终数组
                                            for (int i = (m_curPage - 1) * PER_PAGE_COUNT; i < m_tempInfo.Count; i++)
                                            {
                                                // Appends only the current page's slice, from
                                                // (m_curPage - 1) * 32 to the end; for example, page
                                                // 2 adds indexes 32 and up. m_curPage is read when
                                                // this runs on the UI thread.
                                                BusLineInfos.Add(this.m_tempInfo[i]);
                                            }

                                            // This is the only place m_requesting is cleared after
                                            // a successful search.
                                            this.m_requesting = false;
                                            //移出进度条
                                            completeProcess();
                                        });
                                    }
                                }
                            }
                            break;
                            #endregion
                        // Detail failures are handled like brief failures: FailProcessCore, then
                        // failProcess on the reply's thread.
                        case ProtocolResultType.NoResult:
                            {
                                #region 网络返回消息无结果
                                {
                                    FailProcessCore();
                                    failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.NoResult,
                                                                                ProtocolResultType.NoResult));
                                }
                            }
                            break;
                            #endregion
                        case ProtocolResultType.Timeout:
                            {
                                #region 网络请求消息超时
                                {
                                    FailProcessCore();
                                    failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Timeout,
                                                                                ProtocolResultType.Timeout));
                                }
                            }
                            break;
                            #endregion
                        case ProtocolResultType.NetException:
                            {
                                #region 网络返回消息产生异常
                                {
                                    FailProcessCore();
                                    failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Exception,
                                                                                ProtocolResultType.NetException));
                                }
                            }
                            break;
                            #endregion
                        case ProtocolResultType.Canceled:
                            {
                                #region 网络请求被取消
                                {
                                    FailProcessCore();
                                    failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Canceled,
                                                                                ProtocolResultType.Canceled));
                                }
                            }
                            break;
                            #endregion
                        default:
                            break;
                    }
                };
            return Callback;
        }
        #endregion

        /// <summary>
        /// Resets request state after a failed reply. For a failed continue, it removes the failed
        /// page's entries from m_tempInfo and steps m_curPage back, so the more button asks for the
        /// same page again. For a first page, only m_requesting is cleared.
        /// </summary>
        private void FailProcessCore()
        {
            // The rollback runs only for a continued page and only while BusLineInfos has not been
            // dropped by Dispose; a failed first page just clears m_requesting.
            if (this.BusLineInfos != null && this.m_isContinue)
            {
                // A failed page 2 sets m_lineIndex to 32 and removes the entries from 32 on, none
                // if its brief reply never came.
                this.m_lineIndex = (this.m_curPage - 1) * PER_PAGE_COUNT;
                m_tempInfo.RemoveRange(this.m_lineIndex, m_tempInfo.Count - this.m_lineIndex);
                this.m_isContinue = false;
                this.m_curPage--;
                // The visibility changes go through the Dispatcher because this method runs on the
                // network callback's thread.
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    MoreInfoVisibility = Visibility.Visible;
                    ProcessVisibility = Visibility.Collapsed;
                });
            }
            this.m_requesting = false;
        }

        /// <summary>
        /// 开始首次请求
        /// </summary>
        /// <param name="addrCode"></param>
        /// <param name="lineName"></param>
        /// <param name="completeProcess"></param>
        /// <param name="failProcess"></param>
        public void BeginRequest(string addrCode, string lineName,
            Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // The search type is set before the duplicate check, so even a skipped call decides
            // which search ContinueRequest repeats.
            m_currentType = SearchType.路线;
            // A repeated request while one is still running decrements the global progress
            // indicator and returns without calling either delegate.
            if (m_requesting && this.m_addrCode == addrCode && this.m_lineName == lineName)
            {//如果正在请求查询以及查询串都没有变化，那么跳过这次查询
                GlobalProgressIndicator.Decrement();
                return;
            }
            this.m_requesting = true;
            //停止之前的查询
            this.BusComponentEx.AbortGuidProtocol();
            this.BusComponentEx.Abort();
            // After this reset, m_tempInfo is empty, m_lineIndex is 0, m_curPage is 1 and
            // m_isContinue is false; the detail callbacks rely on these values.
            m_tempInfo.Clear();
            this.m_lineIndex = 0;
            this.m_curPage = 1;
            this.m_isContinue = false;
            // 隐藏按钮
            this.MoreInfoVisibility = Visibility.Collapsed;
            this.ProcessVisibility = Visibility.Collapsed;
            //清除记录
            this.BusLineInfos.Clear();
            //保存查询参数
            this.m_addrCode = addrCode;
            // The city code and name are saved here because both the duplicate check and
            // ContinueRequest reuse them.
            this.m_lineName = lineName;
            //请求数据
            this.CallBusLineByFuzzyName(completeProcess, failProcess);
        }

        /// <summary>
        /// 开始首次站点请求
        /// </summary>
        /// <param name="addrCode"></param>
        /// <param name="stationName"></param>
        /// <param name="completeProcess"></param>
        /// <param name="failProcess"></param>
        public void BeginRequestStation(string addrCode, string stationName,
            Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // Mirrors BeginRequest for stations, but aborts the station protocol and the general
            // request instead of the Guid protocol.
            m_currentType = SearchType.站点;
            if (m_requesting && this.m_addrCode == addrCode && this.m_stationName == stationName)
            {//如果正在请求查询以及查询串都没有变化，那么跳过这次查询
                GlobalProgressIndicator.Decrement();
                return;
            }
            this.m_requesting = true;
            //停止之前的查询
            this.BusComponentEx.AbortStationProtocol();
            this.BusComponentEx.Abort();
            m_tempInfo.Clear();
            this.m_lineIndex = 0;
            this.m_curPage = 1;
            this.m_isContinue = false;
            // 隐藏按钮
            this.MoreInfoVisibility = Visibility.Collapsed;
            this.ProcessVisibility = Visibility.Collapsed;
            //清除记录
            this.BusLineInfos.Clear();
            //保存查询参数
            this.m_addrCode = addrCode;
            // The station name is kept separately from the line name, so switching search types
            // does not overwrite the other query.
            this.m_stationName = stationName;
            //请求数据
            this.CallBusLineByStationName(completeProcess, failProcess);
        }

        /// <summary>
        /// 继续请求更多模式
        /// </summary>
        /// <param name="completeProcess"></param>
        /// <param name="failProcess"></param>
        public void ContinueRequest(Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // m_curPage is 0 only if no Begin call has happened yet; in that case an
            // InvalidCastException is thrown.
            if (this.m_curPage == 0)
            {
                throw new System.InvalidCastException("怎么可能会异常");
            }

            // The page number is raised before the request, so the next page is asked for; if that
            // page fails, FailProcessCore lowers it again.
            this.m_curPage++;
            this.m_isContinue = true;
            this.MoreInfoVisibility = Visibility.Collapsed;
            this.ProcessVisibility = Visibility.Visible;
            // The search type saved by the last Begin call picks which brief request is sent again
            // with the new page number.
            switch (m_currentType)
            {
                case SearchType.路线:
                    {//中止上次查询
                        this.BusComponentEx.Abort();
                        this.BusComponentEx.AbortGuidProtocol();
                        this.CallBusLineByFuzzyName(completeProcess, failProcess);
                    }
                    return;
                case SearchType.站点:
                    {
                        this.BusComponentEx.Abort();
                        this.BusComponentEx.AbortStationProtocol();
                        this.CallBusLineByStationName(completeProcess, failProcess);
                    }
                    return;
                default:
                    // SearchType has only two values, both handled above; any other value throws
                    // ArgumentNullException.
                    throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// 终止所有请求并退出
        /// </summary>
        public void Abort()
        {
            // Only the pending requests are stopped; m_requesting, the page state and the
            // visibilities keep their values.
            this.BusComponentEx.Abort();
            this.BusComponentEx.AbortGuidProtocol();
            this.BusComponentEx.AbortStationProtocol();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Subscribers are removed and the collection field is set to null without a change
        /// notification. Pending requests are not aborted here; their UI-thread completion sees the
        /// null collection and returns.
        /// </summary>
        public void Dispose()
        {
            this.PropertyChanged = null;
            this.m_busLineInfos = null;
        }
    }
}
