using System.Windows;
using System.Data.Linq;

namespace Elnodor.LBS.Favorites
{
    /// <summary>
    /// LINQ to SQL context over the database file in isolated storage. FavoriteItems maps to the
    /// FavoriteItem table.
    /// </summary>
    public class FavoriteDataContext : DataContext
    {
        // Specify a single database file name.
        public static string s_connectString = "Data Source=isostore:/Favorite1229.sdf";

        // Pass the connection string to the base class.
        public FavoriteDataContext(string connectString)
            : base(connectString) { }

        // Specify a table for the favorite items.
        public Table<FavoriteItem> FavoriteItems;
    }
}
