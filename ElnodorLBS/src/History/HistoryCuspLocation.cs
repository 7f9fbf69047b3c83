/*
 * Adapts a HistoryItem into a CuspLocationBase using its longitude and latitude; it is always
 * enabled and shows the history item's Name.
 */
using System.Windows;

namespace Elnodor.LBS.History
{
    public class HistoryCuspLocation : CuspLocationBase
    {
        public HistoryCuspLocation(HistoryItem history)
            : base(history.Longitude, history.Latitude)
        {
            HistoryItem = history;
        }

        public HistoryItem HistoryItem { get; private set; }

        public override bool Enabled
        {
            get { return true; }
        }

        public override string Name
        {
            get { return HistoryItem.Name; }
        }
    }
}
