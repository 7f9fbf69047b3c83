/*
 * Event data carrying the HistoryItem that was hit.
 */
using System;

namespace Elnodor.LBS.History
{
    public class HistoryHittedEventArgs : EventArgs
    {
        public HistoryItem HistoryItem
        {
            get;
            set;
        }
    }
}
