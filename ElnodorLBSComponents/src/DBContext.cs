/*
 * LINQ to SQL data context opened from a connection string, exposing the stored InputItem rows as
 * one queryable table.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Elnodor.LBS.Components
{
    public class DBContext : DataContext
    {
        public DBContext(string conStr)
            : base(conStr)
        {
        }

        public Table<InputItem> InputItemTable
        {
            get
            {
                return this.GetTable<InputItem>();
            }
        }
    }
    
}
