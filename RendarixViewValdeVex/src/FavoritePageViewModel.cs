/*
 * Manages favorites and their named groups for the favorites page. Group names live in a
 * FavoriteGroupComponent, while favorite items are reached through a FavoriteFuncViewModel built
 * from a FavoriteComponent. Group edits keep the two in step: renaming first rewrites the group
 * name on each matching item, and removing a group deletes its items before the group entry. Group
 * names are matched by exact string equality, and adding a name that already exists does nothing.
 * History is built fresh from the shared MapPanel instance on each read.
 */
using Elnodor.LBS.Favorites;
using Elnodor.LBS.History;
using System.Collections.Generic;
using Rendarix.View.Common;

namespace Rendarix.View.ValdeVex
{
    public class FavoritePageViewModel : System.IDisposable
    {
        public FavoritePageViewModel(FavoriteComponent favoriteComponent, FavoriteGroupComponent favoriteGroupComponent)
        {
            this.Favorite = new FavoriteFuncViewModel(favoriteComponent);
            this.FavoriteGroupComponent = favoriteGroupComponent;
        }

        /// <summary>
        /// 用来更新组改变后的收藏点
        /// </summary>
        /// <param name="favoriteComponent"></param>
        public void ReloadFavoriteCategory(FavoriteComponent favoriteComponent)
        {
            // Replaces the category view with a new one built from the given component, so that it
            // reflects the group changes.
            this.Favorite.FavoriteByCategory = new FavoriteByCategory(favoriteComponent);
        }

        /// <summary>
        /// 添加组名
        /// </summary>
        /// <param name="groupName"></param>
        public void InsertGroupName(string groupName)
        {
            // A duplicate name is silently ignored, so a name added through this method appears at
            // most once.
            if (IsGroupNameExists(groupName)) return;
            this.FavoriteGroupComponent.Add(new FavoriteGroupItem { GroupName = groupName });
        }

        /// <summary>
        /// 判断组名是否存在
        /// </summary>
        /// <param name="groupName">要判断的组名</param>
        /// <returns></returns>
        private bool IsGroupNameExists(string groupName)
        {
            // Linear scan with ordinal string equality; a null name matches only a group whose
            // name is also null.
            foreach (FavoriteGroupItem groupItem in this.FavoriteGroupComponent.FavoriteItems)
            {
                if (groupItem.GroupName == groupName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 更改组名
        /// </summary>
        /// <param name="oldGroupName"></param>
        /// <param name="newGroupName"></param>
        public void EditWholeGroup(string oldGroupName, string newGroupName)
        {
            // 更改组名之前，该组全部项的组名目前仍是旧的，要更新为新的
            if (this.Favorite.FavoriteItems != null)
            {
                // Items are renamed in place first; the group list itself is not touched until
                // later.
                for (int i = 0; i < this.Favorite.FavoriteItems.Count; i++)
                {
                    if (this.Favorite.FavoriteItems[i].FavoriteGroupName == oldGroupName)
                    {
                        this.Favorite.FavoriteItems[i].FavoriteGroupName = newGroupName;
                    }
                }
            }
            // 如果新组名已存在则不进行此操作，否则先删除当前组名再增加新的组名去替代原有的组名
            if (IsGroupNameExists(newGroupName))
            {
                // The items were already moved to the existing group above, and the old group
                // entry is left in the list.
                return;
            }
            else
            {
                // 先判断新组是否存在，然后先删除再添加
                this.DeleteGroup(oldGroupName);
                // The old entry is deleted first; InsertGroupName's duplicate check then passes
                // because the new name was just found absent.
                this.InsertGroupName(newGroupName);
            }
        }

        /// <summary>
        /// 根据组名删除组,并删除组下全部记录
        /// </summary>
        /// <param name="groupName"></param>
        public void RemoveWholeGroup(string groupName)
        {
            // Indices are collected first rather than removed during the scan, because removing
            // while scanning would shift the positions still to be checked.
            List<int> deletelist = new List<int>();
            if (this.Favorite.FavoriteItems != null)
            {
                for (int i = 0; i < this.Favorite.FavoriteItems.Count; i++)
                {
                    if (this.Favorite.FavoriteItems[i].FavoriteGroupName == groupName)
                    {
                        deletelist.Add(i);
                    }
                }                
            }
            // Walking backwards keeps the lower collected indices valid if Remove shrinks
            // FavoriteItems; for example, with matches at 1 and 3, item 3 is removed before item
            // 1.
            for (int i = deletelist.Count - 1; i >= 0; i--)
            {
                this.Favorite.Remove(this.Favorite.FavoriteItems[deletelist[i]]);
            }            
            // The group entry is deleted even when it had no items or FavoriteItems is null.
            DeleteGroup(groupName);
        }

        /// <summary>
        /// 根据此关键字删除组
        /// </summary>
        /// <param name="groupName"></param>
        public void DeleteGroup(string groupName)
        {
            // Only the first entry with the name is deleted, and the break leaves the loop right
            // after Delete, so enumeration does not continue over the changed collection.
            foreach (FavoriteGroupItem groupItem in this.FavoriteGroupComponent.FavoriteItems)
            {
                if (groupItem.GroupName == groupName)
                {
                    this.FavoriteGroupComponent.Delete(groupItem);
                    break;
                }
            }
        }

        public FavoriteGroupComponent FavoriteGroupComponent { get; private set; }

        public FavoriteFuncViewModel Favorite { get; set; }

        /// <summary>
        /// 历史记录（按时间分组），列在收藏夹页的历史枢轴项
        /// </summary>
        public HistoryByCategory HistoryByCategory
        {
            // A new HistoryByCategory is built on every get, so each read reflects the current
            // history component.
            get { return new HistoryByCategory(MapPanel.GetInstance().HistoryComponent); }
        }

        public void Dispose()
        {
            // Only the favorites view model is disposed; the group component is not.
            this.Favorite.Dispose();
        }

        public string FavoritePageTitle { get { return "收藏夹"; } }
        public string GroupNameTitle { get { return "组名："; } }
        public string DetailHeader { get { return "标记点"; } }
    }
}
