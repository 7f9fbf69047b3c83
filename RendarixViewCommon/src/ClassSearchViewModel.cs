/*
 * Runs paged nearby-POI searches by name, activity code or category code, and keeps two bound
 * lists: the raw POIs, and UI rows that also carry a direction from the search origin. Each of the
 * four Begin methods resets paging, clears both lists and adds one trailing placeholder row. That
 * row's visibility flags show either a "more" link or a progress indicator, and results go in
 * ahead of it. ContinueRequest repeats the last search kind for the next page. The callback from
 * GenerateCallback fills the lists and updates the placeholder on the dispatcher under a lock,
 * rolling the page back if a continuation fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using Elnodor.LBS;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Net;
using Elnodor.WindowsPhone.Location;

using System.Windows;


namespace Rendarix.View.Common
{
    public class ClassSearchViewModel : INotifyPropertyChanged,IDisposable
    {
        /// <summary>
        /// Holds the current 1-based page once a search starts; 0 means no search has begun, which
        /// ContinueRequest rejects. A failed continuation decrements it back to the last page that
        /// loaded.
        /// </summary>
        private int m_curPage = 0;
        /// <summary>
        /// Sent as DisplayCount, and multiplied by the page number in the success callback to
        /// decide whether more results remain.
        /// </summary>
        private const int PER_PAGE_COUNT = 32;
        /// <summary>
        /// Sent as the Ratius of every search condition built here.
        /// </summary>
        private const int AROUND_RADIUS = 2000;
        /// <summary>
        /// Set only by ContinueRequest and cleared by the Begin methods or by FailProcessCore. It
        /// tells FailProcessCore to undo the page increment and show the "more" link again.
        /// </summary>
        private bool m_isContinue = false;

        /// <summary>
        /// Serialises the list and placeholder updates made inside dispatcher callbacks.
        /// </summary>
        Object m_modelLocker = new object();
        private ObservableCollection<POI> m_Poies = new ObservableCollection<POI>();
        private ObservableCollection<POIForUI> m_PoiesEx = new ObservableCollection<POIForUI>();

        private string m_activityType;

        private string m_poiTypeCode;
        private string m_poiName;

        /// <summary>
        /// The search origin, reused for later pages and as the reference point when computing each
        /// result's direction.
        /// </summary>
        private int m_currentLong;
        private int m_currentLat;

        /// <summary>
        /// Records which of the three request kinds ContinueRequest must repeat;
        /// BeginRequestByClass and BeginRequest both set 分类.
        /// </summary>
        private RequestType m_currentType;
        private enum RequestType
        {
            活动,
            分类,
            名称,
        }

        /// <summary>
        /// Collapses the child rows of every category entry in Codes that has children, so the
        /// category list starts folded.
        /// </summary>
        public ClassSearchViewModel(POIComponent poiComponent, Screen screen)
        {
            this.POIComponent = poiComponent;
            this.Screen = screen;
            foreach (POITypeItemForUI item in this.Codes)
            {
                if (item.HasChild)
                {
                    item.ChildVisibility = Visibility.Collapsed;
                }
            }
        }

        private POIComponent POIComponent { get; set; }
        private Screen Screen { get; set; }

        public ObservableCollection<POI> Poies
        {
            get
            {
                return this.m_Poies;
            }
            set
            {
                if (this.m_Poies != value)
                {
                    this.m_Poies = value;
                    this.RaisePropertyChanged("Poies");
                }
            }
        }

        public ObservableCollection<POIForUI> UIPoies
        {
            get
            {
                return this.m_PoiesEx;
            }
            set
            {
                if (this.m_PoiesEx != value)
                {
                    this.m_PoiesEx = value;
                    this.RaisePropertyChanged("UIPoies");
                }
            }
        }

        public IList<POITypeItemForUI> Codes
        {
            get
            {
                return ClassCode.ClassList;
            }
        }

        /// <summary>
        /// Builds the protocol callback shared by first-page and continuation requests. Only the
        /// success path touches the lists, through the dispatcher. Every failure kind first resets
        /// the placeholder through FailProcessCore and then reports an error carrying the matching
        /// message and result type.
        /// </summary>
        private NetProtocolCallback<SearchPoiCondition, POIProtocol.Result> GenerateCallback(Action completeProcess, Action<Object, RequestExceptionEventArgs> failProcess)
        {
            return (args, result) =>
            {
                switch (result.ResultType)
                {
                    case ProtocolResultType.Success:
                        POICollection found = result.Content;
                        // The result may arrive off the UI thread, so the bound collections are
                        // changed only inside a dispatcher call; completeProcess also runs there,
                        // after the lists are updated.
                        Deployment.Current.Dispatcher.BeginInvoke(() =>
                        {
                            lock (this.m_modelLocker)
                            {
                                // Dispose sets the lists to null, so a response that lands after
                                // disposal is dropped here.
                                if (this.UIPoies == null)
                                {
                                    return;
                                }
                                foreach (POI poi in found.SearchPoies)
                                {
                                    this.Poies.Add(poi);
                                    // Inserting at Count - 1 keeps the placeholder last. For
                                    // example, with only the placeholder present the first POI
                                    // goes to index 0, and the next goes to index 1 ahead of it.
                                    this.UIPoies.Insert(this.UIPoies.Count - 1, new POIForUI() { Poi = poi, Direction = CoordinateSystem.GetDirection(this.m_currentLong, this.m_currentLat, poi.PoiLong, poi.PoiLat) });                                    
                                }
                                POIForUI info = this.UIPoies[this.UIPoies.Count - 1];

                                info.ProcessVisibility = System.Windows.Visibility.Collapsed;
                                // For example, with TotalCount 70 the "more" link stays visible on
                                // page 1 (70 > 32) and page 2 (70 > 64), and is hidden on page 3
                                // (70 > 96 is false).
                                if (found.TotalCount > m_curPage * PER_PAGE_COUNT)
                                {
                                    info.MoreInfoVisibility = System.Windows.Visibility.Visible;
                                }
                                else
                                {
                                    info.MoreInfoVisibility = System.Windows.Visibility.Collapsed;
                                }
                            }

                            completeProcess(); 
                        });
                        break;
                    case ProtocolResultType.NoResult:
                        this.FailProcessCore();
                        // failProcess is called directly on the callback's thread, not through the
                        // dispatcher, and may run before FailProcessCore's queued work.
                        failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.NoResult, ProtocolResultType.NoResult)); break;
                    case ProtocolResultType.Timeout:
                        this.FailProcessCore();
                        failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Timeout, ProtocolResultType.Timeout)); break;
                    case ProtocolResultType.NetException:
                        this.FailProcessCore();
                        failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Exception, ProtocolResultType.NetException)); break;
                    case ProtocolResultType.Canceled:
                        this.FailProcessCore();
                        failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Canceled, ProtocolResultType.Canceled)); break;
                }
            };
        }

        /// <summary>
        /// Queues the placeholder reset on the dispatcher: it always hides the progress indicator.
        /// After a failed continuation it also restores the "more" link and steps the page back, so
        /// a retry requests the same page again.
        /// </summary>
        private void FailProcessCore()
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    lock (this.m_modelLocker)
                    {
                        if (this.UIPoies != null)
                        {
                            POIForUI info = this.UIPoies[this.UIPoies.Count - 1];
                            if (this.m_isContinue)
                            {
                                this.m_isContinue = false;
                                info.MoreInfoVisibility = System.Windows.Visibility.Visible;
                                this.m_curPage--;
                            }
                            info.ProcessVisibility = System.Windows.Visibility.Collapsed;
                        } 
                    }
                });    
        }

        /// <summary>
        /// Starts a fresh name search around the given coordinates. Any pending request is aborted
        /// first so its results cannot mix into the lists that were just cleared.
        /// </summary>
        public void BeginRequestByName(string poiName, int longitude, int latitude, Action completeProcess, Action<Object, RequestExceptionEventArgs> failProcess)
        {
            this.m_currentType = RequestType.名称;
            this.m_curPage = 1;
            this.m_isContinue = false;
            this.Poies.Clear();
            this.UIPoies.Clear();
            // The placeholder starts with all three parts hidden; the success callback decides
            // whether its "more" link appears.
            POIForUI moreInfo = new POIForUI() { POIVisibility = System.Windows.Visibility.Collapsed, MoreInfoVisibility = Visibility.Collapsed, ProcessVisibility = System.Windows.Visibility.Collapsed };
            this.UIPoies.Add(moreInfo);

            this.m_poiName = poiName;
            this.m_currentLong = longitude;
            this.m_currentLat = latitude;

            this.POIComponent.Abort();
            // The first page is always requested, and m_curPage was set to 1 above to match.
            this.POIComponent.AsyncRequest(new SearchPoiCondition()
                {
                    SearchType = POISearchType.周边搜索,
                    LongValue = m_currentLong,
                    LatValue = m_currentLat,
                    PoiName = this.m_poiName,
                    Ratius = AROUND_RADIUS,
                    StartPage = 1,
                    DisplayCount = PER_PAGE_COUNT
                }, this.GenerateCallback(completeProcess, failProcess));
        }

        /// <summary>
        /// Same flow as the name search, but it filters by activity code and records 活动 for later
        /// pages.
        /// </summary>
        public void BeginRequestByActivity(string activityCode, int longitude, int latitude, Action completeProcess, Action<Object, RequestExceptionEventArgs> failProcess)
        {
            this.m_currentType = RequestType.活动;
            this.m_curPage = 1;
            this.m_isContinue = false;
            this.Poies.Clear();
            this.UIPoies.Clear();
            POIForUI moreInfo = new POIForUI() { POIVisibility = System.Windows.Visibility.Collapsed, MoreInfoVisibility = Visibility.Collapsed, ProcessVisibility = System.Windows.Visibility.Collapsed };
            this.UIPoies.Add(moreInfo);

            this.m_activityType = activityCode;
            this.m_currentLong = longitude;
            this.m_currentLat = latitude;

            this.POIComponent.Abort();
            this.POIComponent.AsyncRequest(new SearchPoiCondition()
            {
                SearchType = POISearchType.周边搜索,
                LongValue = m_currentLong,
                LatValue = m_currentLat,
                ActivityType = this.m_activityType,
                Ratius = AROUND_RADIUS,
                StartPage = 1,
                DisplayCount = PER_PAGE_COUNT
            }, this.GenerateCallback(completeProcess, failProcess));
            
        }

        /// <summary>
        /// Same flow, but it filters by category code and builds the condition through
        /// GenerateCondition, which takes the origin, code, radius, page and page size in that
        /// order.
        /// </summary>
        public void BeginRequestByClass(string poiTypeCode, int longitude, int latitude, Action completeProcess, Action<Object, RequestExceptionEventArgs> failProcess)
        {
            this.m_currentType = RequestType.分类;
            this.m_curPage = 1;
            this.m_isContinue = false;
            this.Poies.Clear();
            this.UIPoies.Clear();
            POIForUI moreInfo = new POIForUI() { POIVisibility = System.Windows.Visibility.Collapsed, MoreInfoVisibility = Visibility.Collapsed, ProcessVisibility = System.Windows.Visibility.Collapsed };
            this.UIPoies.Add(moreInfo);

            this.m_poiTypeCode = poiTypeCode;
            this.m_currentLong = longitude;
            this.m_currentLat = latitude;

            this.POIComponent.Abort();
            this.POIComponent.AsyncRequest(SearchPoiCondition.GenerateCondition(POISearchType.周边搜索
                , m_currentLong, m_currentLat, m_poiTypeCode, AROUND_RADIUS, 1, PER_PAGE_COUNT), this.GenerateCallback(completeProcess, failProcess));
        }

        /// <summary>
        /// Category search centred on the current map centre rather than caller-supplied
        /// coordinates. The centre values are truncated to int before being stored and sent.
        /// </summary>
        public void BeginRequest(string poiTypeCode, Action completeProcess, Action<Object, RequestExceptionEventArgs> failProcess)
        {
            this.m_currentType = RequestType.分类;
            this.m_curPage = 1;
            this.m_isContinue = false;
            this.Poies.Clear();
            this.UIPoies.Clear();
            POIForUI moreInfo = new POIForUI() { POIVisibility = System.Windows.Visibility.Collapsed, MoreInfoVisibility = Visibility.Collapsed, ProcessVisibility = System.Windows.Visibility.Collapsed };
            this.UIPoies.Add(moreInfo);

            this.m_poiTypeCode = poiTypeCode;
            this.m_currentLong = (int)this.Screen.MapCenterLong;
            this.m_currentLat = (int)this.Screen.MapCenterLat;

            this.POIComponent.Abort();
            this.POIComponent.AsyncRequest(SearchPoiCondition.GenerateCondition(POISearchType.周边搜索
                , m_currentLong, m_currentLat, m_poiTypeCode, AROUND_RADIUS, 1, PER_PAGE_COUNT), this.GenerateCallback(completeProcess, failProcess));
            
        }

        /// <summary>
        /// Fetches the next page of the last search, using its stored origin and filter. It needs a
        /// Begin call first, both for a non-zero page and for the placeholder row it reads.
        /// </summary>
        public void ContinueRequest(Action completeProcess, Action<Object, RequestExceptionEventArgs> failProcess)
        {
            if (this.m_curPage == 0)
            {
                throw new InvalidCastException("怎么可能会异常");
            }
            // The page is incremented before the request is sent; FailProcessCore undoes this if
            // the request fails.
            this.m_curPage++;
            this.m_isContinue = true;

            // The placeholder swaps its "more" link for the progress indicator until the callback
            // or FailProcessCore reverses it.
            POIForUI info = this.UIPoies[this.UIPoies.Count - 1];
            info.MoreInfoVisibility = System.Windows.Visibility.Collapsed;
            info.ProcessVisibility = System.Windows.Visibility.Visible;

            this.POIComponent.Abort();

            // Rebuilds the same condition as the matching Begin method, but with StartPage set to
            // the new page.
            switch (m_currentType)
            {
                case RequestType.活动:
                    this.POIComponent.AsyncRequest(new SearchPoiCondition()
                    {
                        SearchType = POISearchType.周边搜索,
                        LongValue = m_currentLong,
                        LatValue = m_currentLat,
                        ActivityType = this.m_activityType,
                        Ratius = AROUND_RADIUS,
                        StartPage = this.m_curPage,
                        DisplayCount = PER_PAGE_COUNT
                    }, this.GenerateCallback(completeProcess, failProcess));
                    break;
                case RequestType.分类:
                    this.POIComponent.AsyncRequest(SearchPoiCondition.GenerateCondition(POISearchType.周边搜索
                        , m_currentLong, m_currentLat, m_poiTypeCode, AROUND_RADIUS, this.m_curPage, PER_PAGE_COUNT), this.GenerateCallback(completeProcess, failProcess));
                    break;
                case RequestType.名称:
                    this.POIComponent.AsyncRequest(new SearchPoiCondition()
                    {
                        SearchType = POISearchType.周边搜索,
                        LongValue = m_currentLong,
                        LatValue = m_currentLat,
                        PoiName = this.m_poiName,
                        Ratius = AROUND_RADIUS,
                        StartPage = this.m_curPage,
                        DisplayCount = PER_PAGE_COUNT
                    }, this.GenerateCallback(completeProcess, failProcess));
                    break;
                default: throw new ArgumentNullException();
            }
        }

        public void Abort()
        {
            this.POIComponent.Abort();
        }

        /// <summary>
        /// Also removes the placeholder row, which ContinueRequest and the callbacks read as the
        /// last item, so a Begin call must run before either is used again.
        /// </summary>
        public void Clear()
        {
            this.UIPoies.Clear();
            this.Poies.Clear();
        }

        #region 实现INotifyPropertyChanged接口
        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// Drops all PropertyChanged subscribers and nulls both lists; the null checks in the
        /// callbacks then skip any late responses.
        /// </summary>
        public void Dispose()
        {
            this.PropertyChanged = null;
            if (this.m_Poies != null)
            {
                this.m_Poies.Clear();
                this.m_Poies = null;
            }
            if (this.m_PoiesEx != null)
            {
                this.m_PoiesEx.Clear();
                this.m_PoiesEx = null;
            }
        }
    }
}
