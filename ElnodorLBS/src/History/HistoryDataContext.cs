/*
 * A LINQ to SQL context whose HistoryItems table holds search history in an isolated-storage
 * database file.
 */
using System.Data.Linq;

namespace Elnodor.LBS.History
{
    public class HistoryDataContext : DataContext
    {
        public static string s_connectString = "Data Source=isostore:/History1229.sdf";

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="connectString"></param>
        public HistoryDataContext(string connectString) : base(connectString) { }

        public Table<HistoryItem> HistoryItems;
    }
}
