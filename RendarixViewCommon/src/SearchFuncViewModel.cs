/*
 * Coordinates a name search and a category search for a map screen by handing starting, paging and
 * aborting to the NameSearchViewModel and ClassSearchViewModel it owns. Each submitted name goes
 * into a sorted history, InputNotes. UpdateHistoryList filters that history by prefix into the
 * bindable MatchList, and NotesVisibile tells the view whether to show the suggestions. A category
 * search records the map center when it starts, and UpdateClassResult later clears its results
 * once the center has moved beyond AROUND_DISTANCE. Changes to the bindable properties are
 * announced through PropertyChanged.
 */
namespace Rendarix.View.Common
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO.IsolatedStorage;
    using System.Linq;
    using Microsoft.Phone.Controls;
    using System.ComponentModel;
    using Elnodor.LBS;
    using System.Windows.Media.Animation;
    using System.Windows;
    using Elnodor.LBS.View;
    using Elnodor.WindowsPhone.Location;
    using Elnodor.WindowsPhone;

    public class SearchFuncViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Threshold for the CoordinateSystem.CalcuateDistance result in UpdateClassResult; a
        /// larger move clears the class results.
        /// </summary>
        private const int AROUND_DISTANCE = 100;

        private bool m_notesVisibile = false;
        private string m_nameSearchCode;
        private string m_classSearchText;

        private ObservableCollection<string> m_matchList = new ObservableCollection<string>();
        public ObservableCollection<string> MatchList
        {
            get
            {
                return m_matchList;
            }
            set
            {
                if (this.m_matchList != value)
                {
                    this.m_matchList = value;
                    this.RaisePropertyChanged("MatchList");
                }
            }
        }

        private NameSearchViewModel m_nameResult { get; set; }
        private ClassSearchViewModel m_classResult { get; set; }

        public List<string> InputNotes { get; set; }

        Screen m_screen;
        /// <summary>
        /// Map center captured when a class search begins; UpdateClassResult measures movement from
        /// this point.
        /// </summary>
        Point m_center;

        /// <summary>
        /// Both child view models share the same poiComponent. InputNotes starts empty, so
        /// suggestions come only from names searched through this instance unless a caller replaces
        /// the list.
        /// </summary>
        public SearchFuncViewModel(POIComponent poiComponent, BusComponentEx busComponent, Screen screen)
        {
            this.m_screen = screen;

            m_nameResult = new NameSearchViewModel(poiComponent);
            m_classResult = new ClassSearchViewModel(poiComponent, screen);

            InputNotes = new List<string>();
        }

        #region INotifyPropertyChanged 成员

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region IDispose 成员

        /// <summary>
        /// Disposes both child view models and sets them to null. Every search and abort method
        /// dereferences them, so Dispose has to be the last call.
        /// </summary>
        public void Dispose()
        {
            if (this.m_classResult != null)
            {
                this.m_classResult.Dispose();
                this.m_classResult = null;
            }
            if (this.m_nameResult != null)
            {
                this.m_nameResult.Dispose();
                this.m_nameResult = null;
            }
        }
        #endregion

        #region  外部调用接口
        /// <summary>
        /// Rebuilds MatchList from the history by prefix. For example, with notes bank, bar and
        /// cafe and the text ba, the list holds bank and bar, and NotesVisibile turns true. With no
        /// history at all, MatchList and NotesVisibile are left as they were.
        /// </summary>
        public void UpdateHistoryList(string text)
        {
            if (InputNotes != null && InputNotes.Count > 0)
            {
                this.MatchList.Clear();
                foreach (string match in InputNotes)
                {
                    // StartsWith compares using the current culture, and an empty text matches
                    // every note.
                    if (match.StartsWith(text))
                    {
                        this.MatchList.Add(match);
                    }
                }
                if (this.MatchList.Count > 0)
                {
                    this.NotesVisibile = true;
                }
                else
                {
                    this.NotesVisibile = false;
                }
            }
        }

        /// <summary>
        /// 刷新类别搜索的结果列表
        /// </summary>
        public void UpdateClassResult()
        {
            //判断当前类别结果是否需要清空
            Point newCenter = new Point(m_screen.MapCenterLong, m_screen.MapCenterLat);

            // Longitude and latitude are truncated to int as X and Y before their distance from
            // the center saved by BeginSearchClassResult is measured.
            if (CoordinateSystem.CalcuateDistance((int)this.m_center.X, (int)this.m_center.Y, (int)newCenter.X, (int)newCenter.Y) > AROUND_DISTANCE)
            {
                this.m_classResult.Clear();
            }
        }

        /// <summary>
        /// 开始搜索结果
        /// </summary>
        /// <param name="addrCode">位置文本</param>
        /// <param name="poiName">名称文本</param>
        public void BeginSearchNameResult(string addrCode, string poiName, int longitude, int latitude, bool gpsEnable, Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            this.NameSearchCode = poiName;

            m_nameResult.BeginRequest(addrCode, poiName, longitude, latitude, gpsEnable, completeProcess, failProcess);

            // The name joins the history as soon as the request starts, without waiting for its
            // result. Sorting keeps later suggestions in sorted order.
            if (!InputNotes.Contains(poiName))
            {
                InputNotes.Add(poiName);
                InputNotes.Sort();
            }

            // Hides the suggestions once a search is submitted.
            this.NotesVisibile = false;
        }

        /// <summary>
        /// 翻页搜索结果
        /// </summary>
        public void ContinueSearchPOIResult(Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            m_nameResult.ContinueRequest(completeProcess, failProcess);
        }

        public void ContinueSearchBusResult(Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {

        }

        /// <summary>
        /// 开始搜索类别
        /// </summary>
        public void BeginSearchClassResult(string poiTypeCode, Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            this.ClassSearchCode = poiTypeCode;

            // Saves the map center at the start of the request so that UpdateClassResult can tell
            // whether the map has since moved far enough to invalidate the results.
            m_center = new Point(m_screen.MapCenterLong, m_screen.MapCenterLat);

            m_classResult.BeginRequest(poiTypeCode, completeProcess, failProcess);
        }

        /// <summary>
        /// 翻页搜索类别
        /// </summary>
        public void ContinueSearchClassResult(Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            m_classResult.ContinueRequest(completeProcess, failProcess);
        }

        /// <summary>
        /// 所有搜索结果中断
        /// </summary>
        public void AllAbort()
        {
            m_nameResult.Abort();
            m_classResult.Abort();
        }
        /// <summary>
        /// 名称搜索结果中断
        /// </summary>
        public void NameSearchAbort()
        {
            m_nameResult.Abort();
        }
        /// <summary>
        /// 类型搜索结果中断
        /// </summary>
        public void ClassSearchAbort()
        {
            m_classResult.Abort();
        }
        #endregion

        #region 属性
        public bool NotesVisibile
        {
            get
            {
                return m_notesVisibile;
            }
            set
            {
                if (m_notesVisibile != value)
                {
                    m_notesVisibile = value;
                    this.RaisePropertyChanged("NotesVisibile");
                }
            }
        }

        public string NameSearchCode
        {
            get
            {
                return m_nameSearchCode;
            }
            // Raises PropertyChanged on every set, even when the name repeats, unlike
            // ClassSearchCode, which raises it only on a change.
            set
            {
                m_nameSearchCode = value;
                this.RaisePropertyChanged("NameSearchCode");
            }
        }

        public string ClassSearchCode
        {
            get
            {
                return m_classSearchText;
            }
            set
            {
                if (m_classSearchText != value)
                {
                    m_classSearchText = value;
                    this.RaisePropertyChanged("ClassSearchCode");
                }
            }
        }

        public NameSearchViewModel POIResult
        {
            get
            {
                return m_nameResult;
            }
        }

        public ClassSearchViewModel ClassResult
        {
            get
            {
                return m_classResult;
            }
        }

        /// <summary>
        /// The category list comes from the static ClassCode.ClassList, not from this instance.
        /// </summary>
        public IList<POITypeItemForUI> ClassCodes
        {
            get
            {
                return ClassCode.ClassList;
            }
        }

        #endregion
    }
}
