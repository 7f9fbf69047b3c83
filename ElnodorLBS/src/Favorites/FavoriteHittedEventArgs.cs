/*
 * Event data carrying the FavoriteItem that was hit.
 */
using System;

namespace Elnodor.LBS.Favorites
{
    public class FavoriteHittedEventArgs : EventArgs
    {
        public FavoriteItem FavoriteItem
        {
            get;
            set;
        }
    }
}
