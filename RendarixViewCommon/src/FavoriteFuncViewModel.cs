/*
 * Exposes the favorites held by a favorite component for binding, both as the component's own item
 * collection and as a by-category grouping built from that component. Remove deletes through the
 * component and then replaces the grouping, so views bound to it get a change notification. The
 * title and header strings are virtual so subclasses can replace them.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Elnodor.LBS;
using Elnodor.LBS.Favorites;

namespace Rendarix.View.Common
{
    public class FavoriteFuncViewModel : INotifyPropertyChanged, IDisposable
    {

        /// <summary>
        /// Replaced with a new instance after each deletion rather than updated in place.
        /// </summary>
        private FavoriteByCategory m_favoriteCategory;
        private FavoriteComponent m_favoriteComponent;

        public FavoriteFuncViewModel(FavoriteComponent component)
        {
            this.m_favoriteComponent = component;
            this.m_favoriteCategory = new FavoriteByCategory(component);
        }

        public FavoriteByCategory FavoriteByCategory
        {
            get
            {
                return this.m_favoriteCategory;
            }
            set
            {
                if (this.m_favoriteCategory != value)
                {
                    this.m_favoriteCategory = value;
                    this.RaisePropertyChanged("FavoriteByCategory");
                }
            }
        }

        /// <summary>
        /// Returned straight from the component, so this view model makes no copy of its items.
        /// </summary>
        public ObservableCollection<FavoriteItem> FavoriteItems
        {
            get
            {
                return this.m_favoriteComponent.FavoriteItems;
            }
        }
        /// <summary>
        /// After Delete, a new grouping is assigned through the property setter, which raises
        /// PropertyChanged because the new instance differs from the old one.
        /// </summary>
        public void Remove(FavoriteItem item)
        {
            this.m_favoriteComponent.Delete(item);
            this.FavoriteByCategory = new FavoriteByCategory(this.m_favoriteComponent);
        }

        public virtual String FavoritePageTitle
        {
            get
            {
                return "收藏夹";
            }
        }

        public virtual String DetailHeader
        {
            get
            {
                return "标记点";
            }
        }

        #region 实现INotifyPropertyChanged接口
        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// Removes event subscribers and releases the grouping; the component passed to the
        /// constructor is left untouched.
        /// </summary>
        public void Dispose()
        {
            this.PropertyChanged = null;
            if (this.m_favoriteCategory != null)
            {
                this.m_favoriteCategory = null;
            }
        }
    }
}
