/*
 * Holds the data behind a city picker: the province/city list is read once at construction, and
 * UpdateHistoryList and UpdateBusHistoryList rebuild MatchList or BusMatchList by prefix-matching
 * typed text against names and first letters. Instances come from Create, which goes through the
 * replaceable static Creator so a subclass can be supplied instead. NavigationBack, CityPageTitle
 * and HintText are virtual hooks with plain defaults. Dispose drops the list, so the update
 * methods must not be called with text after it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Navigation;
using Elnodor.LBS;

namespace Rendarix.View.Common
{
    /// <summary>
    /// 表示一个城市选择的视图模型
    /// </summary>
    public class CitySelectionPageViewModelBase : INotifyPropertyChanged, IDisposable
    {
        #region ICreator
        /// <summary>
        /// Public and mutable: assigning another ICreator changes what every later call to Create
        /// returns; it starts as the factory that builds this base class.
        /// </summary>
        public static ICreator Creator = new DefaultViewModel();

        private class DefaultViewModel : ICreator
        {
            public CitySelectionPageViewModelBase Create()
            {
                return new CitySelectionPageViewModelBase();
            }
        }
        
        /// <summary>
        /// 创建一个城市选择的实例工厂
        /// </summary>
        public interface ICreator
        {
            /// <summary>
            /// 创建一个城市选择的视图模型实例
            /// </summary>
            /// <returns>返回一个实例</returns>
            CitySelectionPageViewModelBase Create();
        }

        #endregion

        #region Fields
        /// <summary>
        /// Both lists are cleared and refilled in place by the update methods, so bindings see
        /// those changes through the collections' own change notifications rather than through
        /// PropertyChanged.
        /// </summary>
        private ObservableCollection<AdminItem> m_matchList = new ObservableCollection<AdminItem>();
        private ObservableCollection<AdminItem> m_busMatchList = new ObservableCollection<AdminItem>();
        #endregion

        #region Initialization
        /// <summary>
        /// 构建类的新实例
        /// </summary>
        public CitySelectionPageViewModelBase()
        {
            Initialize();
        }

        private void Initialize()
        {
            // Read once; the instance keeps this reference until Dispose sets it to null.
            m_adminList = AdminInfo.AdminList;
        }

        #endregion

        #region Public Properties
        private IList<ProvienceItem> m_adminList;
        /// <summary>
        /// 获取省市级别以及交通级别的列表
        /// </summary>
        public virtual IList<ProvienceItem> AdminList
        {
            get
            {
                return m_adminList;
            }
        }

        /// <summary>
        /// 获取基本匹配结果列表
        /// </summary>
        public ObservableCollection<AdminItem> MatchList
        {
            get { return m_matchList; }
            set
            {
                // Reference comparison, so assigning the same collection raises nothing; only a
                // different instance notifies.
                if (m_matchList != value)
                {
                    m_matchList = value;
                    RaisePropertyChanged("MatchList");
                }
            }
        }

        /// <summary>
        /// 获取交通匹配结果列表
        /// </summary>
        public ObservableCollection<AdminItem> BusMatchList
        {
            get { return m_busMatchList; }
            set
            {
                if (m_busMatchList != value)
                {
                    m_busMatchList = value;
                    RaisePropertyChanged("BusMatchList");
                }
            }
        }

        #endregion
        /// <summary>
        /// 改变当前城市之后，执行返回之后的操作。
        /// </summary>
        /// <param name="navigationService">主页面所使用的导航服务。</param>
        /// <param name="cityInfo">当前城市信息</param>
        public virtual void NavigationBack(NavigationService navigationService, CityInfo cityInfo)
        {            
            // The base ignores cityInfo and only goes back; overrides can apply the chosen city
            // first. navigationService must not be null.
            navigationService.GoBack();
        }
        #region Tips
        /// <summary>
        /// Rebuilds MatchList from text. A City entry can yield itself and its cities, a
        /// Province entry its cities and their districts, and other types yield nothing.
        /// </summary>
        public void UpdateHistoryList(string text)
        {
            // Cleared before the empty check, so null or empty text leaves the list empty rather
            // than showing stale matches.
            MatchList.Clear();
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            // Throws if called with non-empty text after Dispose, since m_adminList is null then.
            foreach (ProvienceItem pro in m_adminList)
            {
                switch (pro.AdminItemType)
                {
                    case AdminItemType.City:
                        // Name uses a plain StartsWith, which is case-sensitive, while the
                        // first-letters check lower-cases the input, so typing "BJ" matches
                        // FirstLetters "bj" but matches a Name only if it begins with "BJ"
                        // exactly.
                        if (pro.Name.StartsWith(text) || pro.FirstLetters.StartsWith(text.ToLower()))
                        {
                            // No duplicate check: a matching entry and each matching child are all
                            // added, in AdminList order.
                            MatchList.Add(pro);
                        }
                        //可能匹配城市
                        foreach (CityItem c in pro.Cities)
                        {
                            if (c.Name.StartsWith(text) || c.FirstLetters.StartsWith(text.ToLower()))
                            {
                                MatchList.Add(c);
                            }
                        }
                        break;
                    case AdminItemType.Province:
                        //可能匹配城市
                        foreach (CityItem c in pro.Cities)
                        {
                            if (c.Name.StartsWith(text) || c.FirstLetters.StartsWith(text.ToLower()))
                            {
                                MatchList.Add(c);
                            }
                            //可能匹配区域
                            foreach (AdminItem d in c.Districts)
                            {
                                if (d.Name.StartsWith(text) || d.FirstLetters.StartsWith(text.ToLower()))
                                {
                                    MatchList.Add(d);
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion

        #region Bus Tips
        /// <summary>
        /// Shorter bus variant: City entries match only themselves and Province entries only
        /// their cities. Districts are never offered.
        /// </summary>
        public void UpdateBusHistoryList(string text)
        {
            BusMatchList.Clear();
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            foreach (ProvienceItem pro in m_adminList)
            {
                switch (pro.AdminItemType)
                {
                    case AdminItemType.City:
                        if (pro.Name.StartsWith(text) || pro.FirstLetters.StartsWith(text.ToLower()))
                        {
                            BusMatchList.Add(pro);
                        }
                        break;
                    case AdminItemType.Province:
                        //可能匹配城市
                        foreach (CityItem c in pro.Cities)
                        {
                            if (c.Name.StartsWith(text) || c.FirstLetters.StartsWith(text.ToLower()))
                            {
                                BusMatchList.Add(c);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion

        /// <summary>
        /// Virtual so a derived page can supply its own title; HintText works the same way.
        /// </summary>
        public virtual string CityPageTitle
        {
            get
            {
                return "城市选择";
            }
        }

        public virtual string HintText
        {
            get
            {
                return "输入城市名称或首字母";
            }
        }

        public void Dispose()
        {
            // Only the list reference is released; the match collections and event subscribers
            // stay.
            m_adminList = null;
        }

        #region INotifyPropertyChanged implementfy members
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises a PropertyChanged event (per <see cref="INotifyPropertyChanged" />) for the property specified.
        /// </summary>
        /// <param name="propertyName">Property name to raise as changed.</param>
        private void RaisePropertyChanged(string propertyName)
        {
            // No subscribers means nothing to raise.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        public static CitySelectionPageViewModelBase Create()
        {
            // Goes through Creator, so the returned object may be a subclass.
            return Creator.Create();
        }
    }
}
