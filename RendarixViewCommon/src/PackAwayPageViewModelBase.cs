/*
 * View model for editing one favorite item, built from the item, a favorite component that saves
 * it, and a group component that lists the groups. The constructor works out the item's current
 * group and its position. UpdateFavoriteItem saves through the component, and the virtual label
 * properties and NavigationBack let subclasses change texts and navigation. Instances are normally
 * made through the static Create, which delegates to a replaceable ICreator.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Elnodor.LBS.Favorites;
using System.Windows.Navigation;

namespace Rendarix.View.Common
{
    public class PackAwayPageViewModelBase : INotifyPropertyChanged, IDisposable
    {
        private FavoriteComponent m_favoriteComponent;
        private FavoriteItem m_favoriteItem;
        private List<string> m_typeList;
        private FavoriteGroupComponent m_favoriteGroupComponent;
        private string m_favoriteType;


        public PackAwayPageViewModelBase(FavoriteItem favoriteItem,
            FavoriteComponent favoriteComponent,
            FavoriteGroupComponent favoriteGroupComponent)
        {
            m_favoriteItem = favoriteItem;
            m_favoriteComponent = favoriteComponent;
            m_favoriteGroupComponent = favoriteGroupComponent;
            m_typeList = new List<string>();

            // Builds the distinct group names in first-seen order, keeping a repeated GroupName
            // only once. Both the group component and the item must be non-null, as both are read
            // here.
            foreach (var item in m_favoriteGroupComponent.FavoriteItems)
            {
                if (!m_typeList.Contains(item.GroupName))
                {
                    m_typeList.Add(item.GroupName);
                }
            }
            this.FavoriteType = m_favoriteItem.FavoriteGroupName;
            // IndexOf returns -1 when the item's group name is absent. With names A, B, A the list
            // becomes A, B, so an item in group B gets 1.
            SelectedIndex = m_typeList.IndexOf(m_favoriteItem.FavoriteGroupName);
        }


        public void UpdateFavoriteItem()
        {
            // An Id of 0 marks an item not yet stored, so it is added; any other Id is modified in
            // place.
            if (m_favoriteItem.Id != 0)
            {
                m_favoriteComponent.Modify(m_favoriteItem);
            }
            else
            {
                m_favoriteComponent.Add(m_favoriteItem);
            }
        }

        /// <summary>
        /// The base version ignores favoriteItem and just goes back one page; overrides can make
        /// use of it.
        /// </summary>
        public virtual void NavigationBack(NavigationService navigationService, FavoriteItem favoriteItem)
        {
            navigationService.GoBack();
        }
        public string FavoriteType
        {
            get
            {
                return m_favoriteType;
            }
            set
            {
                if (m_favoriteType != value)
                {
                    m_favoriteType = value;
                    RaisePropertyChanged("FavoriteType");
                }
            }
        }

        #region public property
        public int SelectedIndex { get; set; }

        public virtual FavoriteItem FavoriteItem
        {
            get { return m_favoriteItem; }
            set { m_favoriteItem = value; }
        }

        public virtual ObservableCollection<FavoriteGroupItem> TypeList
        {
            get
            {
                // Returns the group component's collection itself rather than the distinct name
                // list, so it may contain repeated group names.
                return m_favoriteGroupComponent.FavoriteItems;
            }
        }

        public virtual string Mark
        {
            get { return "收藏夹"; }
        }

        public virtual string NameText
        {
            get { return "名称"; }
        }

        public virtual string DetailAddressText
        {
            get { return "地址"; }
        }

        public virtual string Type
        {
            get { return "类型"; }
        }

        public virtual string Remark
        {
            get { return "备注"; }
        }

        public virtual string Telephone
        {
            get { return "电话"; }
        }

        public virtual string OtherInterest
        {
            get { return "其他兴趣点"; }
        }
        #endregion


        public void Dispose()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region 简单工厂模式
        public interface ICreator
        {
            FavoriteItem FavoriteItem { get; set; }

            FavoriteComponent FavoriteComponent { get; set; }

            FavoriteGroupComponent FavoriteGroupComponent { get; set; }

            PackAwayPageViewModelBase Create();
        }

        /// <summary>
        /// Assigning another ICreator here changes what every later Create call returns.
        /// </summary>
        public static ICreator Creator = new DefaultViewModel();

        public static PackAwayPageViewModelBase Create()
        {
            return Creator.Create();
        }

        class DefaultViewModel : ICreator
        {

            /// <summary>
            /// FavoriteItem, FavoriteComponent and FavoriteGroupComponent must be set first,
            /// because the constructor reads the item and the group collection.
            /// </summary>
            public PackAwayPageViewModelBase Create()
            {
                return new PackAwayPageViewModelBase(FavoriteItem, FavoriteComponent, FavoriteGroupComponent);
            }

            public FavoriteComponent FavoriteComponent { get; set; }

            public FavoriteGroupComponent FavoriteGroupComponent { get; set; }

            public FavoriteItem FavoriteItem { get; set; }
        }
        #endregion
    }
}
