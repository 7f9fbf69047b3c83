/*
 * LINQ to SQL context over an isolated-storage database file, exposing its InputItem rows through
 * the InputItems table.
 */
using System.Data.Linq;
using System.Windows;


namespace Elnodor.LBS.Components
{
    public class InputDataContext : DataContext
    {
        private const string CONNECT_STRING = "Data Source=isostore:/InputBonjour.sdf";

        public Table<InputItem> InputItems;

        public InputDataContext(string connectString = CONNECT_STRING)
            : base(connectString)
        {
        }
    }
}
