/*
 * LINQ to SQL context over the favorite group table. Its static connection string names a database
 * file in isolated storage, and FavoriteGroupComponent opens the database through it.
 */
using System.Data.Linq;
using Microsoft.Phone.Data.Linq;

namespace Elnodor.LBS.Favorites
{
    /// <summary>
    /// 收藏夹GroupName数据库
    /// </summary>
    public class FavoriteDataGroupContext : DataContext
    {
        public FavoriteDataGroupContext(string connectString) : base(connectString)
        {
        }

        //集合 
        public Table<FavoriteGroupItem> FavoriteGroupItems;

        public static string s_connectString = "Data Source=isostore:/FavoriteGroup1229.sdf";
        
    }
}
