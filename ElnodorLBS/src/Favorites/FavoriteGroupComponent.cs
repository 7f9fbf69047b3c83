/*
 * Keeps favorite groups in an ObservableCollection that mirrors a local database reached through
 * FavoriteDataGroupContext. Load opens the database, creates it and seeds default groups on first
 * run, and then fills the collection from the stored rows. Add, Delete and Update each submit
 * their change to the database at once. Add and Delete also change the collection, so bound views
 * follow.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace Elnodor.LBS.Favorites
{
    public class FavoriteGroupComponent
    {
        public FavoriteGroupComponent(FavoriteComponent favoriteComponent)
        {
            // Load reads m_favoriteComponent to decide which extra groups to seed, so this field
            // must be set before Load is called.
            m_favoriteComponent = favoriteComponent;
            Load();
        }

        public ObservableCollection<FavoriteGroupItem> FavoriteItems
        {
            get
            {
                if (m_items == null)
                {
                    m_items = new ObservableCollection<FavoriteGroupItem>();
                    Load();
                }
                return m_items;
            }
        }

        private void Load()
        {
            m_dataContext = new FavoriteDataGroupContext(FavoriteDataGroupContext.s_connectString);
            //数据库不存在,需要创建一个新的
            if (!m_dataContext.DatabaseExists())
            {
                m_dataContext.CreateDatabase();
                m_items = new ObservableCollection<FavoriteGroupItem>();
                Add(new FavoriteGroupItem { GroupName = "家" });
                Add(new FavoriteGroupItem { GroupName = "公司" });
                Add(new FavoriteGroupItem { GroupName = "电子眼" });
                // One extra group is seeded for each of the four favorite types that at least one
                // existing favorite has; for example, favorites of type Foods and Other add two
                // groups to the three fixed ones.
                if ((m_favoriteComponent.FavoriteItems != null) && (m_favoriteComponent.FavoriteItems.Count > 0))
                {
                    if (m_favoriteComponent.FavoriteItems.FirstOrDefault(p => p.FavoriteType == FavoriteType.Foods) != null)
                    {
                        Add(new FavoriteGroupItem { GroupName = "餐饮" });
                    }
                    if (m_favoriteComponent.FavoriteItems.FirstOrDefault(p => p.FavoriteType == FavoriteType.Friend) != null)
                    {
                        Add(new FavoriteGroupItem { GroupName = "好友地址" });
                    }
                    if (m_favoriteComponent.FavoriteItems.FirstOrDefault(p => p.FavoriteType == FavoriteType.Game) != null)
                    {
                        Add(new FavoriteGroupItem { GroupName = "游乐场所" });
                    }
                    if (m_favoriteComponent.FavoriteItems.FirstOrDefault(p => p.FavoriteType == FavoriteType.Other) != null)
                    {
                        Add(new FavoriteGroupItem { GroupName = "其他兴趣点" });
                    }
                    m_dataContext = new FavoriteDataGroupContext(FavoriteDataGroupContext.s_connectString);
                }
            }
            // 使用LINQ to SQL为m_items 赋值
            m_items = new ObservableCollection<FavoriteGroupItem>(from item in m_dataContext.FavoriteGroupItems select item);
        }

        /// <summary>
        /// Each call submits immediately, so seeding three to seven groups takes that many
        /// SubmitChanges calls.
        /// </summary>
        public void Add(FavoriteGroupItem item)
        {
            m_items.Add(item);
            m_dataContext.FavoriteGroupItems.InsertOnSubmit(item);
            m_dataContext.SubmitChanges();
        }

        public void Delete(FavoriteGroupItem item)
        {
            m_items.Remove(item);
            m_dataContext.FavoriteGroupItems.DeleteOnSubmit(item);
            m_dataContext.SubmitChanges();
        }

        /// <summary>
        /// Leaves m_items untouched; the item is queued for deletion and then insertion, and both
        /// go out in one SubmitChanges.
        /// </summary>
        public void Update(FavoriteGroupItem item)
        {
            m_dataContext.FavoriteGroupItems.DeleteOnSubmit(item);
            m_dataContext.FavoriteGroupItems.InsertOnSubmit(item);
            m_dataContext.SubmitChanges();
        }

        private FavoriteDataGroupContext m_dataContext;
        private FavoriteComponent m_favoriteComponent;
        private ObservableCollection<FavoriteGroupItem> m_items;
    }
}
