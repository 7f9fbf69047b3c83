// Stand-in for the phone SDK's Microsoft.Phone.Data.Linq.Extensions, for this project's phone host:
// hands a DataContext its schema updater.
using System.Data.Linq;

namespace Microsoft.Phone.Data.Linq
{
    public static class Extensions
    {
        public static DatabaseSchemaUpdater CreateDatabaseSchemaUpdater(this DataContext dataContext)
        {
            return new DatabaseSchemaUpdater(dataContext);
        }
    }
}
