using System.Collections.ObjectModel;

using Elnodor.LBS.Favorites;

namespace Rendarix.View.Common
{
    /// <summary>
    /// The favourites of one group, named by FavoriteType (the group name FavoriteByCategory keys
    /// them by).
    /// </summary>
    public class FavoriteInCategory : ObservableCollection<FavoriteItem>
    {
        public FavoriteInCategory(string favoriteType)
        {
            this.FavoriteType = favoriteType;
        }

        public string FavoriteType { get; set; }
    }
}
