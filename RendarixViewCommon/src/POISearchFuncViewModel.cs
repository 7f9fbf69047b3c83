/*
 * Drives a POI search screen that owns a name search and a class search, both built on the same
 * POIComponent, and forwards begin, continue and abort calls to them. It keeps the entered name
 * searches as a sorted history, filters that history by prefix into POIMatchList for suggestions,
 * and toggles POINotesVisibile. For class searches it records the map center from Screen at search
 * time. UpdateClassResult then clears the class results once the center has moved more than
 * AROUND_DISTANCE from that point. ClassCodes exposes a category tree built once by ClassCode's
 * static constructor.
 */
using Elnodor.LBS;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Location;
using Elnodor.WindowsPhone.Net;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
namespace Rendarix.View.Common
{
    /// <summary>
    /// Search类型
    /// </summary>
    public class POISearchFuncViewModel : INotifyPropertyChanged, IDisposable
    {
        private const int AROUND_DISTANCE = 100;//周围的距离范围
        private ClassSearchViewModel m_classResult;
        private NameSearchViewModel m_nameResult;

        /// <summary>
        /// 用来计算与中心点的位置的
        /// </summary>
        private Screen m_screen;
        /// <summary>
        /// Both child view models are handed the same POIComponent instance, and the suggestion
        /// history starts empty.
        /// </summary>
        public POISearchFuncViewModel(POIComponent poiComponent, Screen screen)
        {
            m_screen = screen;
            m_nameResult = new NameSearchViewModel(poiComponent);
            m_classResult = new ClassSearchViewModel(poiComponent, screen);
            this.POIInputNotes = new List<string>();
        }

        #region 输入框的提示
        /// <summary>
        /// 输入框的提示
        /// </summary>
        public List<string> POIInputNotes { get; set; }
        #endregion

        #region 系统变化的事件
        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region 生命周期处理函数
        /// <summary>
        /// 手动释放资源
        /// </summary>
        public void Dispose()
        {
            // Both children are disposed and nulled. Afterwards the search, continue and abort
            // methods cannot be used, since they call through these fields.
            if (m_classResult != null)
            {
                m_classResult.Dispose();
                m_classResult = null;
            }
            if (m_nameResult != null)
            {
                m_nameResult.Dispose();
                m_nameResult = null;
            }
        }
        #endregion

        #region 操作输入框
        #region 更新匹配的历史纪录
        /// <summary>
        /// 更新匹配的历史纪录
        /// </summary>
        /// <param name="text"></param>
        public void UpdateHistoryList(string text)
        {
            // With an empty history nothing changes, including POIMatchList and the visibility
            // flag.
            if (POIInputNotes != null && POIInputNotes.Count > 0)
            {
                POIMatchList.Clear();
                foreach (var item in POIInputNotes)
                {
                    // This is a prefix match. For a history of bank, bar and cafe with text "ba",
                    // POIMatchList becomes bank and bar and the suggestions are shown; an empty
                    // text matches every entry.
                    if (item.StartsWith(text))
                    {
                        POIMatchList.Add(item);
                    }
                }

                if (POIMatchList.Count > 0)
                {
                    POINotesVisibile = true;
                }
                else
                {
                    POINotesVisibile = false;
                }
            }
        }

        /// <summary>
        /// 更新分类检索的结果(如果检索的点和所在地方相差100米那么就认为重新检索而不是用上一次的结果)
        /// </summary>
        public void UpdateClassResult()
        {
            // Before any class search m_center is (0,0), so the distance is measured from that
            // point. Past AROUND_DISTANCE the cached class results are cleared.
            var cur = new Point(m_screen.MapCenterLong, m_screen.MapCenterLat);
            if (CoordinateSystem.CalcuateDistance((int)m_center.X, (int)m_center.Y, (int)cur.X, (int)cur.Y) > AROUND_DISTANCE)
            {
                m_classResult.Clear();
            }
        }
        #endregion
        #region 操作POI信息
        /// <summary>
        /// 开始检索POI信息
        /// </summary>
        /// <param name="addrCode"></param>
        /// <param name="poiName"></param>
        /// <param name="longitude"></param>
        /// <param name="latitude"></param>
        /// <param name="gpsEnable"></param>
        /// <param name="completeProcess"></param>
        /// <param name="failProcess"></param>
        public void BeginSearchNameResult(string addrCode, string poiName, int longitude, int latitude, bool gpsEnable, Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            // NameSearchCode raises PropertyChanged even when the value is unchanged.
            NameSearchCode = poiName;
            m_nameResult.BeginRequest(addrCode, poiName, longitude, latitude, gpsEnable, completeProcess, failProcess);//开始搜索POI名称
            // Each distinct search text is stored once and the list is kept sorted, which sets the
            // order of the suggestions built by UpdateHistoryList.
            if (!POIInputNotes.Contains(poiName))
            {
                POIInputNotes.Add(poiName);//检索的文本框
                POIInputNotes.Sort();
            }
            // Suggestions are hidden once a search starts.
            POINotesVisibile = false;
        }

        /// <summary>
        /// 连续搜索
        /// </summary>
        /// <param name="completeProcess"></param>
        /// <param name="failProcess"></param>
        public void ContinueSearchPOIResult(Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            m_nameResult.ContinueRequest(completeProcess, failProcess);
        }

        #endregion

        #region 分类检索
        private Point m_center;
        /// <summary>
        /// 开始搜索类型
        /// </summary>
        /// <param name="poiTypeCode"></param>
        /// <param name="completeProcess"></param>
        /// <param name="failProcess"></param>
        public void BeginSearchClassResult(string poiTypeCode, Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            ClassSearchCode = poiTypeCode;
            // The map center at search time is kept as the reference point for UpdateClassResult.
            m_center = new Point(m_screen.MapCenterLong, m_screen.MapCenterLat);
            m_classResult.BeginRequest(poiTypeCode, completeProcess, failProcess);//开始进行类型搜索
        }

        /// <summary>
        /// 连续搜索
        /// </summary>
        /// <param name="completeProcess"></param>
        /// <param name="failProcess"></param>
        public void ContinueSearchClassResult(Action completeProcess, Action<object, RequestExceptionEventArgs> failProcess)
        {
            m_classResult.ContinueRequest(completeProcess, failProcess);
        }
        #endregion
        #endregion
        #region 操作检索的类型

        /// <summary>
        /// 控制所有类型的检索请求
        /// </summary>
        public void AllAbort()
        {
            // Aborts both searches; both calls go to the same component instance.
            m_nameResult.Abort();
            m_classResult.Abort();
        }

        /// <summary>
        /// 名称请求
        /// </summary>
        public void NameSearchAbort()
        {
            m_nameResult.Abort();
        }
        /// <summary>
        /// 类型操作
        /// </summary>
        public void ClassSearchAbort()
        {
            m_classResult.Abort();
        }
        #endregion
        #region 属性模型
        #region 历史纪录显示的时候
        private bool m_notesVisibile = false;

        /// <summary>
        /// 是否要弹出POI Note的历史纪录
        /// </summary>
        public bool POINotesVisibile
        {
            get { return m_notesVisibile; }
            set
            {
                // Change notification is raised only when the value actually changes.
                if (m_notesVisibile != value)
                {
                    m_notesVisibile = value;
                    RaisePropertyChanged("POINotesVisibile");
                }
            }
        }
        #endregion
        #region 输入框绑定的数据
        private string m_nameSearchCode;
        public string NameSearchCode
        {
            get { return m_nameSearchCode; }
            set
            {
                m_nameSearchCode = value;
                RaisePropertyChanged("NameSearchCode");
            }
        }

        private string m_classSearchText;
        public string ClassSearchCode
        {
            get { return m_classSearchText; }
            set
            {
                if (m_classSearchText != value)
                {
                    m_classSearchText = value;
                    RaisePropertyChanged("ClassSearchCode");
                }
            }
        }

        private ObservableCollection<string/*name*/> m_matchList = new ObservableCollection<string>();
        public ObservableCollection<string> POIMatchList
        {
            get { return m_matchList; }
            set
            {
                if (m_matchList != value) { m_matchList = value; RaisePropertyChanged("POIMatchList"); }
            }
        }
        #endregion

        #region 结果列表
        public NameSearchViewModel POIResult
        {
            get { return m_nameResult; }
            // These setters replace the child view model without raising notification. Dispose and
            // the forwarding methods use whatever is set here.
            set { m_nameResult = value; }
        }

        public ClassSearchViewModel ClassResult
        {
            get { return m_classResult; }
            set { m_classResult = value; }
        }
        public IList<POITypeItemForUI> ClassCodes
        {
            // Every instance returns the same static list, so changes to its items are seen
            // everywhere it is bound.
            get { return ClassCode.ClassList; }
        }
        #endregion
        #endregion
    }

    public static class ClassCode
    {
        public static readonly IList<POITypeItemForUI> ClassList;
        /// <summary>
        /// Runs once, on first use of ClassCode, and turns POITypeCode.POITypeCodeList into a
        /// two-level tree of POITypeItemForUI whose child lists start collapsed.
        /// </summary>
        static ClassCode()
        {
            ClassList = new List<POITypeItemForUI>();
            POITypeItemForUI cur = new POITypeItemForUI();
            POITypeItemForUI child;
            foreach (var item in POITypeCode.POITypeCodeList)
            {
                cur = new POITypeItemForUI
                {
                    ChildVisibility =  Visibility.Collapsed,
                    POITypeCode = item.POITypeCode,
                    HasChild = item.HasChildren,
                    Children = new List<POITypeItemForUI>()
                };
                if (item.HasChildren)
                {
                    foreach (var i in item.Children)
                    {
                        // Child items get only a code and a collapsed visibility; they are given
                        // no Children list of their own.
                        child = new POITypeItemForUI
                        {
                            ChildVisibility =  Visibility.Collapsed,
                            POITypeCode = i.POITypeCode
                        };
                        cur.Children.Add(child);
                    }
                }
                ClassList.Add(cur);
            }
        }
    }
}
