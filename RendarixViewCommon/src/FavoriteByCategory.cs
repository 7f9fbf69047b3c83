/*
 * Groups the favorite items of a FavoriteComponent by their FavoriteGroupName. It builds one
 * FavoriteInCategory per distinct name and exposes the groups as an observable collection suitable
 * for binding.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Elnodor.LBS.Favorites;

namespace Rendarix.View.Common
{
    public class FavoriteByCategory : ObservableCollection<FavoriteInCategory>
    {
        public FavoriteByCategory(FavoriteComponent component)
        {
            Dictionary<string, FavoriteInCategory> categoryMap = new Dictionary<string, FavoriteInCategory>();

            foreach (FavoriteItem item in component.FavoriteItems)
            {
                // The first item with a new group name creates that group, named after it. Later
                // items with the same name join the existing group.
                if (categoryMap.ContainsKey(item.FavoriteGroupName))
                {
                    categoryMap[item.FavoriteGroupName].Add(item);
                }
                else
                {
                    categoryMap.Add(item.FavoriteGroupName, new FavoriteInCategory(item.FavoriteGroupName));
                    categoryMap[item.FavoriteGroupName].Add(item);
                }
            }
            // Groups are added in the dictionary's key enumeration order, which .NET does not
            // specify.
            foreach (string key in categoryMap.Keys)
            {
                this.Add(categoryMap[key]);
            }

        }  
    }
}
