/*
 * LINQ to SQL data context that exposes feedback items as a table, with a static connection string
 * for a database file in isolated storage.
 */
using System.Windows;
using System.Data.Linq;
using System.Runtime.Serialization.Json;
using Elnodor.WindowsPhone;

namespace Elnodor.LBS.FeedBack
{
    public class FeedBackDataContext : DataContext
    {
        public static string s_connectString = "Data Source=isostore:/FeedBack1229.sdf";
        public Table<FeedBackItem> FeedBackItems;

        public FeedBackDataContext(string connectString)
            : base(connectString)
        {
        }
    }
}
