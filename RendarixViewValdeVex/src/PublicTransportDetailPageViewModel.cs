/*
 * Holds view-side types for transit routes: a detail-page view model, a holder for a walk route,
 * and a read-only list over an array of WalkOrBusRoute. The view model exposes fixed captions and
 * passes the bus component and dispatcher to its base class. The list builds a display item with a
 * header and walk distance and time text on every index read. Its enumerator steps through that
 * indexer, so each pass builds fresh items.
 */
using System.Windows.Threading;
using Rendarix.View.Common;
using Elnodor.LBS;

namespace Rendarix.View.ValdeVex
{
    public class PublicTransportDetailPageViewModel:BusDetailFuncViewModel
    {
        #region UI元素的文本
        /// <summary>
        /// These captions are constant text for the page's bindings to read.
        /// </summary>
        public string RouteDetailHeader  { get { return "路线详情"; } }
        public string StationHeader { get { return "站点"; } }
        public string BusStartToEndTime { get { return "首末车时间"; }  } 
        public string BusIntervalTime { get { return "发车间隔"; }  } 
        public string BusWholeLength { get { return "全程距离";}  } 
        public string BusWholeTime { get { return "全程时间"; }  } 
        public string BusTicketingType { get { return "售票类型";}  } 
        public string Carfare { get { return "全程票价"; }  } 
        public string BusStationCount { get { return "站点数"; }  }
        #endregion
        #region 构造
        

        public PublicTransportDetailPageViewModel(BusLineInfo lineInfo,BusComponentEx busComponentEx,Dispatcher dispatcher )
            : base(busComponentEx,dispatcher)
        {
            // The line is stored only after the base constructor has run.
            BusLineInfo = lineInfo;
        }
        #endregion
    }

    /// <summary>
    /// The setters are internal, so only code in this assembly fills these values.
    /// </summary>
    public class WalkRouteInfoForUI
    {
        #region 属性
        /// <summary>
        /// 步行路线
        /// </summary>
        public WalkOrBusRoute WalkRoute{get;internal set;}
        /// <summary>
        /// 头
        /// </summary>
        public string Header { get; internal set; }
        /// <summary>
        /// 详情
        /// </summary>
        public string Detail { get; internal set; }
        #endregion
    }

    /// <summary>
    /// Only Count, IsReadOnly, the indexer getter and enumeration do work here, and the other
    /// members throw NotImplementedException.
    /// </summary>
    public class BusForUICollection : System.Collections.Generic.IList<BusRouteInfoForUI>
    {
        #region 私有成员
        /// <summary>
        /// The caller's array is kept by reference, and items are built from it lazily.
        /// </summary>
        private Elnodor.LBS.WalkOrBusRoute[] m_list;
        /// <summary>
        /// The item the last index read built; each read builds a new one.
        /// </summary>
        private BusRouteInfoForUI m_current;

        /// <summary>
        /// Fills m_current.Detail from m_current.BusRoute, so the indexer must set BusRoute first.
        /// A walk length above 1000 is shown in 公里, rounded to one decimal, so 2345 gives "2.3公里".
        /// A length of 1000 or less is shown as the raw number with 米.
        /// </summary>
        private void SetDetail()
        {
            string distance;
            if (m_current.BusRoute.RouteWalkLength > 1000)
            {
                distance = System.Math.Round((float)m_current.BusRoute.RouteWalkLength / 1000, 1).ToString() +"公里";
            }
            else
            {
                distance = m_current.BusRoute.RouteWalkLength.ToString() +"米";
            }

            string time;
            // The cast drops any fraction before the time arithmetic.
            int totalMin = (int)m_current.BusRoute.RouteDuration;
            int totalHour = 0;

            // Any value below 60 is shown as "1分钟", so 0 and 59 read alike.
            if (totalMin < 60)
            {
                //少于1分钟
                time = "1分钟";
                m_current.Detail = "步行距离: " + distance  + "    预计时间: " + time;
            }
            else
            {
                // The value is divided by 60, and that quotient is what the 分钟 and 小时 text is
                // built from. For example, 150 gives 2 and the text "2分钟".
                totalHour = totalMin / 60;
                if (totalHour < 60)
                {
                    //小于1小时
                    time = totalHour.ToString() + "分钟";
                }
                else if (totalHour % 60 == 0)
                {
                     // An exact multiple such as 3600 gives 60 and then 1, so the text is "1小时"
                     // with no minutes.
                     int days = totalHour / 60;
                     time = days.ToString() + "小时";

                }
                else
                {
                     // A remainder is appended as 分, so 4500 gives 75, then 1 and 15, and the text
                     // is "1小时15分".
                     int days = totalHour / 60;
                     time = days.ToString() + "小时" + (totalHour % 60).ToString()+"分";
                }
                m_current.Detail = "步行距离: " + distance  + "    预计时间: " + time;
            }
        }
        #endregion

        #region 公共方法

        /// <summary>
        /// A null array makes Count and the indexer throw NullReferenceException.
        /// </summary>
        public BusForUICollection(Elnodor.LBS.WalkOrBusRoute[] list)
        {
            m_list = list;
        }
        #endregion

        #region IList接口实现
        public int IndexOf(BusRouteInfoForUI item)
        {
            throw new System.NotImplementedException();
        }

        public void Insert(int index, BusRouteInfoForUI item)
        {
            throw new System.NotImplementedException();
        }

        public void RemoveAt(int index)
        {
            throw new System.NotImplementedException();
        }

        public BusRouteInfoForUI this[int index]
        {
            get
            {
               // Header and Detail are built from the array here, into an item of this index's own.
               m_current = new BusRouteInfoForUI();
               // An index outside the array throws IndexOutOfRangeException.
               m_current.BusRoute =  m_list[index];
               m_current.Header = m_list[index].RouteHeader;
               // This call must come after BusRoute is assigned, because SetDetail reads it.
               SetDetail();
                return m_current;
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        public void Add(BusRouteInfoForUI item)
        {
            throw new System.NotImplementedException();
        }

        public void Clear()
        {
            throw new System.NotImplementedException();
        }

        public bool Contains(BusRouteInfoForUI item)
        {
            throw new System.NotImplementedException();
        }

        public void CopyTo(BusRouteInfoForUI[] array, int arrayIndex)
        {
            throw new System.NotImplementedException();
        }

        public int Count
        {
            // The count is the array length, so enumeration visits every element.
            get { return m_list.Length; }
        }

        public bool IsReadOnly
        {
            // Reports read-only, matching the mutators that throw.
            get { return true; }
        }

        public bool Remove(BusRouteInfoForUI item)
        {
            throw new System.NotImplementedException();
        }

        #region IEnumerable<BusRouteInfoForUI> 成员

        public System.Collections.Generic.IEnumerator<BusRouteInfoForUI> GetEnumerator()
        {
            // Each call gives an independent enumerator that starts before the first item.
            return new _Enumerator(this);
        }

        #endregion

        #region IEnumerable 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new _Enumerator(this);
        }

        #endregion

        /// <summary>
        /// Yields the collection's item of each index in turn.
        /// </summary>
        private struct _Enumerator : System.Collections.Generic.IEnumerator<BusRouteInfoForUI>
        {
            public _Enumerator(BusForUICollection collection)
            {
                this.m_host = collection;
                this.m_current = default(BusRouteInfoForUI);
                // An index of -1 makes the first MoveNext land on 0.
                this.m_index = -1;
            }

            public BusRouteInfoForUI Current
            {
                // This is null before the first MoveNext, and it keeps the last item after
                // MoveNext returns false.
                get { return this.m_current; }
            }

            /// <summary>
            /// There is nothing to release.
            /// </summary>
            public void Dispose()
            {
            }

            object System.Collections.IEnumerator.Current
            {
                get { return this.m_current; }
            }
            
            public bool MoveNext()
            {
                this.m_index++;
                if (this.m_index < this.m_host.Count)
                {
                    // This reads through the indexer, so each step builds a new item and also
                    // replaces the collection's m_current.
                    this.m_current = this.m_host[this.m_index];
                    return true;
                }
                return false;
            }

            public void Reset()
            {
                // Only the position rewinds, and Current keeps its old item until the next
                // MoveNext.
                this.m_index = -1;
            }

            private BusForUICollection m_host;
            private BusRouteInfoForUI m_current;
            private int m_index;
        }
        #endregion
    }
}
