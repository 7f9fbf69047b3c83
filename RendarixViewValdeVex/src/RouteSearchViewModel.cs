/*
 * Holds the car route search state and two display helpers. RouteSearchCarViewModel sends one
 * RGComponent request per route type and posts every callback onto the UI Dispatcher. Each
 * returned route is appended to DividedRGRouteList and, as a formatted RGRouteInfoForUI, to
 * CarForUICollection, and three route-and-bar pairs of Visibility properties are switched.
 * BeginRequest starts a fresh search and ContinueRequest adds another type to it.
 * WalkForUICollection presents walking routes as a read-only list, and AddTimeUnitConverter
 * formats minute counts for bindings.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Elnodor.LBS;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Elnodor.WindowsPhone.Net;
using System.Threading;
using Rendarix.View.Common;
using Elnodor.WindowsPhone.Device;
using System.Windows.Threading;
using System.Windows.Data;
using Elnodor.WindowsPhone;

namespace Rendarix.View.ValdeVex
{
    public class RouteSearchCarViewModel : INotifyPropertyChanged,IDisposable
    {
        /// <summary>
        /// Each flag is set when a route of that type has arrived since the last ClearState. While
        /// a flag is set, later successes do not show that type's button again. Any set flag lets
        /// FailProcessCore restore a failed type's button.
        /// </summary>
        bool m_hasCommendRoute = false;
        bool m_hasHighWayRoute = false;
        bool m_hasDistanceRoute = false;
        /// <summary>
        /// All six start collapsed, so nothing shows until a request succeeds or ContinueRequest
        /// shows a bar.
        /// </summary>
        Visibility m_commendRouteVisibility = Visibility.Collapsed;
        Visibility m_commendRouteBarVisibility = Visibility.Collapsed;
        Visibility m_freewayRouteVisibility = Visibility.Collapsed;
        Visibility m_freewayRouteBarVisibility = Visibility.Collapsed;
        Visibility m_distanceRouteVisibility = Visibility.Collapsed;
        Visibility m_distanceRouteBarVisibility = Visibility.Collapsed;
        

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every request callback posts its work to this Dispatcher, so it must belong to the
        /// thread that owns the bound UI.
        /// </summary>
        public RouteSearchCarViewModel(RGComponent rgComponent,Dispatcher  patcher)
        {
            RGComponent = rgComponent;            
            Dispatcher = patcher;
            DividedRGRouteList = new List<DividedRGRoute<RouteData>>();
            CarForUICollection = new CarForUICollection();
            
        }

        #region UI BINDING

        RGComponent RGComponent
        {
            get;
            set;
        }

        Dispatcher Dispatcher
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the raw route of each success in arrival order, alongside the formatted entries in
        /// CarForUICollection.
        /// </summary>
        public List<DividedRGRoute<RouteData>> DividedRGRouteList
        {
            get;
            set;
        }


        public CarForUICollection CarForUICollection
        {
            get;
            set;
        }

        public Visibility CommendRouteVisibility
        {
            get
            {
                return m_commendRouteVisibility;
            }
            set
            {
                if (m_commendRouteVisibility != value)
                {                    
                    m_commendRouteVisibility = value;
                    RaisePropertyChanged("CommendRouteVisibility");
                    // Showing a route collapses its bar. Collapsing the route leaves the bar
                    // unchanged, which lets ContinueRequest collapse the route and then show the
                    // bar.
                    if (value == Visibility.Visible)
                    {                        
                        CommendRouteBarVisibility = Visibility.Collapsed;
                    }
                }
            }
        }

        public Visibility CommendRouteBarVisibility
        {
            get
            {
                return m_commendRouteBarVisibility;
            }
            set
            {
                if (m_commendRouteBarVisibility != value)
                {
                    m_commendRouteBarVisibility = value;
                    RaisePropertyChanged("CommendRouteBarVisibility");
                    
                }
            }
        }

        public Visibility FreewayRouteVisibility
        {
            get
            {
                return m_freewayRouteVisibility;
            }
            set
            {
                if (m_freewayRouteVisibility != value)
                {
                    m_freewayRouteVisibility = value;
                    RaisePropertyChanged("FreewayRouteVisibility");
                    // Same pairing as CommendRouteVisibility.
                    if (value == Visibility.Visible)
                    {
                        FreewayRouteBarVisibility = Visibility.Collapsed;
                    }
                }
            }
        }

        public Visibility FreewayRouteBarVisibility
        {
            get
            {
                return m_freewayRouteBarVisibility;
            }
            set
            {
                if (m_freewayRouteBarVisibility != value)
                {
                    m_freewayRouteBarVisibility = value;
                    RaisePropertyChanged("FreewayRouteBarVisibility");
                }
            }
        }

        public Visibility DistanceRouteVisibility
        {
            get
            {
                return m_distanceRouteVisibility;
            }
            set
            {
                if (m_distanceRouteVisibility != value)
                {
                    m_distanceRouteVisibility = value;
                    RaisePropertyChanged("DistanceRouteVisibility");
                    // Same pairing as CommendRouteVisibility.
                    if (value == Visibility.Visible)
                    {
                        DistanceRouteBarVisibility = Visibility.Collapsed;
                    }
                }
            }
        }

        public Visibility DistanceRouteBarVisibility
        {
            get
            {
                return m_distanceRouteBarVisibility;
            }
            set
            {
                if (m_distanceRouteBarVisibility != value)
                {
                    m_distanceRouteBarVisibility = value;
                    RaisePropertyChanged("DistanceRouteBarVisibility");
                }
            }
        }

        /// <summary>
        /// Runs on the Dispatcher after a failed request. If no route of any type has arrived yet,
        /// nothing changes, so after a first BeginRequest a failure is reported only through
        /// failProcess and a bar shown by ContinueRequest stays. Once any route exists, the failed
        /// type's button is shown again and its bar collapsed. RGType values other than the three
        /// listed are ignored.
        /// </summary>
        void FailProcessCore(RGType grType)
        {            
            if (m_hasCommendRoute||m_hasDistanceRoute||m_hasHighWayRoute)
            {                
                switch (grType)
                {
                    case RGType.推荐路线:                         
                        CommendRouteVisibility = Visibility.Visible;                                                
                        CommendRouteBarVisibility = Visibility.Collapsed;                        
                        break;
                    case RGType.少走高速:
                        FreewayRouteVisibility = Visibility.Visible;                                                
                        FreewayRouteBarVisibility = Visibility.Collapsed;
                        break;
                    case RGType.距离优先:
                        DistanceRouteVisibility = Visibility.Visible;                        
                        DistanceRouteBarVisibility = Visibility.Collapsed;
                        break;
                }

            }          
        }

        /// <summary>
        /// Resets the arrival flags and collapses all six visibilities. Each setter raises
        /// PropertyChanged only for a value that was not already collapsed.
        /// </summary>
        public void ClearState()
        {
            m_hasCommendRoute = false;
            m_hasHighWayRoute = false;
            m_hasDistanceRoute = false;
            
            CommendRouteVisibility = Visibility.Collapsed;
            CommendRouteBarVisibility = Visibility.Collapsed;
            FreewayRouteVisibility = Visibility.Collapsed;
            FreewayRouteBarVisibility = Visibility.Collapsed;
            DistanceRouteVisibility = Visibility.Collapsed;
            DistanceRouteBarVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Starts a new search for rgType. Both result lists, the flags and the visibilities are
        /// reset first. Any request still running is then aborted, and only after that is the
        /// component's type changed and the request sent. The callback built by ProcessRGRoute
        /// carries this call's completeProcess and failProcess.
        /// </summary>
        public void BeginRequest(RGType rgType, Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            DividedRGRouteList.Clear();
            CarForUICollection.Clear();
            ClearState();
            RGComponent.Abort();
            RGComponent.RGType = rgType;
            RGComponent.Go(ProcessRGRoute(completeProcess, failProcess));
        }

        /// <summary>
        /// Requests another route type while keeping the routes already listed, so results
        /// accumulate in both collections. After any running request is aborted, the requested
        /// type's button is collapsed and its bar shown. A success then collapses the bar; a
        /// failure, when a route already exists, restores the button through FailProcessCore.
        /// </summary>
        public void ContinueRequest(RGType rgType, Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            RGComponent.Abort();
            switch (rgType)
            {
                case RGType.少走高速:                    

                    FreewayRouteVisibility = Visibility.Collapsed;                                        
                    FreewayRouteBarVisibility = Visibility.Visible;

                    break;

                case RGType.距离优先:                    
                    DistanceRouteVisibility = Visibility.Collapsed;                       
                    DistanceRouteBarVisibility = Visibility.Visible;                                       
                    break;

                case RGType.推荐路线:

                    CommendRouteVisibility = Visibility.Collapsed;                                        
                    CommendRouteBarVisibility = Visibility.Visible;                    

                    break;
            }
            RGComponent.RGType = rgType;
            RGComponent.Go(ProcessRGRoute(completeProcess, failProcess));
        }

        public void Abort()
        {
            RGComponent.Abort();
        }
 
        #endregion

        /// <summary>
        /// Builds the one-line summary for a car route from its length and duration. Lengths above
        /// 1000 are shown with a kilometre unit, rounded to one decimal with the default to-even
        /// midpoint rule: 12345 gives 12.3 and 1250 gives 1.2. Lengths of 1000 and less keep the
        /// metre unit. Durations are cut to whole minutes: anything under 60 seconds, including
        /// zero, shows 1 minute, 3720 s shows 1 hour 2 minutes, and 7200 s shows 2 hours with no
        /// minute part.
        /// </summary>
        void SetDetail(RGRouteInfoForUI item)
        {
            string distanceInfo;
            if (item.DivideRGRoute.RGRoute.LinkLength > 1000)
            {
                distanceInfo = (System.Math.Round(item.DivideRGRoute.RGRoute.LinkLength / 1000f, 1)).ToString() + "公里";
            }
            else
            {
                distanceInfo = item.DivideRGRoute.RGRoute.LinkLength.ToString() + "米";                
            }

            string timeInfo;
            // The cast drops any fractional seconds before the minute division.
            int second = (int)item.DivideRGRoute.RGRoute.LinkDuration;
            int minute = 0;

            if (second < 60)
            {
                timeInfo = "1分钟";
                item.Detail = "行驶距离: " + distanceInfo + "    预计时间: " + timeInfo;
                return;
            }
            minute = second / 60;
            if (minute < 60)
            {
                timeInfo = minute.ToString() + "分钟";
            }
            else
            {
                if (minute % 60 == 0)
                {
                    var hour = minute / 60;
                    timeInfo = hour.ToString() + "小时";
                }
                else
                {
                    var hour = minute / 60;
                    timeInfo = hour.ToString() + "小时" + (minute % 60) + "分";
                }
            }
            item.Detail = "行驶距离: " + distanceInfo + "    预计时间: " + timeInfo;
        }
        
        #region CAR RGCOMPONENT
        /// <summary>
        /// Wraps the two caller callbacks in a protocol callback. Every branch posts its work
        /// through Dispatcher.BeginInvoke, so collection updates, visibility changes and the
        /// caller's callbacks run on the Dispatcher's thread, after this lambda has returned. A
        /// ResultType not listed below posts nothing, and neither callback is called.
        /// </summary>
        NetProtocolCallback<RGProtocol.Args, RGProtocol.Result<RouteData>> ProcessRGRoute(Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            return new NetProtocolCallback<RGProtocol.Args, RGProtocol.Result<RouteData>>((args, result) =>
            {
                switch (result.ResultType)
                {
                    case ProtocolResultType.Success:
                        Dispatcher.BeginInvoke(()=>
                        {                            
                            // The lists are checked inside the posted work because Dispose can
                            // null them between posting and running. In that case no flag or
                            // visibility changes.
                            if (DividedRGRouteList == null || CarForUICollection == null)
                            {
                                failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Canceled, ProtocolResultType.Canceled));
                                return;
                            }
                            DividedRGRouteList.Add(result.Content);                        
                            
                            RGRouteInfoForUI item = new RGRouteInfoForUI();
                            item.DivideRGRoute = result.Content;
                            item.Header = result.Content.RGRoute.RouteHeader;                            
                            SetDetail(item);                            
                            CarForUICollection.Add(item);


                            // The result is credited to args.RgType. Example: a 推荐路线 success with
                            // nothing else fetched shows the 距离优先 and 少走高速 buttons and collapses
                            // the 推荐路线 pair. A later 少走高速 success collapses only its own pair, and
                            // the 距离优先 button stays shown because its flag is still unset.
                            switch (args.RgType)
                            {
                                case RGType.推荐路线:
                                    m_hasCommendRoute = true;
                                    if (!m_hasDistanceRoute)
                                    {
                                        DistanceRouteVisibility = Visibility.Visible;
                                    }
                                    if (!m_hasHighWayRoute)
                                    {
                                        FreewayRouteVisibility = Visibility.Visible;
                                    }
                                    CommendRouteVisibility = Visibility.Collapsed;
                                    CommendRouteBarVisibility = Visibility.Collapsed;
                                    break;

                                case RGType.少走高速:
                                    m_hasHighWayRoute = true;
                                    if (!m_hasCommendRoute)
                                    {
                                        CommendRouteVisibility = Visibility.Visible;
                                    }
                                    if (!m_hasDistanceRoute)
                                    {
                                        DistanceRouteVisibility = Visibility.Visible;
                                    }
                                    FreewayRouteVisibility = Visibility.Collapsed;
                                    FreewayRouteBarVisibility = Visibility.Collapsed;
                                    break;

                                case RGType.距离优先:
                                    m_hasDistanceRoute = true;
                                    if (!m_hasCommendRoute)
                                    {
                                        CommendRouteVisibility = Visibility.Visible;
                                    }
                                    if (!m_hasHighWayRoute)
                                    {
                                        FreewayRouteVisibility = Visibility.Visible;
                                    }
                                    DistanceRouteVisibility = Visibility.Collapsed;
                                    DistanceRouteBarVisibility = Visibility.Collapsed;
                                    break;
                            }
                            // completeProcess runs only after the route is listed and the
                            // visibilities are updated.
                            completeProcess();
                           
                        });

                        break;

                    // Every failure kind goes through FailProcessCore first and then reaches
                    // failProcess with a matching message and result type.
                    case ProtocolResultType.NoResult:
                        Dispatcher.BeginInvoke(() =>
                        {
                            FailProcessCore(args.RgType);
                            failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.NoResult, ProtocolResultType.NoResult));
                        });
                        break;

                    case ProtocolResultType.Timeout:
                        Dispatcher.BeginInvoke(() =>
                        {
                            FailProcessCore(args.RgType);
                            failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Timeout, ProtocolResultType.Timeout));
                        });
                        
                        break;

                    case ProtocolResultType.NetException:
                        Dispatcher.BeginInvoke(() =>
                        {
                            FailProcessCore(args.RgType);
                            failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Exception, ProtocolResultType.NetException));
                        });

                        break;
                    case ProtocolResultType.Canceled:
                        Dispatcher.BeginInvoke(() =>
                        {
                            FailProcessCore(args.RgType);
                            failProcess(this, new RequestExceptionEventArgs(RequestExceptionMessage.Canceled, ProtocolResultType.Canceled));
                        });
                        break;
                }
            });
        }      

        #endregion

        void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
            	this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        #region IDisposable Members

        /// <summary>
        /// The request in flight is aborted. After this, BeginRequest finds both lists null, and a
        /// success posted before the abort is reported as cancelled.
        /// </summary>
        public void Dispose()
        {
            RGComponent.Abort();
            DividedRGRouteList = null;            
            CarForUICollection = null;
        }

        #endregion
    }
    #region Walk
    /// <summary>
    /// Read-only list over a WalkOrBusRoute array that formats entries on demand. It keeps the
    /// array reference, so later changes to the array show through.
    /// </summary>
    public class WalkForUICollection : IList<WalkRouteInfoForUI>
    {
        /// <summary>
        /// Steps through the host by index using its indexer, so each step refills and returns the
        /// host's single shared item. Reset moves back before the first element but keeps Current
        /// until the next MoveNext.
        /// </summary>
        struct _Enumerator : IEnumerator<WalkRouteInfoForUI>
        {
            private WalkForUICollection m_host;
            private WalkRouteInfoForUI m_current;
            private int m_index;
            
            public _Enumerator(WalkForUICollection collection)
            {
                m_host = collection;
                m_current = null;
                m_index = -1;
            }
            #region IEnumerator<T> Members

            public WalkRouteInfoForUI Current
            {
                get
                {
                    return m_current;
                }
            }

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
                
            }

            #endregion

            #region IEnumerator Members

            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return m_current;
                }
            }

            /// <summary>
            /// Count is read again on every step. Once the index passes it, MoveNext keeps
            /// returning false and Current stays on the last item.
            /// </summary>
            public bool MoveNext()
            {
                m_index++;
                if (m_index < m_host.Count)
                {
                    m_current = m_host[m_index];
                    return true;
                }
                return false;
            }

            public void Reset()
            {
                m_index = -1;
            }

            #endregion
        }

        

        WalkOrBusRoute[] m_list;
        /// <summary>
        /// One item instance serves every index, and each indexer read overwrites its route, header
        /// and detail. Holding list[0] and then list[1] gives two references to the same object
        /// showing route 1. Copying the enumeration into another list gives Count references to one
        /// item.
        /// </summary>
        WalkRouteInfoForUI m_current = new WalkRouteInfoForUI();

        public WalkForUICollection(WalkOrBusRoute[] list)
        {
            m_list = list;
        }

        /// <summary>
        /// Applies the car SetDetail rules to the shared item, using the walking length and
        /// duration. For example, 950 keeps the metre unit, 1500 becomes 1.5 with a kilometre unit,
        /// 59 s shows 1 minute and 3600 s shows 1 hour.
        /// </summary>
        void SetDetail()
        {
            string distanceInfo;
            if (m_current.WalkRoute.RouteWalkLength > 1000)
            {
                distanceInfo = (System.Math.Round(m_current.WalkRoute.RouteWalkLength / 1000f, 1)).ToString() + "公里";
            }
            else
            {
                distanceInfo = m_current.WalkRoute.RouteWalkLength.ToString() + "米";
            }

            string timeInfo;
            int second = (int)m_current.WalkRoute.RouteDuration;
            int minute = 0;

            if (second < 60)
            {
                timeInfo = "1分钟";
                m_current.Detail = "步行距离: " + distanceInfo + "    预计时间: " + timeInfo;
                return;
            }
            minute = second / 60;
            if (minute < 60)
            {
                timeInfo = minute.ToString() + "分钟";
            }
            else
            {
                if (minute % 60 == 0)
                {
                    var hour = minute / 60;
                    timeInfo = hour.ToString() + "小时";
                }
                else
                {
                    var hour = minute / 60;
                    timeInfo = hour.ToString() + "小时" + (minute % 60) + "分";
                }
            }
            m_current.Detail = "步行距离: " + distanceInfo + "    预计时间: " + timeInfo;
        }
        #region List Members

        public int IndexOf(WalkRouteInfoForUI item)
        {
            throw new NotImplementedException();
        }

        public void Insert(int index, WalkRouteInfoForUI item)
        {
            throw new NotImplementedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// An index outside the array makes the array access throw IndexOutOfRangeException before
        /// the shared item is changed.
        /// </summary>
        public WalkRouteInfoForUI this[int index]
        {
            get
            {
                m_current.WalkRoute = m_list[index];
                m_current.Header = "步行路线";
                SetDetail();                
                return m_current;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        #endregion

        #region ICollection<WalkRouteForUI> Members

        public void Add(WalkRouteInfoForUI item)
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public bool Contains(WalkRouteInfoForUI item)
        {
            throw new NotImplementedException();
        }

        public void CopyTo(WalkRouteInfoForUI[] array, int arrayIndex)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Taken from the array length, so a null array makes Count, and with it enumeration,
        /// throw.
        /// </summary>
        public int Count
        {
            get { return m_list.Length; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public bool Remove(WalkRouteInfoForUI item)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IEnumerable<WalkRouteForUI> Members

        public IEnumerator<WalkRouteInfoForUI> GetEnumerator()
        {
            return new _Enumerator(this);
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new _Enumerator(this);
        }

        #endregion
    }
    #endregion

    /// <summary>
    /// Empty subclass that gives the car results a named ObservableCollection type. Adding and
    /// clearing raise the collection-changed notifications that bindings need.
    /// </summary>
    public class CarForUICollection : ObservableCollection<RGRouteInfoForUI>
    {
        public CarForUICollection()
        {            
        }
    }

    /// <summary>
    /// Formats a whole number of minutes for display. Convert.ToInt32 turns null into 0 and rounds
    /// fractional numbers to the nearest even integer, so 2.5 becomes 2.
    /// </summary>
    public class AddTimeUnitConverter : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var time = System.Convert.ToInt32(value);
            // Unlike the SetDetail methods, small values are not raised to one minute: 0 gives 0
            // 分钟, and negative values take this branch too. 90 gives 1 小时30 分 and 120 gives 2 小时.
            if (time < 60)
            {
                return time + " 分钟";
            }

            if (time % 60 == 0)
            {
                int hour = time / 60;
                return hour.ToString() + " 小时";
            }
            else
            {
                var hour = time / 60;
                return hour.ToString() + " 小时" + (time % 60) + " 分";
            }
            
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
